/*
 * A drop-down for picking a comparison operator for a filter value of a given data type.
 * Initialize stores the data type and the list of comparisons, fills the combo with their display
 * texts and selects the default. The include flags must be set before that call, because the list
 * is built from them. The control works in display text: a comparison is turned into text to
 * select it, and the selected text is turned back into a comparison to read it. SelectionChanged
 * is raised with that read-back value whenever the combo's selected index changes.
 */
using System;
using System.Windows.Forms;
using DraraVan.Connectors;
using static DraraVan.Connectors.Predicate;
using System.ComponentModel;
using System.Collections.Generic;
namespace TelmeTro.UI_Components
{
    public class ComparisonSelector : UserControl
    {
        #region public members

        /// <summary>
        /// Cached comparison; the SelectedComparison getter overwrites it from the combo's text
        /// each time it is read.
        /// </summary>
        Comparisons _selectedComparison;
        SPUtils.GeneralDataType _predicateDataType;

        List<Comparisons> _availableComparisons = new List<Comparisons>();
        /// <summary>
        /// Both flags are read only while the list is filled, so changing them after Initialize has
        /// no effect until Initialize runs again.
        /// </summary>
        bool _includeRangeComparison = false;
        bool _includeAllComparison = false;
        bool _useAlternateDateComparisonFormat = false;
        /// <summary>
        /// Display texts of the extra entries placed ahead of the comparisons; the range entry is
        /// detected by comparing the selected text with RangeComparison.
        /// </summary>
        public readonly string AllDateValue = TelmeTro.FilterValue_AnyTime;
        public readonly string RangeComparison = TelmeTro.ComparisonChooseRange;

        private IContainer components = null;
        private ComboBox cboOperators;
        #endregion public members

        /// <summary>
        /// Raised from the combo's SelectedIndexChanged, so a selection made in code through
        /// SelectedComparison or Initialize raises it too when the index changes.
        /// </summary>
        public event SelectionChangedEventHandler SelectionChanged;
        public delegate void SelectionChangedEventHandler(object Sender, Comparisons selectedComparison);

