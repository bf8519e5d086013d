// Written for the build: a class the part's files call that the first commit lacks, from its callers.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DraraVan.Connectors;
using TelmeTro.Commands;

namespace TelmeTro.Filter_Components
{
    /// <summary>A date filter: a comparison and a date that may be left empty.</summary>
    public class filterUIDate : filterUIBase
    {
        private readonly UI_Components.ComparisonSelector _comparison = new UI_Components.ComparisonSelector();
        private readonly UI_Components.NullableDateControl _date = new UI_Components.NullableDateControl();

        public filterUIDate()
        {
            _comparison.Dock = DockStyle.Left;
            _comparison.Width = 110;
            _date.Dock = DockStyle.Fill;
            Controls.Add(_date);
            Controls.Add(_comparison);
        }

        public bool IsNull
        {
            get { return _date.IsNull; }
            set { _date.IsNull = value; }
        }

        protected override bool initializeField(SPUtils.SPColumnName sharePointField)
        {
            base.initializeField(sharePointField);
            _comparison.IncludeAllComparison = false;
            _comparison.Initialize(SPUtils.GeneralDataType.Date);
            return true;
        }

        protected override bool hasFilter()
        {
            return !_date.IsNull;
        }

        protected override void addPredicates(Query spQuery)
        {
            BaseColumnOrLog(column => SPUtils.AddPredicate(spQuery, new Predicate(column, _comparison.SelectedComparison, _date.SelectedValue.Date)));
        }

        protected override bool loadPredicates(List<Predicate> predicates)
        {
            DateTime value;
            if (DateTime.TryParse(Utils.StripWrappingQuotes(predicates[0].Value), out value))
            {
                _date.SelectedValue = value;
            }
            _comparison.SelectedComparison = predicates[0].Comparison;
            return true;
        }

        protected override void clearFilterUI()
        {
            _date.IsNull = true;
        }

        private void BaseColumnOrLog(Action<DraraVan.Columns.BaseColumn> add)
        {
            var column = SPUtils.GetBaseColumn(_sharePointField);
            if (column != null) add(column);
            else Logging.LogError("Unable to add predicate for field " + _sharePointField + ".  The base column could not be created.");
        }
    }
    public class filterUIUser : filterUIBase
    {
    }
    public class filterUIDateAndRange : filterUIBase
    {
    }

    /// <summary>
    /// A value chosen from the column's choices (given, or read from SharePoint by the page's
    /// choices retriever); NoValueSelection is the entry that means "no filter".
    /// </summary>
    public class filterUITextSelection : filterUIBase
    {
        private readonly ComboBox _cboValue = new ComboBox();
        private List<string> _choices = new List<string>();
        private SPChoicesRetriever _choicesRetriever;

        public filterUITextSelection()
        {
            _cboValue.Dock = DockStyle.Fill;
            Controls.Add(_cboValue);
        }

        public List<string> Choices
        {
            get { return _choices; }
            set { _choices = value ?? new List<string>(); }
        }

        public SPChoicesRetriever ChoicesRetriever
        {
            get { return _choicesRetriever; }
            set
            {
                if (_choicesRetriever != null) _choicesRetriever.ExecutionFinished -= choicesRetriever_ExecutionFinished;
                _choicesRetriever = value;
                if (_choicesRetriever != null) _choicesRetriever.ExecutionFinished += choicesRetriever_ExecutionFinished;
            }
        }

        public Predicate.Comparisons Comparison { get; set; } = Predicate.Comparisons.Equals;
        public bool GetChoicesFromSharePoint { get; set; }
        public bool HasMultipleValues { get; set; }
        public string MultipleValueDelimiter { get; set; } = ",";
        public string NoValueSelection { get; set; } = "";
        public bool RestrictToList { get; set; }

        protected override bool initializeField(SPUtils.SPColumnName sharePointField)
        {
            base.initializeField(sharePointField);
            fillChoices();
            return true;
        }

        private void choicesRetriever_ExecutionFinished(object sender)
        {
            if (!GetChoicesFromSharePoint) return;
            List<string> choices = _choicesRetriever?.GetChoices(SPUtils.GetBaseColumn(_sharePointField).Name);
            if (choices == null) return;
            _choices = new List<string>(choices);
            if (InvokeRequired) BeginInvoke(new MethodInvoker(fillChoices));
            else fillChoices();
        }

        private void fillChoices()
        {
            string current = _cboValue.Text;
            _cboValue.DropDownStyle = RestrictToList ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown;
            _cboValue.Items.Clear();
            if (!Utils.IsBlank(NoValueSelection)) _cboValue.Items.Add(NoValueSelection);
            foreach (string choice in _choices) _cboValue.Items.Add(choice);
            if (!Utils.IsBlank(current) && _cboValue.Items.Contains(current)) _cboValue.Text = current;
            else if (_cboValue.Items.Count > 0) _cboValue.SelectedIndex = 0;
        }

