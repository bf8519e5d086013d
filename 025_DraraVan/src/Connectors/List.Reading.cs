using DraraVan.Columns;
using DraraVan.Data;

namespace DraraVan.Connectors
{
    /// <summary>
    /// The list's well-known columns and the freshness of its schema and views, as the add-in
    /// asks for them.
    /// </summary>
    public partial class List
    {
        private bool _dirty;
        private View _defaultViewWhenDirty;

        /// <summary>The people column of task and issue lists.</summary>
        public string AssignedToColumnName
        {
            get { return TaskData.cAssignedTo; }
        }

        /// <summary>Issues keep their text in Comment, calendars and pictures in Description, other lists in Body.</summary>
        public string DescriptionColumnName
        {
            get
            {
                if (mListType == ListTypes.Issues)
                    return "Comment";
                if (mListType == ListTypes.Calendar || mListType == ListTypes.Images)
                    return "Description";
                return DraraVan.Data.BaseData.cDescription;
            }
        }

        /// <summary>The Categories column, or an issue list's Category column; null when the list has neither.</summary>
        public BaseColumn CategoriesColumn
        {
            get
            {
                if (mSchema.ContainsKey("Categories"))
                    return mSchema["Categories"];
                if (mListType == ListTypes.Issues && mSchema.ContainsKey("Category"))
                    return mSchema["Category"];
                return null;
            }
        }

        /// <summary>A list made from the custom-list template, whose columns the user defines.</summary>
        public bool IsCustomList
        {
            get { return mListType == ListTypes.Generic || mListType == ListTypes.Custom; }
        }

        /// <summary>The column of that name; with byDisplayName also the column showing that name.</summary>
        public BaseColumn FindSchemaColumn(string name, bool byDisplayName)
        {
            if (name == null)
                return null;
            if (mSchema.ContainsKey(name))
                return mSchema[name];
            if (byDisplayName)
                foreach (BaseColumn column in mSchema.Values)
                    if (column.DisplayName == name)
                        return column;
            return null;
        }

        /// <summary>True until the schema has been read since the list was last marked dirty.</summary>
        public bool IsSchemaDirty
        {
            get { return mSchema.Count == 0 || (_dirty && _lastGetDateTime <= _dirtySince); }
        }

        /// <summary>True until the views have been read since the list was last marked dirty.</summary>
        public bool IsViewsDirty
        {
            get { return mViews.Count == 0 || (_dirty && mDefaultView == _defaultViewWhenDirty); }
        }

        private System.DateTime _dirtySince;

        public void MakeSchemaAndViewsDirty()
        {
            _dirty = true;
            _dirtySince = System.DateTime.Now;
            _defaultViewWhenDirty = mDefaultView;
        }

        /// <summary>Reads the schema when it is not read yet and the view of that ID (the default view when none has it), as
        /// Read(Query) does, then one item again from the list's folder; the item arrives through GetItemCompleted, then
        /// ReadCompleted (its caller waits for that and finds the item among the list's items, whose properties are the view's fields).</summary>
        public bool RefreshItem(string itemID, string viewID, bool inRootFolder)
        {
            DraraVanSharePointCallback2 completed = null;
            completed = (sender, item) =>
            {
                GetItemCompleted -= completed;
                ReadCompleted?.Invoke(this);
            };
            GetItemCompleted += completed;
            mMostRecentView = mViews.Find(v => v.ID == viewID) ?? mDefaultView;
            mActions.Clear();
            if (mSchema.Count == 0)
                mActions.Enqueue((List l) => l.readSchema());
            mActions.Enqueue((List l) => l.ReadView(l.mMostRecentView));
            mActions.Enqueue((List l) => l.GetItem(inRootFolder ? "" : FolderRelativeUrl, itemID));
            mActions.Dequeue()(this);
            return mSuccess;
        }

        /// <summary>A list type whose columns the user defines (the custom-list templates).</summary>
        public static bool IsCustomListType(ListTypes listType)
        {
            return listType == ListTypes.Generic || listType == ListTypes.Custom;
        }

        private View _queryView;

        /// <summary>Reads the items the query selects, within the view of that ID (the default view when none has it).</summary>
        public bool Read(Query query, string viewID)
        {
            _queryView = viewID == null ? null : mViews.Find(v => v.ID == viewID);
            return Read(query);
        }

        /// <summary>Reads the views; unless forced, views read since the list was last marked dirty are kept
        /// and ReadViewsCompleted comes at once.</summary>
        public bool ReadViews(bool force)
        {
            if (force || IsViewsDirty)
                return ReadViews();
            mSuccess = true;
            if (ReadViewsCompleted != null)
                ReadViewsCompleted(this);
            return true;
        }
    }
}
