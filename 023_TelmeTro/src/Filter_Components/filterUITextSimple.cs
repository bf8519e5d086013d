/*
 * Provides a single-text-box filter that becomes one predicate on the base class's configured
 * field, using a settable comparison that defaults to Like. Loading a saved predicate strips
 * wrapping quotes from its value and takes over its comparison, so the row can be restored from a
 * query it built. Each text change is forwarded to TextValChanged subscribers along with the new
 * text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using TelmeTro.Commands;
using DraraVan.Connectors;

namespace TelmeTro.Filter_Components
{
    public class filterUITextSimple : filterUIBase
    {
        private IContainer components;
        private TextBox txtBoxFilterVal;

        /// <summary>
        /// Used for every predicate built here. loadPredicates replaces it with the saved
        /// predicate's comparison.
        /// </summary>
        private Predicate.Comparisons _comparison = Predicate.Comparisons.Like;

        public filterUITextSimple()
        {
            InitializeComponent();

            txtBoxFilterVal.MaxLength = Utils.MaxFilterTextFieldLength;
        }

        public override void InitializeUI()
        {
            base.InitializeUI();
        }

        public bool MultiLine
        {
            get { return txtBoxFilterVal.Multiline; }
            set { txtBoxFilterVal.Multiline = value; }
        }

        public Predicate.Comparisons Comparison
        {
            get { return _comparison; }
            set { _comparison = value; }
        }

        public event TextChangedHandler TextValChanged;

        protected override bool hasFilter()
        {
            return !Utils.IsBlank(txtBoxFilterVal.Text);
        }

        protected override void addPredicates(Query spQuery)
        {
            var textVal = txtBoxFilterVal.Text;
            // The column is created from the inherited _sharePointField, not from user choice.
            // When it cannot be created, the filter is logged and silently skipped.
            var col = SPUtils.GetBaseColumn(_sharePointField);
            if (col != null)
            {

                var pred = new Predicate(col, _comparison, textVal);
                if (pred != null)
                    SPUtils.AddPredicate(spQuery, pred);
            }
            else
                Logging.LogError(@"Unable to add predicate for field " + _sharePointField.ToString() +
                        ".  The base column could not be created.");
        }

        /// <summary>
        /// Reads only predicates[0], so an empty list throws.
        /// </summary>
        protected override bool loadPredicates(List<Predicate> predicates)
        {
            var bSuccessful = true;
            var val = "";

            // There can only be one!
            var onlyPredicate = predicates[0];

            val = Utils.StripWrappingQuotes(onlyPredicate.Value);
            txtBoxFilterVal.Text = val;

            _comparison = onlyPredicate.Comparison;

            return bSuccessful;
        }

        #region Event Handlers

        /// <summary>
        /// Subscriber exceptions are caught and shown to the user instead of escaping the
        /// TextChanged event.
        /// </summary>
        private void txtBoxFilterVal_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (TextValChanged != null)
                    TextValChanged(sender, e, txtBoxFilterVal.Text);
            }
            catch (Exception ex)
            {
                UIMessaging.ShowEx(ex, "Error handling text changed.");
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
            txtBoxFilterVal = new TextBox();
            SuspendLayout();
            // 
            // txtBoxFilterVal
            // 
            txtBoxFilterVal.Anchor =
                AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            txtBoxFilterVal.Location = new System.Drawing.Point(1, 2);
            txtBoxFilterVal.Name = "txtBoxFilterVal";
            txtBoxFilterVal.Size = new System.Drawing.Size(255, 20);
            txtBoxFilterVal.TabIndex = 1;
            txtBoxFilterVal.TextChanged += txtBoxFilterVal_TextChanged;
            // 
            // filterUITextSimple
            // 
            BackColor = System.Drawing.Color.FromArgb(192, 192, 255);
            Controls.Add(txtBoxFilterVal);
            Name = "filterUITextSimple";
            Size = new System.Drawing.Size(257, 24);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
