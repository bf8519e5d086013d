/*
 * Filter controls that copy values between a Query and on-screen inputs. filterUIBase exposes
 * public methods that forward to protected virtual hooks, and subclasses override those hooks.
 * Loading clears the UI first, then picks the query's predicates that this control handles and
 * passes them on, then loads any free keywords. Saving adds the control's current values to a
 * query as predicates or keywords. filterUIText edits one comparison and value for a single
 * column; filterUIKeywordsSimple edits a keyword list scoped to Title, Description or all fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DraraVan.Columns;
using DraraVan.Connectors;

namespace TelmeTro.Filter_Components
{
    /// <summary>
    /// The base hooks do nothing useful: hasFilter and the load hooks return false, and
    /// addPredicates and clearFilterUI are empty, so a subclass must override them to take part in
    /// a query.
    /// </summary>
    public class filterUIBase : UserControl, IUIFilter
    {
        /// <summary>
        /// Passes the control's current text along with the usual sender and event arguments, so
        /// handlers need not read the control back.
        /// </summary>
        public delegate void TextChangedHandler(object sender, EventArgs e, string currentVal);
        protected Query.Conjunctions _initialConjunction;
        private IContainer components = null;
        /// <summary>
        /// Stays Unknown until InitializeUI or the setter changes it. It is resolved to a
        /// BaseColumn through SPUtils.GetBaseColumn, and a null result means no predicates are
        /// matched or added.
        /// </summary>
        protected SPUtils.SPColumnName _sharePointField = SPUtils.SPColumnName.Unknown;
        protected string _fieldValue = "";


        public filterUIBase()
        {
            InitializeComponent();

            // Set after InitializeComponent. A derived constructor runs later and can replace it,
            // as filterUIText does with its own colour.
            this.BackColor = Color.Transparent;

         }

        public Query.Conjunctions InitialConjunction
        {
            get { return _initialConjunction; }
            set { _initialConjunction = value; }
        }

        /// <summary>
        /// Computed from the current UI, so it is kept out of designer-generated code.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HasFilter
        {
            get { return hasFilter(); }
        }

        public SPUtils.SPColumnName SharePointField
        {
            get { return _sharePointField;  }
            set  {  _sharePointField = value;  }
        }

        /// <summary>
        /// The parameterless overload is virtual. On a filterUIText it runs InitializeUI(null),
        /// which resets the comparison list to its defaults.
        /// </summary>
        public virtual void InitializeUI(SPUtils.SPColumnName sharePointField)
        {
            _sharePointField = sharePointField;
            InitializeUI();
        }
        public virtual void InitializeUI()
        {
            initializeField(_sharePointField);
        }

        /// <summary>
        /// Because this hides Component.Dispose with new, the dispose hook runs only when the call
        /// is made through a filterUIBase-typed reference. A call through IDisposable or Control
        /// goes straight to Component.Dispose.
        /// </summary>
        public new void Dispose()
        {
            dispose();
            base.Dispose();
        }
        protected virtual void dispose()
        {

        }

        /// <summary>
        /// Returns false instead of throwing when addPredicates fails, and hands the exception to
        /// ErrorHandling. Predicates added before the failure stay in the query.
        /// </summary>
        public bool Save(Query query)
        {
            bool result = true;
            try
            {
                addPredicates(query); 
            }
            catch (Exception exSave)
            {
                result = false;
                ErrorHandling.HandleException(exSave);
            }

            return result;
        }
        
        /// <summary>
        /// The boolean from load is discarded, so this returns true unless an exception escapes.
        /// </summary>
        public bool LoadQuery(Query query)
        {
            bool result = true;
            try
            {
                
                    load(query);   
            }
            catch (Exception exLoad)
            {
                result = false;
                ErrorHandling.HandleException( exLoad );

            }

            return result;
        }
        public bool LoadPredicate(Predicate aPredicate)
        {
            bool result = true;
            try
            {
                loadPredicate(aPredicate);
            }
            catch (Exception exLoad)
            {
                result = false;
                ErrorHandling.HandleException(exLoad);
            }

            return result;
        }

        public bool IsEnabled
        {
            get { return this.Enabled; }
        }
        /// <summary>
        /// Unlike Save and LoadQuery, these wrappers do not catch exceptions, so a hook's failure
        /// reaches the caller.
        /// </summary>
        public void AddPredicates(Query spQuery)
        {
            addPredicates(spQuery);
        }
        public void ClearFilterUI()
        {
            clearFilterUI();
        }
        public bool LoadKeywords( Query spQuery)
        {
            return loadKeywords(spQuery);
        }
        public bool LoadPredicates(List<Predicate> predicates)
        {
            return loadPredicates(predicates);
        }
        public bool InitializeField(SPUtils.SPColumnName sharePointField)
        {
            return initializeField(sharePointField);
        }
        

        protected virtual bool hasFilter()
        {
            return false;
        }
        protected virtual void addPredicates(Query spQuery)
        {

        }
        /// <summary>
        /// Clearing first stops values from an earlier query from lingering when this query has
        /// nothing for the control. A null query leaves the UI cleared and returns true. Keywords
        /// load after predicates, so a keyword hook can override what the predicate hook selected.
        /// </summary>
        protected virtual bool load( Query spQuery)
        {
            bool result = true;
            this.clearFilterUI();
            if (spQuery != null)
            {
                if (spQuery.Predicates != null )
                {
                    List<Predicate> predicates = this.getApplicablePredicates(spQuery);
                    if (predicates != null && predicates.Count > 0)
                    {
                        this.loadPredicates(predicates);
                    }
                }

                if ( spQuery.Keywords.Length > 0)
                {
                    this.loadKeywords(spQuery);
                }


            }
            return result;
        }
        protected virtual void clearFilterUI()
        {

        }
        protected virtual bool loadKeywords(Query spQuery)
        {
            return false;
        }
        protected virtual bool loadPredicates(List<Predicate> predicates)
        {
            return false;
        }
        /// <summary>
        /// Wraps the single predicate in a one-element list, so subclasses only need to implement
        /// the list form.
        /// </summary>
        protected virtual bool loadPredicate(Predicate aPredicate)
        {
            List<Predicate> preds = new List<Predicate>();
            preds.Add(aPredicate);
            return loadPredicates(preds);
        }
        protected virtual bool initializeField(SPUtils.SPColumnName sharePointField)
        {
            _sharePointField = sharePointField;
            return true;
        }

        /// <summary>
        /// Matches on column Name and keeps every match in query order, duplicates included. If the
        /// field's column cannot be resolved, the result is an empty list.
        /// </summary>
        protected virtual List<Predicate> getApplicablePredicates(Query spQuery)
        {
            List<Predicate> applicablePredicates = new List<Predicate>();

            BaseColumn column = SPUtils.GetBaseColumn(this._sharePointField);
            if (column != null )
            { 
                foreach (Predicate pred in spQuery.Predicates)
                {
                    if ((pred.BaseColumn != null) && (pred.BaseColumn.Name == column.Name))
                    {
                        applicablePredicates.Add(pred);
                    }
                }
            }

            return applicablePredicates;
        }

        /// <summary>
        /// The components container is disposed only on an explicit dispose, not from a finalizer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // filterBase
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Name = "filterBase";
            this.Size = new Size(321, 72);
            this.ResumeLayout(false);
        }

    }

    /// <summary>
    /// Maps one comparison selector and one text box to a single predicate on the configured field.
    /// </summary>
    public class filterUIText : filterUIBase
    {
        /// <summary>
        /// Null until InitializeUI runs.
        /// </summary>
        private List<DraraVan.Connectors.Predicate.Comparisons> _availableComparisons;
        private IContainer components = null;
        private TextBox txtBoxFilterVal;
        private UI_Components.ComparisonSelector comparisonText;
        
        public event filterUIBase.TextChangedHandler TextValChanged;
        /// <summary>
        /// Passed to the selector only inside InitializeUI, so a change made after that call has no
        /// effect until InitializeUI runs again.
        /// </summary>
        Predicate.Comparisons _defaultComparison = Predicate.Comparisons.Equals;

        public filterUIText()
        {
            InitializeComponent();
            this.txtBoxFilterVal.MaxLength = Utils.MaxFilterTextFieldLength;
        }

        public override void InitializeUI()
        {
            InitializeUI(null);
        }

        /// <summary>
        /// A null argument gives four defaults: Equals, BeginsWith, Like and NotEquals. Otherwise
        /// the caller's list object itself is kept and handed to the selector.
        /// </summary>
        public void InitializeUI(List<Predicate.Comparisons> availableComparisonsOverride)
        {
            base.InitializeUI();
            if (availableComparisonsOverride == null )
            {
                _availableComparisons = new List<Predicate.Comparisons>();
                _availableComparisons.Add(Predicate.Comparisons.Equals);
                _availableComparisons.Add(Predicate.Comparisons.BeginsWith);
                _availableComparisons.Add(Predicate.Comparisons.Like);
                _availableComparisons.Add(Predicate.Comparisons.NotEquals);
                    
            }
            else
            { 
                _availableComparisons = availableComparisonsOverride;
            }
            this.comparisonText.IncludeAllComparison = false;
            this.comparisonText.Initialize( SPUtils.GeneralDataType.Text, _availableComparisons, this._defaultComparison);
        }

        public Predicate.Comparisons DefaultComparison
        {
            get { return _defaultComparison;  }
            set { _defaultComparison = value;  }
        }
        protected override bool hasFilter()
        {
            // Whitespace-only text counts as no filter, as judged by Utils.IsBlank.
            return !Utils.IsBlank(this.txtBoxFilterVal.Text);
        }
        /// <summary>
        /// The text is used as entered, and no blank check happens here. If the column cannot be
        /// resolved, only an error is logged and the query is left unchanged.
        /// </summary>
        protected override void addPredicates(Query spQuery)
        {
            string myVal = this.txtBoxFilterVal.Text;
            BaseColumn column = SPUtils.GetBaseColumn(this._sharePointField);

            if (column != null)
            {
                Predicate pred = new Predicate(column, this.comparisonText.SelectedComparison, myVal);
                if (pred != null)
                {
                    SPUtils.AddPredicate(spQuery, pred);
                }
            }
            else
            {
                Logging.LogError( "Unable to add predicate for field " + this._sharePointField.ToString() + ".  The base column could not be created." );

            }


        }
        /// <summary>
        /// Only the first predicate is used and the rest are ignored. The list must not be empty:
        /// load guarantees this, but the public LoadPredicates wrapper does not check.
        /// </summary>
        protected override bool loadPredicates(List<Predicate> predicates)
        {
            bool result = true;
            string theVal = "";
            Predicate pred1 = predicates[0];
            theVal = Utils.StripWrappingQuotes(pred1.Value);
            this.txtBoxFilterVal.Text = theVal;
            comparisonText.SelectedComparison = pred1.Comparison;
            return result;
        }

        /// <summary>
        /// Subscriber exceptions are shown through UIMessaging, so they do not propagate out of the
        /// TextBox event.
        /// </summary>
        private void txtBoxFilterVal_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (TextValChanged != null)
                {
                    TextValChanged(sender, e, this.txtBoxFilterVal.Text);
                }
            }
            catch (Exception ex)
            {
                UIMessaging.ShowEx(ex, "Error handling text changed.");
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.txtBoxFilterVal = new TextBox();
            this.comparisonText = new UI_Components.ComparisonSelector();
            this.SuspendLayout();
            // 
            // txtBoxFilterVal
            // 
            this.txtBoxFilterVal.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.txtBoxFilterVal.Location = new Point(112, 2);
            this.txtBoxFilterVal.Name = "txtBoxFilterVal";
            this.txtBoxFilterVal.Size = new Size(142, 20);
            this.txtBoxFilterVal.TabIndex = 1;
            this.txtBoxFilterVal.TextChanged += new EventHandler(this.txtBoxFilterVal_TextChanged);
            // 
            // comparisonText
            // 
            this.comparisonText.BackColor = Color.Transparent;
            this.comparisonText.IncludeAllComparison = false;
            this.comparisonText.IncludeRangeComparison = false;
            this.comparisonText.Location = new Point(1, 1);
            this.comparisonText.Name = "comparisonText";
            this.comparisonText.Size = new Size(109, 22);
            this.comparisonText.TabIndex = 0;
            this.comparisonText.UseAlternateDateComparisonFormat = false;
            // 
            // filterUIText
            // 
            this.BackColor = Color.FromArgb(192, 192, 255);
            this.Controls.Add(this.comparisonText);
            this.Controls.Add(this.txtBoxFilterVal);
            this.Name = "filterUIText";
            this.Size = new Size(257, 24);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }

    /// <summary>
    /// Keyword list plus a scope combo. "All" scope writes free keywords to the query, while the
    /// Title and Description scopes write text predicates on that column.
    /// </summary>
    public class filterUIKeywordsSimple : filterUIBase
    {
        private IContainer components = null;
        private GroupBox grpKeywords;
        private Label lblIn;
        private Label lblSearchFor;
        private ComboBox cboSearchIn;
        private UI_Components.KeywordText keywordText;
        private Panel panel2;
        private Panel panel1;

        SPUtils.SPColumnName _descriptionColumnName = SPUtils.SPColumnName.Description;

        public filterUIKeywordsSimple()
        {
            InitializeComponent();
            this.loadResources();
        }
        public SPUtils.SPColumnName DescriptionColumn
        {
            get { return _descriptionColumnName; }
            set { _descriptionColumnName = value; }
        }
        private Utils.KeyWordDelimiter _keywordDelim = Utils.KeyWordDelimiter.KeywordsInQuotes;
        public Utils.KeyWordDelimiter Delimiter
        {
            get { return _keywordDelim; }
            set { _keywordDelim = value; }
        }

        /// <summary>
        /// The combo items are resource strings. Later code identifies the chosen scope by
        /// comparing cboSearchIn.Text with these same strings.
        /// </summary>
        private void loadResources()
        {
            grpKeywords.Text = TelmeTro.Filter_Keyword_SectionTitle;
            lblIn.Text = TelmeTro.Filter_Keyword_SearchIn;
            lblSearchFor.Text = TelmeTro.Filter_Keyword_SearchText;
            cboSearchIn.Items.Clear();
            cboSearchIn.Items.Add(TelmeTro.Filter_Keyword_ByDescription);
            cboSearchIn.Items.Add(TelmeTro.Filter_Keyword_ByTitle);
            cboSearchIn.Items.Add(TelmeTro.Filter_Keyword_ByAll);

        }

        protected override bool hasFilter()
        {
            return this.keywordText.KeywordValues.Count > 0;
        }

        /// <summary>
        /// Every keyword is added as required, never excluded.
        /// </summary>
        protected override void addPredicates ( Query spQuery)
        {
            foreach (String word in keywordText.KeywordValues)
            {
                addKeyWordToQuery(word, spQuery, false);
            }

        }

        /// <summary>
        /// All scope: keyword "foo" is appended as " foo", or as " -foo" when exclusion is asked
        /// for. Otherwise the combo text picks Title or Description. If the text matches neither
        /// label, searchColumn stays null and is still passed to AddTextPredicate.
        /// </summary>
        protected void addKeyWordToQuery(string keyWord, Query spQuery, bool excludeKeywords)
        {

            if (!Utils.IsBlank(keyWord))
            {
                if (this.cboSearchIn.Text == TelmeTro.Filter_Keyword_ByAll)
                {
                    //Format it to exclude or to require the key word.
                    String preD = excludeKeywords ? " -" : " ";

                    spQuery.AddKeywords(preD + keyWord);
                }
                else
                {
                    BaseColumn searchColumn = null;
                    if (this.cboSearchIn.Text == TelmeTro.Filter_Keyword_ByTitle)
                    {
                        searchColumn = SPUtils.GetBaseColumn(SPUtils.SPColumnName.Title);
                    }
                    else if (this.cboSearchIn.Text == TelmeTro.Filter_Keyword_ByDescription)
                    {
                        searchColumn = SPUtils.GetBaseColumn(SPUtils.SPColumnName.Description);
                    }

                    SPUtils.AddTextPredicate(spQuery, searchColumn, keyWord);

                }
            }
        }
        /// <summary>
        /// Keeps distinct values in first-seen order. Example: Title "a", Description "a", Title
        /// "b" gives ["a", "b"] with scope Description, because any Description predicate selects
        /// that scope, and otherwise Title is chosen.
        /// </summary>
        protected override bool loadPredicates(List<Predicate> predicates)
        {
            List<string> values = new List<string>();
            bool foundDesc = false;
            foreach (Predicate pred in predicates)
            {
                if (pred.BaseColumn.Name == SPUtils.SPColumnName.Description.ToString())
                {
                    foundDesc = true;
                }
                if (values.Contains(pred.Value) == false)
                {
                    values.Add(pred.Value);
                }
            }

            this.keywordText.KeywordValues = values;
            if (foundDesc)
            {
                this.cboSearchIn.Text = TelmeTro.Filter_Keyword_ByDescription;
            }
            else
            {
                this.cboSearchIn.Text = TelmeTro.Filter_Keyword_ByTitle;
            }
            return true;
        }

        /// <summary>
        /// Returns true without touching the control when the keyword set is blank.
        /// </summary>
        protected bool loadKeywordToControl(Query spQuery)
        {
            bool result = true;


            string t = SPUtils.GetKeywordSet(spQuery.Keywords, false);

            if (t.Trim().Length > 0)
            {

                // Splits at every double quote and keeps empty pieces, so text such as "a" "b"
                // gives five pieces: "", "a", " ", "b", "". All of them are passed on.
                string[] vals = t.Split("\"".ToCharArray());

                result = this.keywordText.SetKeywordValues(vals);
            }

            return result;
        }
        /// <summary>
        /// The result of loading into the control is ignored and the scope is forced to All. load
        /// calls this after loadPredicates, so All wins when a query has both predicates and
        /// keywords.
        /// </summary>
        protected override bool loadKeywords(Query spQuery)
        {
            this.loadKeywordToControl(spQuery);
            this.cboSearchIn.Text = TelmeTro.Filter_Keyword_ByAll;
            return true;
        }

        /// <summary>
        /// Replaces the base single-column match with the Title and Description columns, each gated
        /// by its hide flag. titleColumn and descColumn are used without a null check.
        /// </summary>
        protected override List<Predicate> getApplicablePredicates(Query spQuery)
        {
            List<Predicate> applicablePredicates = new List<Predicate>();

            BaseColumn titleColumn = SPUtils.GetBaseColumn(SPUtils.SPColumnName.Title);
            BaseColumn descColumn = SPUtils.GetBaseColumn(SPUtils.SPColumnName.Description);

            foreach (Predicate pred in spQuery.Predicates)
            {
                if (pred.BaseColumn != null)
                {
                    if ((pred.BaseColumn.Name == titleColumn.Name) && (!_hideTitle))
                    {
                        applicablePredicates.Add(pred);
                    }
                    if ((pred.BaseColumn.Name == descColumn.Name) && (!_hideDescription))
                    {
                        applicablePredicates.Add(pred);
                    }
                }
            }
            return applicablePredicates;
        }
        /// <summary>
        /// Title is the scope restored on clear, matching the scope loadPredicates picks when no
        /// Description predicate is present.
        /// </summary>
        protected override void clearFilterUI()
        {
            this.keywordText.ClearValues();
            this.cboSearchIn.Text = TelmeTro.Filter_Keyword_ByTitle;
        }
        /// <summary>
        /// Both flags start false and are not assigned elsewhere in this class, so both columns are
        /// matched.
        /// </summary>
        private bool _hideTitle = false;
        private bool _hideDescription = false;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(filterUIKeywordsSimple));
            this.grpKeywords = new GroupBox();
            this.panel2 = new Panel();
            this.cboSearchIn = new ComboBox();
            this.lblIn = new Label();
            this.panel1 = new Panel();
            this.keywordText = new UI_Components.KeywordText();
            this.lblSearchFor = new Label();
            this.grpKeywords.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpKeywords
            // 
            this.grpKeywords.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.grpKeywords.Controls.Add(this.panel2);
            this.grpKeywords.Controls.Add(this.panel1);
            this.grpKeywords.Location = new Point(1, 1);
            this.grpKeywords.Name = "grpKeywords";
            this.grpKeywords.Size = new Size(267, 76);
            this.grpKeywords.TabIndex = 0;
            this.grpKeywords.TabStop = false;
            this.grpKeywords.Text = "Search for[]";
            // 
            // panel2
            // 
            this.panel2.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.panel2.AutoSize = true;
            this.panel2.Controls.Add(this.cboSearchIn);
            this.panel2.Controls.Add(this.lblIn);
            this.panel2.Location = new Point(4, 42);
            this.panel2.Name = "panel2";
            this.panel2.Padding = new Padding(0, 1, 3, 0);
            this.panel2.Size = new Size(257, 24);
            this.panel2.TabIndex = 5;
            // 
            // cboSearchIn
            // 
            this.cboSearchIn.Dock = DockStyle.Fill;
            this.cboSearchIn.FormattingEnabled = true;
            this.cboSearchIn.Location = new Point(56, 1);
            this.cboSearchIn.Margin = new Padding(1);
            this.cboSearchIn.MaximumSize = new Size(210, 0);
            this.cboSearchIn.Name = "cboSearchIn";
            this.cboSearchIn.Size = new Size(195, 21);
            this.cboSearchIn.TabIndex = 4;
            // 
            // lblIn
            // 
            this.lblIn.AutoSize = true;
            this.lblIn.Dock = DockStyle.Left;
            this.lblIn.Location = new Point(0, 1);
            this.lblIn.Margin = new Padding(2, 3, 1, 0);
            this.lblIn.Name = "lblIn";
            this.lblIn.Padding = new Padding(0, 3, 0, 0);
            this.lblIn.Size = new Size(56, 16);
            this.lblIn.TabIndex = 2;
            this.lblIn.Text = "Search In:";
            // 
            // panel1
            // 
            this.panel1.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.panel1.AutoSize = true;
            this.panel1.Controls.Add(this.keywordText);
            this.panel1.Controls.Add(this.lblSearchFor);
            this.panel1.Location = new Point(4, 16);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new Padding(0, 1, 3, 0);
            this.panel1.Size = new Size(256, 24);
            this.panel1.TabIndex = 4;
            // 
            // keywordText
            // 
            this.keywordText.Delimiter = Utils.KeyWordDelimiter.KeywordsInQuotes;
            this.keywordText.Dock = DockStyle.Fill;
            this.keywordText.KeywordValues = ((List<string>)(resources.GetObject("keywordText.KeywordValues")));
            this.keywordText.Location = new Point(51, 1);
            this.keywordText.Name = "keywordText";
            this.keywordText.Size = new Size(202, 23);
            this.keywordText.TabIndex = 3;
            // 
            // lblSearchFor
            // 
            this.lblSearchFor.AutoSize = true;
            this.lblSearchFor.Dock = DockStyle.Left;
            this.lblSearchFor.Location = new Point(0, 1);
            this.lblSearchFor.Margin = new Padding(1, 4, 1, 0);
            this.lblSearchFor.Name = "lblSearchFor";
            this.lblSearchFor.Padding = new Padding(0, 1, 0, 0);
            this.lblSearchFor.Size = new Size(51, 14);
            this.lblSearchFor.TabIndex = 0;
            this.lblSearchFor.Text = "Keyword:";
            this.lblSearchFor.TextAlign = ContentAlignment.MiddleRight;
            // 
            // filterUIKeywordsSimple
            // 
            this.BackColor = Color.Transparent;
            this.Controls.Add(this.grpKeywords);
            this.Name = "filterUIKeywordsSimple";
            this.Size = new Size(272, 80);
            this.grpKeywords.ResumeLayout(false);
            this.grpKeywords.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }

    }

}
