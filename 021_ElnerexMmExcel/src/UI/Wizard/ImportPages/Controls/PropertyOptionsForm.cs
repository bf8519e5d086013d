/*
 * Modal dialog for editing a property column's format and its auto-rename-duplicates flag. Callers
 * set DataColumn and, optionally, level and column titles before showing it. On load, the caption
 * is built from the titles and the controls are filled from DataColumn. When the form closes with
 * an OK result, the chosen format and check box state are written back into that same DataColumn
 * object, which the caller then reads. The format list is built once at construction from a fixed
 * array.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;
using Elnerex.AddInLibrary.Data;
using Elnerex.MmExcel.Core;
using static Elnerex.MmExcel.Core.ImportLayout;
using Elnerex.MmExcel.Properties;

namespace Elnerex.MmExcel.UI.Wizard.ImportPages.Controls
{
    [SuppressMessage("ReSharper", "LocalizableElement")]
    public class PropertyOptionsForm : Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button m_okButton;
        private System.Windows.Forms.Label m_typeLabel;
        private System.Windows.Forms.ComboBox m_typeComboBox;
        private Elnerex.UI.Controls.CheckBox m_autoRenameDuplicatesCheckBox;

        public PropertyOptionsForm()
        {
            InitializeComponent();
            InitResources();
        }

        internal PropertyColumn DataColumn { get; set; }

        internal string LevelTitle { get; set; } = string.Empty;

        internal string ColumnTitle { get; set; } = string.Empty;

        private void OnLoad(object sender, EventArgs e)
        {
            // The caption from the designer resources stays when GetTitle yields null or empty.
            string title = LevelOptionsForm.GetTitle(LevelTitle, ColumnTitle);
            if (!string.IsNullOrEmpty(title))
            {
                Text = title;
            }

            UpdateData(save: false);
        }

        private void OnClosed(object sender, FormClosedEventArgs e)
        {
            // Saves only for a close with no reason or a user close, and only with an OK result,
            // so a dismissed dialog leaves DataColumn unchanged.
            if ((e.CloseReason == CloseReason.None) || (e.CloseReason == CloseReason.UserClosing))
            {
                if (DialogResult == DialogResult.OK)
                {
                    UpdateData(save: true);
                }
            }
        }

        /// <summary>
        /// Combo item wrapping one format, so the list shows the format's display title through
        /// ToString.
        /// </summary>
        private class PropertyInfo
        {
            internal PropertyFormat Format { get; set; }

            public override string ToString() => Core.ImportViews.PropertyView.GetPropertyFormatTitle(Format);
        }

        /// <summary>
        /// Formats offered in the type list, in display order; any other format, such as Undefined,
        /// can't be picked.
        /// </summary>
        private static readonly PropertyFormat[] c_accessibleFormats =
        {
            PropertyFormat.Text,
            PropertyFormat.Number,
            PropertyFormat.Date,
            PropertyFormat.MultipleChoice,
            PropertyFormat.SingleChoice,
            PropertyFormat.Image,
            PropertyFormat.Flag
        };

        private void InitResources()
        {
            PopuletPropertyTypes();
        }

        private void PopuletPropertyTypes()
        {
            m_typeComboBox.Items.Clear();

            ComboBox.ObjectCollection items = m_typeComboBox.Items;
            object[] propertyInfos =
                c_accessibleFormats.Select(format => new PropertyInfo {Format = format}).ToArray();
            items.AddRange(propertyInfos);
        }

        private void UpdateData(bool save)
        {
            if (save)
            {
                PropertyInfo propertyInfo = m_typeComboBox.SelectedItem as PropertyInfo;
                // With no selection, Undefined is saved.
                DataColumn.Format = propertyInfo?.Format ?? PropertyFormat.Undefined;
                DataColumn.AutoRenameNameDuplicates = m_autoRenameDuplicatesCheckBox.Checked;
            }
            else
            {
                // A current format not in the list leaves the combo with no selection; saving
                // without choosing then writes Undefined.
                PropertyInfo propertyInfo =
                    m_typeComboBox.Items.Cast<PropertyInfo>().FirstOrDefault(p => (p.Format == DataColumn.Format));
                m_typeComboBox.SelectedItem = propertyInfo;
                m_autoRenameDuplicatesCheckBox.Checked = DataColumn.AutoRenameNameDuplicates;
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
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(typeof(PropertyOptionsForm));
            m_okButton = new System.Windows.Forms.Button();
            m_typeLabel = new System.Windows.Forms.Label();
            m_typeComboBox = new System.Windows.Forms.ComboBox();
            m_autoRenameDuplicatesCheckBox = new Elnerex.UI.Controls.CheckBox();
            SuspendLayout();
            //
            // m_okButton
            //
            resources.ApplyResources(m_okButton, "m_okButton");
            m_okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            m_okButton.Name = "m_okButton";
            m_okButton.UseVisualStyleBackColor = true;
            //
            // m_typeLabel
            //
            resources.ApplyResources(m_typeLabel, "m_typeLabel");
            m_typeLabel.Name = "m_typeLabel";
            //
            // m_typeComboBox
            //
            resources.ApplyResources(m_typeComboBox, "m_typeComboBox");
            m_typeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            m_typeComboBox.FormattingEnabled = true;
            m_typeComboBox.Name = "m_typeComboBox";
            //
            // m_autoRenameDuplicatesCheckBox
            //
            resources.ApplyResources(m_autoRenameDuplicatesCheckBox, "m_autoRenameDuplicatesCheckBox");
            m_autoRenameDuplicatesCheckBox.AutoSizeMode = Elnerex.UI.Controls.CheckBox.ButtonAutoSizeMode.GrowAndShrink;
            m_autoRenameDuplicatesCheckBox.Name = "m_autoRenameDuplicatesCheckBox";
            m_autoRenameDuplicatesCheckBox.UseVisualStyleBackColor = true;
            //
            // PropertyOptionsForm
            //
            AcceptButton = m_okButton;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(m_autoRenameDuplicatesCheckBox);
            Controls.Add(m_typeComboBox);
            Controls.Add(m_typeLabel);
            Controls.Add(m_okButton);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "PropertyOptionsForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            FormClosed += new System.Windows.Forms.FormClosedEventHandler(OnClosed);
            Load += new System.EventHandler(OnLoad);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