        protected override bool hasFilter()
        {
            return !Utils.IsBlank(_cboValue.Text) && _cboValue.Text != NoValueSelection;
        }

        protected override void addPredicates(Query spQuery)
        {
            var column = SPUtils.GetBaseColumn(_sharePointField);
            var values = HasMultipleValues
                ? _cboValue.Text.Split(MultipleValueDelimiter.ToCharArray(), StringSplitOptions.RemoveEmptyEntries)
                : new[] { _cboValue.Text };
            for (int i = 0; i < values.Length; i++)
            {
                var pred = new Predicate(column, Comparison, values[i].Trim());
                if (i == 0) SPUtils.AddPredicate(spQuery, pred);
                else spQuery.AddPredicate(Query.Conjunctions.Or, pred);
            }
        }

        protected override bool loadPredicates(List<Predicate> predicates)
        {
            var values = new List<string>();
            foreach (Predicate pred in predicates) values.Add(Utils.StripWrappingQuotes(pred.Value));
            string text = string.Join(MultipleValueDelimiter, values);
            if (_cboValue.DropDownStyle == ComboBoxStyle.DropDownList && !_cboValue.Items.Contains(text)) _cboValue.Items.Add(text);
            _cboValue.Text = text;
            return true;
        }

        protected override void clearFilterUI()
        {
            if (_cboValue.Items.Count > 0) _cboValue.SelectedIndex = 0;
            else _cboValue.Text = "";
        }

        protected override void dispose()
        {
            ChoicesRetriever = null;
        }
    }

    /// <summary>Free-form keywords searched for everywhere (or, with ExcludeKeywords, left out).</summary>
    public class filterUIKeywordFreeForm : filterUIBase
    {
        private readonly UI_Components.KeywordText _keywordText = new UI_Components.KeywordText();

        public event filterUIBase.TextChangedHandler TextValChanged;

        public filterUIKeywordFreeForm()
        {
            _keywordText.Dock = DockStyle.Fill;
            _keywordText.TextChanged += (sender, e) => TextValChanged?.Invoke(sender, e, _keywordText.Text);
            Controls.Add(_keywordText);
        }

        public Utils.KeyWordDelimiter Delimiter
        {
            get { return _keywordText.Delimiter; }
            set { _keywordText.Delimiter = value; }
        }

        public bool ExcludeKeywords { get; set; }

        public string TextValue
        {
            get { return _keywordText.Text; }
            set { _keywordText.Text = value; }
        }

        protected override bool hasFilter()
        {
            return _keywordText.KeywordValues.Count > 0;
        }

        protected override void addPredicates(Query spQuery)
        {
            foreach (string word in _keywordText.KeywordValues)
            {
                if (!Utils.IsBlank(word))
                {
                    spQuery.AddKeywords((ExcludeKeywords ? " -" : " ") + word);
                }
            }
        }

        protected override bool loadKeywords(Query spQuery)
        {
            var words = new List<string>();
            foreach (string word in spQuery.Keywords.Split(' '))
            {
                if (word.Length > 0 && word.StartsWith("-") == ExcludeKeywords)
                {
                    words.Add(ExcludeKeywords ? word.Substring(1) : word);
                }
            }
            return _keywordText.SetKeywordValues(words);
        }

        protected override void clearFilterUI()
        {
            _keywordText.ClearValues();
        }
    }

    /// <summary>The value typed for a person or group column of the dynamic filter.</summary>
    public class filterUIUserText : filterUIBase
    {
        private readonly TextBox _txtValue = new TextBox();

        public filterUIUserText()
        {
            _txtValue.Dock = DockStyle.Fill;
            Controls.Add(_txtValue);
        }

        public Predicate.Comparisons Comparison { get; set; } = Predicate.Comparisons.Like;

        public string Value
        {
            get { return _txtValue.Text.Trim(); }
            set { _txtValue.Text = value; }
        }

        protected override bool hasFilter()
        {
            return !Utils.IsBlank(Value);
        }

        protected override bool loadPredicates(List<Predicate> predicates)
        {
            Value = Utils.StripWrappingQuotes(predicates[0].Value);
            Comparison = predicates[0].Comparison;
            return true;
        }

        protected override void clearFilterUI()
        {
            Value = "";
        }
    }
    public class filterUIPercentComplete : filterUIBase
    {
    }
    public class filterUIDateRange : filterUIBase
    {
    }
}