        #region public properties

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Comparisons SelectedComparison
        {
            set
            {
                _selectedComparison = value;
                // Applied to the list even while hidden, so a page loaded before it is shown keeps
                // the value.
                selectComparison(_selectedComparison);
            }
            // Reads the combo rather than the field, so the result follows what is shown; with
            // nothing selected, an empty text is what gets converted.
            get
            {
                _selectedComparison = getSelectedComparison();
                return _selectedComparison;
            }
        }
        public string SelectedText
        {
            get
            {
                return getSelectedText();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<Comparisons> AvailableComparisons
        {
            get { return _availableComparisons; }
            set { _availableComparisons = value; }
        }

        public bool IncludeAllComparison
        {
            get { return _includeAllComparison; }
            set { _includeAllComparison = value; }
        }

        public bool IncludeRangeComparison
        {
            get { return _includeRangeComparison; }
            set { _includeRangeComparison = value; }
        }

        /// <summary>
        /// For non-date types getAllComparison returns an empty string, and getSelectedText returns
        /// empty with no selection, so a non-date selector with nothing selected reports true here.
        /// </summary>
        public bool IsAllSelected
        {
            get
            {
                string selText = getSelectedText();
                string compareTo = getAllComparison();
                return (selText == compareTo);
            }
        }

        public bool IsRangeComparisonSelected
        {
            get
            {
                return (getSelectedText() == RangeComparison);
                
            }
        }

        public bool UseAlternateDateComparisonFormat
        {
            get { return _useAlternateDateComparisonFormat; }
            set { _useAlternateDateComparisonFormat = value; }
        }
        #endregion public properties
        #region constructor
        public ComparisonSelector()
        {
            InitializeComponent();
        }
        #endregion constructor

        #region public methods
        public void Initialize(SPUtils.GeneralDataType dataType)
        {
            Initialize(dataType, Comparisons.IsNull);
        }
        /// <summary>
        /// Takes its comparison list from SPUtils for the data type.
        /// </summary>
        public void Initialize(SPUtils.GeneralDataType dataType, Comparisons defaultSelection)
        {
            List<Comparisons> comparisons = SPUtils.GetComparisons(dataType);
            Initialize(dataType, comparisons, defaultSelection);            
        }
        /// <summary>
        /// The fields are stored first because populateOperators and selectComparison read the data
        /// type and the list.
        /// </summary>
        public void Initialize(SPUtils.GeneralDataType dataType, List<Comparisons> availableComparisons, Comparisons defaultSelection)
        {
            _availableComparisons = availableComparisons;
            _selectedComparison = defaultSelection;
            _predicateDataType = dataType;

            cboOperators.Text = "";
            populateOperators();
            selectComparison(_selectedComparison);

        }
        public void SelectRangeComparison()
        {
            selectRangeComparison();
        }
        #endregion public methods

        #region private methods
        /// <summary>
        /// Text of the 'all' entry: AllDateValue for Date, and an empty string for every other data
        /// type.
        /// </summary>
        private string getAllComparison()
        {
            string value = "";
            switch (_predicateDataType)
            {
                case SPUtils.GeneralDataType.Date:
                    value = AllDateValue;
                    break;
            }
            return value;
        }

       

        /// <summary>
        /// Rebuilds the items in a fixed order: the 'all' entry if enabled, then the range entry if
        /// enabled, then one text per available comparison. With both flags on and two comparisons,
        /// the range entry sits at index 1 and the comparisons at 2 and 3.
        /// </summary>
        private void populateOperators()
        {
            cboOperators.Items.Clear();
            string compText = string.Empty;
            if (_includeAllComparison)
            {
                addAllComparison();
            }
            if (_includeRangeComparison)
            {
                addRangeComparison();
            }
            foreach (Comparisons comp in _availableComparisons)
            {
                compText = SPUtils.ComparisonToText(_predicateDataType, comp);
                cboOperators.Items.Add(compText);
            }

            cboOperators.AutoDropDownWidth();
		}

        private void addAllComparison()
        {
            string all = getAllComparison();
            cboOperators.Items.Add(all);
        }

        private void addRangeComparison()
        {
              cboOperators.Items.Add(this.RangeComparison);
        }
        /// <summary>
        /// Stores IsNull as the cached comparison while the range entry is shown.
        /// </summary>
        private void selectRangeComparison()
        {
                _selectedComparison = Comparisons.IsNull;
                selectComparison(this.RangeComparison);
        }
        /// <summary>
        /// IsNull maps to the 'all' entry only when that entry is included; otherwise IsNull is
        /// turned into text like any other comparison.
        /// </summary>
        private void selectComparison(Comparisons aComparison)
        {
            string compText = "";
            if (aComparison == Comparisons.IsNull && _includeAllComparison)
            {
                compText = getAllComparison();
            }
            else
            {
                compText = SPUtils.ComparisonToText(_predicateDataType, aComparison);
            }
            selectComparison(compText);
            
        }
        /// <summary>
        /// Selection is by display text, so the text must match an item exactly as ComparisonToText
        /// or the extra entries produced it.
        /// </summary>
        private void selectComparison(string text)
        {
            cboOperators.SelectedItem = text;
        }

        private Comparisons getSelectedComparison()
        {
      
            return SPUtils.TextToComparison(getSelectedText());
        }

       

        /// <summary>
        /// Returns an empty string when nothing is selected; callers compare this against the extra
        /// entries' texts.
        /// </summary>
        private string getSelectedText()
        {
            string text = "";
            if (cboOperators.SelectedItem != null)
            {
                text = cboOperators.SelectedItem.ToString();
            }
            return text;
        }

        #endregion private methods

        /// <summary>
        /// Converts the selected text back to a comparison at the moment the event fires.
        /// </summary>
        private void fireSelectionChanged()
        {
            if (SelectionChanged != null)
            {
                SelectionChanged(this, getSelectedComparison());
            }
        }

        private void cboOperators_SelectedIndexChanged(object sender, EventArgs e)
        {
            fireSelectionChanged();
        }

        private void ComparisonSelector_Enter(object sender, EventArgs e)
        {
        }

        #region designer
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
            this.cboOperators = new ComboBox();
            this.SuspendLayout();
            // 
            // cboOperators
            // 
            this.cboOperators.Dock = DockStyle.Fill;
            this.cboOperators.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboOperators.FormattingEnabled = true;
            this.cboOperators.Location = new System.Drawing.Point(0, 0);
            this.cboOperators.Name = "cboOperators";
            this.cboOperators.Size = new System.Drawing.Size(186, 21);
            this.cboOperators.TabIndex = 0;
            this.cboOperators.SelectedIndexChanged += new EventHandler(this.cboOperators_SelectedIndexChanged);
            // 
            // ComparisonSelector
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.cboOperators);
            this.Name = "ComparisonSelector";
            this.Size = new System.Drawing.Size(186, 21);
            this.Enter += new EventHandler(this.ComparisonSelector_Enter);
            this.ResumeLayout(false);
        }
        #endregion designer
    }
}
