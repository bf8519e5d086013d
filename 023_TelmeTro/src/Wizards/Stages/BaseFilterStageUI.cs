using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

// Our Namespaces
using System.Xml.XPath;
using System.Threading;

// Connectors namespaces
using DraraVan.Connectors;
using static DraraVan.Connectors.List;
using static DraraVan.Connectors.Query;
using static DraraVan.Connectors.Predicate;
using DraraVan.Data;

using TelmeTro.Filter_Components;
using TelmeTro.Commands;
using TelmeTro.Wizards.Stages;
using TelmeTro.Data;

namespace TelmeTro.Wizards.Stages
{
    /// <summary>
    /// Base class for all filter UI rules
    /// </summary>
    public class BaseFilterStageUI : BaseSyncDefStageUI
    {

        /// <summary>
        /// Working query rebuilt from the filter controls. It is replaced wholesale on each rebuild
        /// rather than edited.
        /// </summary>
        protected DraraVan.Connectors.Query _spQuery;

        protected DraraVan.Connectors.List.ListTypes _listType;


        // Object that holds our IUIFilter controls. This needs to be populated
        // by our derived classes
        protected List<IUIFilter> _filterControls = new List<IUIFilter>();

        /// <summary>
        /// Derived pages set this before initializeUI runs if they need choice values fetched from
        /// SharePoint.
        /// </summary>
        protected bool _retrieveChoicesFromSP = false;
        protected SPChoicesRetriever _choicesRetriever;

        // Constructor. Summary property name will be passed after intialization
        // by the derived constructor.
        public BaseFilterStageUI(BaseSyncDefStage stageModel)
            : base(stageModel)
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();
        }

        /// <summary>
        /// Special case base method that initializes our choices retriever 
        /// first, if needed by our UI.
        /// </summary>
        protected override void initializeUI()
        {
            // The retriever is created before base initialization so that filter controls can use
            // it while they are being set up.
            if (_retrieveChoicesFromSP)
            {
                intializeChoiceRetriever();
            }
            base.initializeUI();
           
        }

        /// <summary>
        /// Initilizes our choice retriever guy so that we quietly pull down
        /// choices in the background.
        /// </summary>
        protected void intializeChoiceRetriever()
        {
            // Creates the retriever at most once, and only when choice retrieval is turned on.
            if (_choicesRetriever == null && _retrieveChoicesFromSP)
            {
                _choicesRetriever = new SPChoicesRetriever(_listType);
            }
        }

        /// <summary>
        /// This method adds the filter and needs to call the initialize method of the control.  
        /// Thread lock issues were occurring when the initalizing the control from the 
        /// derived class.
        /// </summary>
        /// <param name="filterControl"></param>
        protected void addFilterControl(IUIFilter filterControl)
        {
            // The control is initialized here, in the base class, rather than by the derived page.
            filterControl.InitializeUI();
            _filterControls.Add(filterControl);
        }

        /// <summary>
        /// Public accessor for choice retriever object
        /// </summary>
        public SPChoicesRetriever ChoicesRetriever
        {
            get { return _choicesRetriever; }
            set { _choicesRetriever = value; }
        }

        /// <summary>
        /// Public version of our protected virtual method
        /// </summary>
        /// <returns></returns>
        public bool UpdateSpQueryAndSummary()
        {
            // The result reports success or failure of the rebuild, not whether any filter was
            // added.
            return updateSpQueryAndSummary();
        }

        public override bool UIToModel()
        {
            return uiToModel();
        }

        public bool EntriesAreValid()
        {
            return entriesAreValid();
        }

        /// <summary>
        /// This method is called to update our query object.  Override if a 
        /// derived class needs something a lot more complex.
        /// This method will:
        ///     -Create a new Query object that will be populated with 0 or more 
        ///      Predicates that match the user's rules.
        /// </summary>
        /// <returns>true if things went okay, false if an error occurs</returns>
        protected virtual bool updateSpQueryAndSummary()
        {
            // Errors are reported through ErrorHandling and turned into a false result rather than
            // thrown to the caller.
            bool ok = true;

            try
            {
                // Build new local copy of our Query object.
                _spQuery = new Query();
                // A fresh Query is built every time, so filters that have been cleared do not
                // linger from an earlier build.
                applyFilterControlsToQuery(_spQuery);
            }
            catch (Exception ex)
            {
                ok = false;
                ErrorHandling.HandleException(ex);
            }
            return ok;
        }


        /// <summary>
        /// This method applies all of our filter controls to the incoming Query
        /// object.  This method can be overriden by derived types in the
        /// event that we need to cascade query object additions.
        /// </summary>
        /// <param name="spQuery">Query object that builds query statement.</param>
        /// <returns>Number of generated Predicates to the Query object.</returns>
        protected virtual int applyFilterControlsToQuery(Query spQuery)
        {
            int count = 0;

            foreach (IUIFilter item in _filterControls)
            {
                // Disabled or empty controls are skipped, so hidden or greyed-out filters never
                // reach the query.
                if (item.IsEnabled && item.HasFilter)
                {
                    item.Save(spQuery);
                    ++count;
                }
            }

            // Add in search site only guy.
            spQuery.SearchSiteOnly = _stageModel.SyncDefinition.SearchSiteOnly;

            // The count includes only controls that saved something. The SearchSiteOnly setting is
            // not counted.
            return count;
        }


