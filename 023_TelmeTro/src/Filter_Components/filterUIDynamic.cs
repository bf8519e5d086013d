/*
 * Builds one WinForms filter row: the user picks a column from a retrieved schema, then a
 * comparison, then a value, and the row turns that choice into a single query predicate. The
 * schema retriever's start and finish events toggle a busy icon and fill the field list. Picking a
 * field resolves its column and general data type, resets the comparison selector, and shows
 * exactly one of six value editors stacked in the value panel. The hasFilter, addPredicates,
 * loadPredicates and clearFilterUI overrides each switch on the same data type and column kind to
 * read or restore that editor, so all four must be kept in step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelmeTro.Commands;
using TelmeTro.UI_Components;
using DraraVan.Columns;
using DraraVan.Connectors;

namespace TelmeTro.Filter_Components
{
    public class filterUIDynamic : filterUIBase, IDisposable
    {
        /// <summary>
        /// Last comparison this row applied. updateOperators resets it to the type's default, and
        /// comparisonSelector_SelectionChanged compares against it to detect a real change before
        /// swapping editors.
        /// </summary>
        private Predicate.Comparisons _comparison = Predicate.Comparisons.Equals;
        /// <summary>
        /// Column currently chosen in cboField. It is null until a field resolves, and while it is
        /// null, hasFilter returns false and addPredicates adds nothing.
        /// </summary>
        private BaseColumn _selectedColumn;
        /// <summary>
        /// General data type of _selectedColumn, cached by updateUIForProperty and loadPredicates.
        /// Every switch in the class branches on it.
        /// </summary>
        private SPUtils.GeneralDataType _selectedPropertyDataType;

        private SPSchemaRetriever _schemaRetriever;

        private bool _hasMultipleValues;
        private string _multipleValDelimiter = ",";
        /// <summary>
        /// Upper bound for numericInput.DecimalPlaces. It is 0 for Integer columns and 99 for other
        /// numeric columns, matching the NumericUpDown limit of 0 to 99.
        /// </summary>
        private int _maxDecimalPlaces;

        private IContainer components;
        private PictureBox pictBusy;
        private ComboBox cboField;
        private ComboBox cboValue;
        private ComparisonSelector comparisonSelector;
        private TextBox txtFreeFormValue;
        private NullableDateControl nullableDateControl;
        private NumericUpDown numericInput;
        private filterUIUserText userInput;
        private filterUIDateRange filterUIDateRange;
        private Label lblBoolOperator;
        private Panel fieldColumn;
        private Panel operatorColumn;
        private Panel valueColumn;
        private TableLayoutPanel tableLayout;


        /// <summary>
        /// The order matters: the designer controls must exist before loadResources and
        /// initValueFields set their text and visibility.
        /// </summary>
        public filterUIDynamic()
        {
            InitializeComponent();
            loadResources();
            initValueFields();
        }

        public override void InitializeUI()
        {
            base.InitializeUI();
            // The field list and comparison stay disabled until a schema arrives; the retriever's
            // finish handler re-enables cboField.
            cboField.Enabled = false;
            comparisonSelector.Enabled = false;
            numericInput.Maximum = decimal.MaxValue;
            numericInput.Minimum = decimal.MinValue;
            // An empty Text is how hasFilter tells that no number has been entered, even though
            // Value itself can never be blank.
            numericInput.Text = string.Empty;
            lblBoolOperator.Visible = false;
            cboValue.DropDownStyle = ComboBoxStyle.DropDown;
        }

        private void loadResources()
        {
            lblBoolOperator.Text = TelmeTro.ComparisonBooleanEquals;
        }

        /// <summary>
        /// Starting state: only the free-text box is visible, and it is disabled as a placeholder
        /// until a field is chosen. clearFilterUI returns the row to this same layout.
        /// </summary>
        private void initValueFields()
        {
            cboValue.MaxLength = Utils.MaxFilterTextFieldLength;

            cboValue.Visible = false;
            lblBoolOperator.Visible = false;
            nullableDateControl.Visible = false;
            filterUIDateRange.Visible = false;
            numericInput.Visible = false;
            userInput.Visible = false;
            txtFreeFormValue.Enabled = false;
            txtFreeFormValue.Visible = true;
            txtFreeFormValue.MaxLength = Utils.MaxFilterTextFieldLength;
            txtFreeFormValue.BringToFront();
        }

        /// <summary>
        /// The finally block runs setBusyState(false), so cboField ends up enabled and the busy
        /// icon hidden even when retrieval failed or populating threw; failures are only logged.
        /// </summary>
        private void _schemaRetriever_ExecutionFinished(object Sender)
        {
            try
            {
                if (_schemaRetriever.Success)
                {
                    populateSchemaProperties();
                    cboField.Enabled = true;
                }
                else
                {
                    Logging.LogError("Schema retriever was not successful.");
                }
            }
            catch (Exception ex)
            {
                Logging.LogException(ex, "Error retrieving schema.");
            }
            finally
            {
                setBusyState(false);
            }
        }

        /// <summary>
        /// Assigning a non-null retriever hooks its start and finish events into this row's busy
        /// state and field list.
        /// </summary>
        public SPSchemaRetriever SchemaRetriever
        {
            get { return _schemaRetriever; }
            set
            {
                _schemaRetriever = value;
                if (value != null)
                    initializeSchemaRetriever();
            }
        }

        private void initializeSchemaRetriever()
        {
            if (_schemaRetriever != null)
            {
                _schemaRetriever.ExecutionStarted += _schemaRetriever_ExecutionStarted;
                _schemaRetriever.ExecutionFinished += _schemaRetriever_ExecutionFinished;
            }
        }

        private void _schemaRetriever_ExecutionStarted(object Sender)
        {
            setBusyState(true);
        }

        public Predicate.Comparisons Comparison
        {
            get { return _comparison; }
            set { _comparison = value; }
        }

        public bool HasMultipleValues
        {
            get { return _hasMultipleValues; }
            set { _hasMultipleValues = value; }
        }

        public string MultipleValueDelimiter
        {
            get { return _multipleValDelimiter; }
            set { _multipleValDelimiter = value; }
        }

        /// <summary>
        /// Reports whether the visible editor for the current type holds a value. Text and Choice
        /// values are trimmed, so whitespace alone counts as no filter, and a date range defers to
        /// the range control. Types outside the four cases report false.
        /// </summary>
        protected override bool hasFilter()
        {
            var bFilter = false;

            if (_selectedColumn != null)
                switch (_selectedPropertyDataType)
                {
                    case SPUtils.GeneralDataType.Text:
                        if (_selectedColumn is PersonOrGroup)
                            bFilter = userInput.HasFilter;
                        else if (_selectedColumn is Choice)
                            bFilter = !Utils.IsBlank(cboValue.Text.Trim());
                        else
                            bFilter = !Utils.IsBlank(txtFreeFormValue.Text.Trim());
                        break;
                    case SPUtils.GeneralDataType.Numeric:
                        bFilter = !Utils.IsBlank(numericInput.Text);
                        break;
                    case SPUtils.GeneralDataType.Date:
                        if (isDateRange())
                            bFilter = filterUIDateRange.HasFilter;
                        else
                            bFilter = !nullableDateControl.IsNull;
                        break;
                    case SPUtils.GeneralDataType.Boolean:
                        bFilter = !Utils.IsBlank(cboValue.Text);
                        break;
                }

            return bFilter;
        }

        /// <summary>
        /// Builds at most one predicate from the visible editor and appends it to spQuery. A date
        /// range is the exception: the range control writes its own predicates straight into
        /// spQuery, and spPredicate stays null.
        /// </summary>
        protected override void addPredicates(Query spQuery)
        {
            Predicate spPredicate = null;

            if (_selectedColumn != null)
                switch (_selectedPropertyDataType)
                {
                    case SPUtils.GeneralDataType.Text:

                        var textVal = string.Empty;
                        if (_selectedColumn is PersonOrGroup)
                            textVal = userInput.Value;
                        else if (_selectedColumn is Choice)
                            textVal = cboValue.Text;
                        else
                            textVal = txtFreeFormValue.Text.Trim();

                        spPredicate = new Predicate(_selectedColumn, comparisonSelector.SelectedComparison, textVal);
                        break;
                    case SPUtils.GeneralDataType.Numeric:
                        var numVal = string.Empty;
                        // Integer columns truncate the decimal through Convert.ToInt32; other
                        // numeric columns go through double before translation.
                        if (_selectedColumn is Integer)
                            numVal = MMSPTranslator.ConvertIntMMToSP(Convert.ToInt32(numericInput.Value));
                        else
                            numVal = MMSPTranslator.ConvertDblMMtoSP(Convert.ToDouble(numericInput.Value));

                        spPredicate = new Predicate(_selectedColumn, comparisonSelector.SelectedComparison, numVal);
                        break;
                    case SPUtils.GeneralDataType.Date:
                        if (isDateRange())
                            filterUIDateRange.AddPredicates(spQuery);
                        else
                        {
                            // The time of day is dropped, so a selected value of 14:30 on a given
                            // day filters on that day at midnight.
                            var dateVal = new DateTime();
                            var selectedDateTime = nullableDateControl.SelectedValue;
                            selectedDateTime = selectedDateTime.Date;
                            dateVal = MMSPTranslator.ConvertDateTimeMMtoSP(selectedDateTime.Date);

                            spPredicate = new Predicate(_selectedColumn, comparisonSelector.SelectedComparison, dateVal);
                        }
                        break;
                    case SPUtils.GeneralDataType.Boolean:
                        var strBool = string.Empty;
                        // The localized Yes/No display strings are mapped back to the literal
                        // "Yes"/"No". Any other typed text yields no predicate, and the hidden
                        // comparison selector is ignored in favour of Equals.
                        if (cboValue.Text == TelmeTro.Filter_YesNo_No)
                            strBool = "No";
                        else if (cboValue.Text == TelmeTro.Filter_YesNo_Yes)
                            strBool = "Yes";

                        if (!Utils.IsBlank(strBool))
                            spPredicate = new Predicate(_selectedColumn, Predicate.Comparisons.Equals, strBool);
                        break;
                }

            if (spPredicate != null)
                SPUtils.AddPredicate(spQuery, spPredicate);
        }

        /// <summary>
        /// Restores the row from saved predicates and reads only predicates[0], so an empty list
        /// throws. updateUIForProperty runs first, which resets the editors and comparison to the
        /// type's defaults; the switch then overwrites them with the saved comparison and value.
        /// </summary>
        protected override bool loadPredicates(List<Predicate> predicates)
        {
            var bSuccessful = true;

            // There can only be one!
            var onlyPredicate = predicates[0];
            _selectedColumn = onlyPredicate.BaseColumn;
            _selectedPropertyDataType = SPUtils.GetDataType(onlyPredicate.BaseColumn);

            // The field box shows DisplayName, falling back to Name when that is null or empty, to
            // match how populateSchemaProperties lists columns.
            cboField.Text = string.IsNullOrEmpty(_selectedColumn.DisplayName)
                ? _selectedColumn.Name
                : _selectedColumn.DisplayName;

            updateUIForProperty();

            switch (_selectedPropertyDataType)
            {
                case SPUtils.GeneralDataType.Text:
                    comparisonSelector.SelectedComparison = onlyPredicate.Comparison;
                    if (onlyPredicate.BaseColumn is PersonOrGroup)
                        userInput.LoadPredicate(onlyPredicate);
                    else if (onlyPredicate.BaseColumn is Choice)
                        cboValue.Text = onlyPredicate.Value;
                    else
                        txtFreeFormValue.Text = onlyPredicate.Value;
                    break;
                case SPUtils.GeneralDataType.Numeric:
                    comparisonSelector.SelectedComparison = onlyPredicate.Comparison;
                    numericInput.Text = onlyPredicate.Value;
                    break;
                // The Boolean case restores no comparison, since addPredicates always uses Equals.
                // Any value other than yes/true, including null, loads as No.
                case SPUtils.GeneralDataType.Boolean:
                    // Stored text is "Yes"/"No"; "True"/"False" is also accepted in any case.
                    if (string.Equals(onlyPredicate.Value, "Yes", StringComparison.OrdinalIgnoreCase) ||
                        string.Equals(onlyPredicate.Value, "True", StringComparison.OrdinalIgnoreCase))
                        cboValue.Text = TelmeTro.Filter_YesNo_Yes;
                    else
                        cboValue.Text = TelmeTro.Filter_YesNo_No;
                    break;
                case SPUtils.GeneralDataType.Date:
                    if (isDateRange())
                    {
                        filterUIDateRange.LoadPredicate(predicates[0]);
                    }
                    else
                    {
                        // A stored value that is a date-range keyword cannot be shown in the
                        // single-date control, so it is left unloaded and the default comparison
                        // remains.
                        if (!SPUtils.IsDateRangeKeyWord(onlyPredicate.Value))
                        {
                            comparisonSelector.SelectedComparison = onlyPredicate.Comparison;
                            nullableDateControl.SelectedValue =
                                MMSPTranslator.ConvertDateTimeSPtoMM(onlyPredicate.Value, true);
                        }
                    }
                    break;
            }

            return bSuccessful;
        }

        /// <summary>
        /// Forgets the column and returns every editor to the placeholder layout of
        /// initValueFields. It leaves _selectedPropertyDataType as it was, which is harmless while
        /// _selectedColumn is null.
        /// </summary>
        protected override void clearFilterUI()
        {
            _selectedColumn = null;
            cboField.Text = string.Empty;
            comparisonSelector.Initialize(SPUtils.GeneralDataType.Unknown);

            cboValue.Text = string.Empty;
            cboValue.Visible = false;
            nullableDateControl.Visible = false;
            filterUIDateRange.Visible = false;
            numericInput.Visible = false;
            numericInput.Text = string.Empty;
            userInput.Visible = false;
            txtFreeFormValue.Text = string.Empty;
            txtFreeFormValue.Visible = true;
            txtFreeFormValue.Enabled = false;
            txtFreeFormValue.BringToFront();
        }

        #region General internal functions

        /// <summary>
        /// While busy, the spinner shows and cboField is disabled; clearing busy always re-enables
        /// cboField.
        /// </summary>
        private void setBusyState(bool state)
        {
            pictBusy.Visible = state;
            cboField.Enabled = !state;
        }

        /// <summary>
        /// Rebuilds the field list from the merged schema while keeping the user's current choice.
        /// Columns with a null DisplayName are logged and skipped, and duplicate display names
        /// appear once. If the earlier text is no longer listed, the whole row is cleared.
        /// </summary>
        private void populateSchemaProperties()
        {
            var origSelField = cboField.Text;

            cboField.Items.Clear();

            foreach (var col in _schemaRetriever.MergedSchema.Values)
            {
                if (col.DisplayName == null)
                    Logging.LogError("The column DisplayName is Null.");
                else if (!cboField.Items.Contains(col.DisplayName))
                    cboField.Items.Add(col.DisplayName);
            }

            cboField.Sorted = true;
            cboField.AutoDropDownWidth();

            if (cboField.Items.Contains(origSelField))
                cboField.Text = origSelField;
            else
                clearFilterUI();
        }

        /// <summary>
        /// Date columns get the extra "all" comparison. Boolean columns swap the selector for a
        /// fixed "equals" label. Every other type resets _comparison to the type default and
        /// reinitializes the selector while it is disabled.
        /// </summary>
        private void updateOperators()
        {
            comparisonSelector.IncludeAllComparison = _selectedPropertyDataType == SPUtils.GeneralDataType.Date;

            if (_selectedPropertyDataType == SPUtils.GeneralDataType.Boolean)
            {
                comparisonSelector.Visible = false;
                lblBoolOperator.Visible = true;
            }
            else
            {
                lblBoolOperator.Visible = false;
                comparisonSelector.Visible = true;
                comparisonSelector.Enabled = false;

                _comparison = SPUtils.GetDefaultComparison(_selectedPropertyDataType);
                comparisonSelector.Initialize(_selectedPropertyDataType, _comparison);

                comparisonSelector.Enabled = true;
            }
        }

        private void initializeValueField()
        {
        }

        private void cboField_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The column is resolved again only when the trimmed field text differs, ignoring
            // case, from the current column's Name, so reselecting the same name keeps the
            // editor's contents.
            if (_selectedColumn == null || _selectedColumn.Name.ToUpper() != cboField.Text.Trim().ToUpper())
            {
                _selectedColumn = SPUtils.GetColumn(_schemaRetriever.MergedSchema, cboField.Text.Trim());

                // Can happen when we are accidentally generating the event - otherwise shouldn't.
                if (_selectedColumn == null)
                {
                    clearFilterUI();
                    return;
                }

                updateUIForProperty();
            }
        }

        /// <summary>
        /// The type must be cached before updateOperators and updateValueControl run, because both
        /// read _selectedPropertyDataType. Operators must also come first, since the value editor
        /// for dates depends on the selected comparison.
        /// </summary>
        private void updateUIForProperty()
        {
            var genType = SPUtils.GetDataType(_selectedColumn);
            _selectedPropertyDataType = genType;

            updateOperators();

            updateValueControl();
        }

        /// <summary>
        /// A range editor is used only for Date columns whose selected comparison is a range. The
        /// result therefore changes whenever the comparison selector changes.
        /// </summary>
        private bool isDateRange()
        {
            return _selectedPropertyDataType == SPUtils.GeneralDataType.Date && comparisonSelector.IsRangeComparisonSelected;
        }

        /// <summary>
        /// Hides all six editors, then shows and raises exactly one, so the stacked editors in
        /// valueColumn never overlap visibly. Types not covered by the switch fall back to the
        /// free-text box.
        /// </summary>
        private void updateValueControl()
        {
            nullableDateControl.Visible = false;
            filterUIDateRange.Visible = false;
            txtFreeFormValue.Visible = false;
            cboValue.Visible = false;
            numericInput.Visible = false;
            userInput.Visible = false;

            switch (_selectedPropertyDataType)
            {
                case SPUtils.GeneralDataType.Date:
                    if (isDateRange())
                    {
                        filterUIDateRange.Visible = true;
                        filterUIDateRange.Enabled = true;
                        filterUIDateRange.BringToFront();
                    }
                    else
                    {
                        nullableDateControl.Visible = true;
                        nullableDateControl.Enabled = true;
                        nullableDateControl.BringToFront();
                    }
                    break;
                case SPUtils.GeneralDataType.Numeric:
                    numericInput.Visible = true;
                    numericInput.Enabled = true;
                    numericInput.BringToFront();
                    // DecimalPlaces starts at 0 and is widened later by numericInput_ValueChanged,
                    // up to _maxDecimalPlaces, as digits are typed.
                    numericInput.DecimalPlaces = 0;

                    if (_selectedColumn is Integer)
                    {
                        numericInput.Minimum = int.MinValue;
                        numericInput.Maximum = int.MaxValue;

                        _maxDecimalPlaces = 0;
                    }
                    else
                    {
                        numericInput.Minimum = decimal.MinValue;
                        numericInput.Maximum = decimal.MaxValue;

                        // Non-integer columns allow up to 99 decimal places.

                        _maxDecimalPlaces = 99;
                    }

                    numericInput.ResetText();
                    break;
                case SPUtils.GeneralDataType.Boolean:
                    // The list is rebuilt on each selection, so Choice options from an earlier
                    // column never leak into the Yes/No list.
                    cboValue.Items.Clear();
                    cboValue.Items.Add(TelmeTro.Filter_YesNo_No);
                    cboValue.Items.Add(TelmeTro.Filter_YesNo_Yes);

                    cboValue.Visible = true;
                    cboValue.Enabled = true;
                    cboValue.BringToFront();
                    break;
                case SPUtils.GeneralDataType.Text:
                    if (_selectedColumn is PersonOrGroup)
                    {
                        userInput.Value = string.Empty;
                        userInput.Visible = true;
                        userInput.BringToFront();
                    }
                    else if (_selectedColumn is Choice)
                    {
                        cboValue.Items.Clear();
                        foreach (string c in (_selectedColumn as Choice).Choices)
                            cboValue.Items.Add(c);

                        cboValue.Visible = true;
                        cboValue.Enabled = true;
                        cboValue.BringToFront();
                    }
                    else
                    {
                        txtFreeFormValue.Visible = true;
                        txtFreeFormValue.Enabled = true;
                        txtFreeFormValue.BringToFront();
                    }
                    break;
                default:
                    txtFreeFormValue.Visible = true;
                    txtFreeFormValue.Enabled = true;
                    txtFreeFormValue.BringToFront();
                    break;
            }
        }

        #endregion

        #region Specific property type value control functions

        /// <summary>
        /// Counts the digits after the culture's decimal separator, using only its first character,
        /// and caps the count. For example, "3.14159" with "." and a cap of 99 gives splitResult
        /// ["3","14159"] and returns 5; with a cap of 0 it returns 0. Text with no separator
        /// returns 0.
        /// </summary>
        private int getDecimalPlaces(string value, int maxDecimalPlaces)
        {
            var decimalPlaces = 0;
            var decimalSeparator = System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
            var splitResult = value.Split(decimalSeparator.ToCharArray()[0]);
            if (splitResult.Length >= 2)
                decimalPlaces = splitResult[1].Length;
            if (decimalPlaces > maxDecimalPlaces)
                decimalPlaces = maxDecimalPlaces;


            return decimalPlaces;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Text, not Value, is measured, so the shown precision follows what the user typed.
        /// </summary>
        private void numericInput_ValueChanged(object sender, EventArgs e)
        {
            numericInput.DecimalPlaces = getDecimalPlaces(numericInput.Text, _maxDecimalPlaces);
        }

        /// <summary>
        /// Editors are swapped only on an actual change of comparison, which for dates switches
        /// between the single-date control and the range control.
        /// </summary>
        private void comparisonSelector_SelectionChanged(object Sender, Predicate.Comparisons selectedComparison)
        {
            if (_comparison != comparisonSelector.SelectedComparison)
            {
                _comparison = comparisonSelector.SelectedComparison;
                updateValueControl();
            }
        }

        #endregion

        #region Designer generated code

        /// <summary>
        ///     Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        ///     Required method for Designer support - do not modify
        ///     the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(filterUIDynamic));
            pictBusy = new PictureBox();
            cboField = new ComboBox();
            cboValue = new ComboBox();
            comparisonSelector = new ComparisonSelector();
            txtFreeFormValue = new TextBox();
            nullableDateControl = new NullableDateControl();
            numericInput = new NumericUpDown();
            userInput = new filterUIUserText();
            filterUIDateRange = new filterUIDateRange();
            lblBoolOperator = new Label();
            fieldColumn = new Panel();
            operatorColumn = new Panel();
            valueColumn = new Panel();
            tableLayout = new TableLayoutPanel();
            ((ISupportInitialize) pictBusy).BeginInit();
            ((ISupportInitialize) numericInput).BeginInit();
            fieldColumn.SuspendLayout();
            operatorColumn.SuspendLayout();
            valueColumn.SuspendLayout();
            tableLayout.SuspendLayout();
            SuspendLayout();
            // 
            // pictBusy
            // 
            pictBusy.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            pictBusy.Image = (Image) resources.GetObject("pictBusy.Image");
            pictBusy.InitialImage = (Image) resources.GetObject("pictBusy.InitialImage");
            pictBusy.Location = new Point(177, 3);
            pictBusy.Name = "pictBusy";
            pictBusy.Size = new Size(16, 16);
            pictBusy.TabIndex = 1;
            pictBusy.TabStop = false;
            pictBusy.Visible = false;
            // 
            // cboField
            // 
            cboField.Dock = DockStyle.Fill;
            cboField.FormattingEnabled = true;
            cboField.Location = new Point(0, 0);
            cboField.Margin = new Padding(3, 3, 20, 3);
            cboField.Name = "cboField";
            cboField.Size = new Size(195, 21);
            cboField.TabIndex = 0;
            cboField.SelectedIndexChanged += cboField_SelectedIndexChanged;
            // 
            // cboValue
            // 
            cboValue.Dock = DockStyle.Fill;
            cboValue.FormattingEnabled = true;
            cboValue.Location = new Point(0, 0);
            cboValue.Name = "cboValue";
            cboValue.Size = new Size(197, 21);
            cboValue.TabIndex = 3;
            // 
            // comparisonSelector
            // 
            comparisonSelector.BackColor = Color.Transparent;
            comparisonSelector.Dock = DockStyle.Fill;
            comparisonSelector.IncludeAllComparison = false;
            comparisonSelector.IncludeRangeComparison = false;
            comparisonSelector.Location = new Point(0, 0);
            comparisonSelector.Name = "comparisonSelector";
            comparisonSelector.Size = new Size(196, 22);
            comparisonSelector.TabIndex = 4;
            comparisonSelector.UseAlternateDateComparisonFormat = false;
            comparisonSelector.SelectionChanged +=
                comparisonSelector_SelectionChanged;
            // 
            // txtFreeFormValue
            // 
            txtFreeFormValue.Dock = DockStyle.Fill;
            txtFreeFormValue.Location = new Point(0, 0);
            txtFreeFormValue.Name = "txtFreeFormValue";
            txtFreeFormValue.Size = new Size(197, 20);
            txtFreeFormValue.TabIndex = 5;
            // 
            // nullableDateControl
            // 
            nullableDateControl.BackColor = Color.Transparent;
            nullableDateControl.Dock = DockStyle.Fill;
            nullableDateControl.Location = new Point(0, 0);
            nullableDateControl.Name = "nullableDateControl";
            nullableDateControl.Size = new Size(197, 22);
            nullableDateControl.TabIndex = 6;
            // 
            // numericInput
            // 
            numericInput.Dock = DockStyle.Fill;
            numericInput.Location = new Point(0, 0);
            numericInput.Maximum = new decimal(new int[]
            {
                1,
                0,
                0,
                -2147483648
            });
            numericInput.Minimum = new decimal(new int[]
            {
                1,
                0,
                0,
                -2147483648
            });
            numericInput.Name = "numericInput";
            numericInput.Size = new Size(197, 20);
            numericInput.TabIndex = 7;
            numericInput.Value = new decimal(new int[]
            {
                1,
                0,
                0,
                -2147483648
            });
            numericInput.ValueChanged += numericInput_ValueChanged;
            // 
            // userInput
            // 
            userInput.BackColor = Color.Transparent;
            userInput.Comparison = Predicate.Comparisons.Like;
            userInput.Dock = DockStyle.Fill;
            userInput.InitialConjunction = Query.Conjunctions.And;
            userInput.Location = new Point(0, 0);
            userInput.Margin = new Padding(0, 0, 3, 0);
            userInput.Name = "userInput";
            userInput.SharePointField = SPUtils.SPColumnName.Unknown;
            userInput.Size = new Size(197, 22);
            userInput.TabIndex = 9;
            userInput.Value = "";
            // 
            // filterUIDateRange
            // 
            filterUIDateRange.BackColor = Color.Transparent;
            filterUIDateRange.Dock = DockStyle.Fill;
            filterUIDateRange.InitialConjunction = Query.Conjunctions.And;
            filterUIDateRange.Location = new Point(0, 0);
            filterUIDateRange.Margin = new Padding(3, 6, 6, 3);
            filterUIDateRange.Name = "filterUIDateRange";
            filterUIDateRange.SharePointField = SPUtils.SPColumnName.Unknown;
            filterUIDateRange.Size = new Size(197, 22);
            filterUIDateRange.TabIndex = 10;
            // 
            // lblBoolOperator
            // 
            lblBoolOperator.Dock = DockStyle.Fill;
            lblBoolOperator.Location = new Point(0, 0);
            lblBoolOperator.Name = "lblBoolOperator";
            lblBoolOperator.Size = new Size(196, 22);
            lblBoolOperator.TabIndex = 8;
            lblBoolOperator.Text = "Equals[]";
            // 
            // fieldColumn
            // 
            fieldColumn.Controls.Add(cboField);
            fieldColumn.Dock = DockStyle.Fill;
            fieldColumn.Location = new Point(3, 3);
            fieldColumn.Name = "fieldColumn";
            fieldColumn.Size = new Size(195, 22);
            fieldColumn.TabIndex = 11;
            // 
            // operatorColumn
            // 
            operatorColumn.Controls.Add(lblBoolOperator);
            operatorColumn.Controls.Add(pictBusy);
            operatorColumn.Controls.Add(comparisonSelector);
            operatorColumn.Dock = DockStyle.Fill;
            operatorColumn.Location = new Point(209, 3);
            operatorColumn.Name = "operatorColumn";
            operatorColumn.Size = new Size(196, 22);
            operatorColumn.TabIndex = 12;
            // 
            // valueColumn
            // 
            valueColumn.Controls.Add(txtFreeFormValue);
            valueColumn.Controls.Add(cboValue);
            valueColumn.Controls.Add(nullableDateControl);
            valueColumn.Controls.Add(filterUIDateRange);
            valueColumn.Controls.Add(numericInput);
            valueColumn.Controls.Add(userInput);
            valueColumn.Dock = DockStyle.Fill;
            valueColumn.Location = new Point(416, 3);
            valueColumn.Name = "valueColumn";
            valueColumn.Size = new Size(197, 22);
            valueColumn.TabIndex = 13;
            // 
            // tableLayout
            // 
            tableLayout.ColumnCount = 5;
            tableLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33332F));
            tableLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 5F));
            tableLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33334F));
            tableLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 5F));
            tableLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33334F));
            tableLayout.Controls.Add(fieldColumn, 0, 0);
            tableLayout.Controls.Add(valueColumn, 4, 0);
            tableLayout.Controls.Add(operatorColumn, 2, 0);
            tableLayout.Dock = DockStyle.Fill;
            tableLayout.Location = new Point(0, 0);
            tableLayout.Name = "tableLayout";
            tableLayout.RowCount = 1;
            tableLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayout.Size = new Size(616, 28);
            tableLayout.TabIndex = 14;
            // 
            // filterUIDynamic
            // 
            BackColor = Color.Transparent;
            Controls.Add(tableLayout);
            Margin = new Padding(5);
            Name = "filterUIDynamic";
            Size = new Size(616, 28);
            Load += filterUIDynamic_Load;
            ((ISupportInitialize) pictBusy).EndInit();
            ((ISupportInitialize) numericInput).EndInit();
            fieldColumn.ResumeLayout(false);
            operatorColumn.ResumeLayout(false);
            valueColumn.ResumeLayout(false);
            valueColumn.PerformLayout();
            tableLayout.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        private void filterUIDynamic_Load(object sender, EventArgs e)
        {
        }
    }
}