        /// <summary>
        /// Sets macro definition values to our UI.
        /// </summary>
        protected override void modelToUI()
        {
            // Make sure UI is initialized from derived class.
            if (!_initialized)
            {
                // Makes sure _filterControls is populated before any saved query is loaded into
                // it.
                initializeUI();
            }

            // Build our internal query object.
            _spQuery = _stageModel.SyncDefinition.GetQuery();

            // Dump data into UI.
            foreach (IUIFilter ctrl in _filterControls)
            {
                // Every registered control loads from the query, including hidden and disabled
                // ones.
                ctrl.LoadQuery(_spQuery);
            }

        }

        /// <summary>
        /// Prepares the UI for podium viewing. Occurs after modelToUI call and
        /// finalize activity.
        /// </summary>
        /// <returns></returns>
        protected override bool prepareStageUI()
        {
            // Nothing is fetched until the definition has site connections. _choicesRetriever must
            // already exist here, which initializeUI guarantees when _retrieveChoicesFromSP is
            // set.
            if (_retrieveChoicesFromSP && _stageModel.SyncDefinition.SiteConnections != null)
            {
                // A full reload is needed when the connection, the list type or the number of list
                // views differs from the last fetch.
                if (_choicesRetriever.SiteConnections == null ||
                    !_choicesRetriever.SiteConnections.Equals(_stageModel.SyncDefinition.SiteConnections) ||
                    _choicesRetriever.ListType != _listType ||
                    _choicesRetriever.SiteListViews.Count != _stageModel.SyncDefinition.SiteListViews.Count)
                {
                    // Basic settings changed so clear it all down and repopulate.
                    _choicesRetriever.ListType = _listType;
                    _choicesRetriever.SiteConnections = _stageModel.SyncDefinition.SiteConnections;
                    _choicesRetriever.SiteListViews.Clear();
                    _choicesRetriever.CopySiteListViews(_stageModel.SyncDefinition.SiteListViews);
                    _choicesRetriever.Execute();
                }
                else
                {
                    // Needs to check incrementally to see if we have collected enough
                    // site lists to derive which fields contain choices.  This will
                    // be quick when this happens because we will just be doing add
                    // operations.
                    foreach (SPSiteListView siteList in _stageModel.SyncDefinition.SiteListViews)
                    {
                        // With the same count but a different list view, the set is rebuilt and
                        // fetched once more. The loop then stops, since one fetch covers all
                        // views.
                        if (!_choicesRetriever.SiteListViews.Contains(siteList))
                        {
                            _choicesRetriever.SiteListViews.Clear();
                            _choicesRetriever.CopySiteListViews(_stageModel.SyncDefinition.SiteListViews);
                            _choicesRetriever.Execute();

                            // Break out, let collection process for this
                            // round.
                            break;
                        }
                    }
                }
            }

            // The base result is ignored, so this method always returns true.
            base.prepareStageUI ();
            return true;
        }

        /// <summary>
        /// Default UI to model transfer method.
        /// </summary>
        protected override bool uiToModel()
        {
            // When validation fails, neither the query nor the model is touched.
            if (entriesAreValid())
            {
                // The result is ignored, so after a build error the query that was built so far is
                // still stored in the model.
                updateSpQueryAndSummary();
                _stageModel.SyncDefinition.SetQuery(_spQuery);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Validation hook for derived pages. The default accepts everything.
        /// </summary>
        protected virtual bool entriesAreValid()
        {
            return true;
        }

        /// <summary>
        /// Clean up this dude.
        /// </summary>
        protected override void dispose()
        {
            // The base cleanup runs first. After that, the retriever and the filter controls are
            // released.
            base.dispose();

            // Dump our choice retriever, if defined.
            disposeChoicesRetriever();

            // Dump each ctrl.
            foreach (IUIFilter ctrl in _filterControls)
            {
                ctrl.Dispose();
            }
        }

        /// <summary>
        /// Disposes our choice retriever, if used.
        /// </summary>
        private void disposeChoicesRetriever()
        {
            // Disposal errors are logged and swallowed, so the filter controls below are still
            // disposed.
            try
            {
                if (_choicesRetriever != null)
                {
                    _choicesRetriever.Dispose();
                    // Set to null so a repeated dispose does not dispose the retriever twice.
                    _choicesRetriever = null;
                }
            }
            catch (Exception ex)
            {
                Logging.LogException(ex, "Error disposing choice retriever.");
            }

        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		}
		#endregion

        private System.ComponentModel.IContainer components;
    }
}
