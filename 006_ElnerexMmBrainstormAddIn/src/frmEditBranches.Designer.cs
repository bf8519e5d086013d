using System;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic.CompilerServices;

namespace Elnerex.MmBrainstormAddIn
{
    [DesignerGenerated()]
    public partial class frmEditBranches : System.Windows.Forms.Form
    {
        // Form overrides dispose to clean up the component list.
        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null)
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        // Required by the Windows Form Designer
        private System.ComponentModel.IContainer components;

        // NOTE: The following procedure is required by the Windows Form Designer
        // It can be modified using the Windows Form Designer.  
        // Do not modify it using the code editor.
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.Windows.Forms.ListViewItem ListViewItem1 = new System.Windows.Forms.ListViewItem("sdfsdf");
            System.Windows.Forms.ListViewItem ListViewItem2 = new System.Windows.Forms.ListViewItem("sdfsdfsdf");
            TableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            OK_Button = new System.Windows.Forms.Button();
            Cancel_Button = new System.Windows.Forms.Button();
            lblBranchSet = new System.Windows.Forms.Label();
            txtBranches = new System.Windows.Forms.TextBox();
            lblBranches = new System.Windows.Forms.Label();
            btnReset = new System.Windows.Forms.Button();
            ttipEditBranches = new System.Windows.Forms.ToolTip(components);
            btnCreateSet = new System.Windows.Forms.Button();
            btnDeleteSet = new System.Windows.Forms.Button();
            lstBranchSet = new System.Windows.Forms.ListView();
            ColumnHeader1 = new System.Windows.Forms.ColumnHeader();
            TableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // TableLayoutPanel1
            // 
            TableLayoutPanel1.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            TableLayoutPanel1.ColumnCount = 2;
            TableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 47.70115f));
            TableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 52.29885f));
            TableLayoutPanel1.Controls.Add(OK_Button, 0, 0);
            TableLayoutPanel1.Controls.Add(Cancel_Button, 1, 0);
            TableLayoutPanel1.Location = new System.Drawing.Point(320, 166);
            TableLayoutPanel1.Name = "TableLayoutPanel1";
            TableLayoutPanel1.RowCount = 1;
            TableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50.0f));
            TableLayoutPanel1.Size = new System.Drawing.Size(174, 29);
            TableLayoutPanel1.TabIndex = 0;
            // 
            // OK_Button
            // 
            OK_Button.Anchor = System.Windows.Forms.AnchorStyles.None;
            OK_Button.Location = new System.Drawing.Point(4, 3);
            OK_Button.Name = "OK_Button";
            OK_Button.Size = new System.Drawing.Size(74, 23);
            OK_Button.TabIndex = 2;
            OK_Button.Text = "Save";
            // 
            // Cancel_Button
            // 
            Cancel_Button.Anchor = System.Windows.Forms.AnchorStyles.None;
            Cancel_Button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Cancel_Button.Location = new System.Drawing.Point(89, 3);
            Cancel_Button.Name = "Cancel_Button";
            Cancel_Button.Size = new System.Drawing.Size(78, 23);
            Cancel_Button.TabIndex = 3;
            Cancel_Button.Text = "Cancel";
            // 
            // lblBranchSet
            // 
            lblBranchSet.AutoSize = true;
            lblBranchSet.Font = new System.Drawing.Font("Tahoma", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            lblBranchSet.Location = new System.Drawing.Point(12, 9);
            lblBranchSet.Name = "lblBranchSet";
            lblBranchSet.Size = new System.Drawing.Size(59, 13);
            lblBranchSet.TabIndex = 5;
            lblBranchSet.Text = "Branch Set";
            // 
            // txtBranches
            // 
            txtBranches.AcceptsReturn = true;
            txtBranches.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            txtBranches.Location = new System.Drawing.Point(224, 32);
            txtBranches.Multiline = true;
            txtBranches.Name = "txtBranches";
            txtBranches.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            txtBranches.Size = new System.Drawing.Size(266, 124);
            txtBranches.TabIndex = 1;
            // 
            // lblBranches
            // 
            lblBranches.AutoSize = true;
            lblBranches.Font = new System.Drawing.Font("Tahoma", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            lblBranches.Location = new System.Drawing.Point(224, 9);
            lblBranches.Name = "lblBranches";
            lblBranches.Size = new System.Drawing.Size(51, 13);
            lblBranches.TabIndex = 8;
            lblBranches.Text = "Branches";
            // 
            // btnReset
            // 
            btnReset.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            btnReset.Location = new System.Drawing.Point(92, 169);
            btnReset.Name = "btnReset";
            btnReset.Size = new System.Drawing.Size(208, 24);
            btnReset.TabIndex = 9;
            btnReset.TabStop = false;
            btnReset.Text = "Reset to Default";
            btnReset.UseVisualStyleBackColor = true;
            // 
            // btnCreateSet
            // 
            btnCreateSet.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            btnCreateSet.Location = new System.Drawing.Point(16, 171);
            btnCreateSet.Name = "btnCreateSet";
            btnCreateSet.Size = new System.Drawing.Size(22, 20);
            btnCreateSet.TabIndex = 10;
            btnCreateSet.TabStop = false;
            btnCreateSet.Text = "+";
            btnCreateSet.UseVisualStyleBackColor = true;
            // 
            // btnDeleteSet
            // 
            btnDeleteSet.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            btnDeleteSet.Location = new System.Drawing.Point(44, 171);
            btnDeleteSet.Name = "btnDeleteSet";
            btnDeleteSet.Size = new System.Drawing.Size(22, 20);
            btnDeleteSet.TabIndex = 11;
            btnDeleteSet.TabStop = false;
            btnDeleteSet.Text = "-";
            btnDeleteSet.UseVisualStyleBackColor = true;
            // 
            // lstBranchSet
            // 
            lstBranchSet.Alignment = System.Windows.Forms.ListViewAlignment.Left;
            lstBranchSet.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            lstBranchSet.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { ColumnHeader1 });
            lstBranchSet.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            lstBranchSet.HideSelection = false;
            lstBranchSet.Items.AddRange(new System.Windows.Forms.ListViewItem[] { ListViewItem1, ListViewItem2 });
            lstBranchSet.LabelEdit = true;
            lstBranchSet.LabelWrap = false;
            lstBranchSet.Location = new System.Drawing.Point(8, 32);
            lstBranchSet.MultiSelect = false;
            lstBranchSet.Name = "lstBranchSet";
            lstBranchSet.Size = new System.Drawing.Size(208, 124);
            lstBranchSet.TabIndex = 12;
            lstBranchSet.UseCompatibleStateImageBehavior = false;
            lstBranchSet.View = System.Windows.Forms.View.Details;
            // 
            // ColumnHeader1
            // 
            ColumnHeader1.Width = 186;
            // 
            // frmEditBranches
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6.0f, 13.0f);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = Cancel_Button;
            ClientSize = new System.Drawing.Size(514, 207);
            Controls.Add(lstBranchSet);
            Controls.Add(btnDeleteSet);
            Controls.Add(btnCreateSet);
            Controls.Add(btnReset);
            Controls.Add(lblBranches);
            Controls.Add(txtBranches);
            Controls.Add(lblBranchSet);
            Controls.Add(TableLayoutPanel1);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new System.Drawing.Size(522, 202);
            Name = "frmEditBranches";
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "Brainstorm - Edit Branches";
            TableLayoutPanel1.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        internal virtual System.Windows.Forms.TableLayoutPanel TableLayoutPanel1
        {
            get
            {
                return _TableLayoutPanel1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _TableLayoutPanel1 = value;
            }
        }
        private System.Windows.Forms.TableLayoutPanel _TableLayoutPanel1;

        internal virtual System.Windows.Forms.Button OK_Button
        {
            get
            {
                return _OK_Button;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler OK_ButtonClick = OK_Button_Click;
                System.Windows.Forms.Button withEventsField__OK_Button = _OK_Button;
                if (withEventsField__OK_Button != null)
                {
                    withEventsField__OK_Button.Click -= OK_ButtonClick;
                }

                _OK_Button = value;
                withEventsField__OK_Button = _OK_Button;
                if (withEventsField__OK_Button != null)
                {
                    withEventsField__OK_Button.Click += OK_ButtonClick;
                }
            }
        }
        private System.Windows.Forms.Button _OK_Button;

        internal virtual System.Windows.Forms.Button Cancel_Button
        {
            get
            {
                return _Cancel_Button;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler Cancel_ButtonClick = Cancel_Button_Click;
                System.Windows.Forms.Button withEventsField__Cancel_Button = _Cancel_Button;
                if (withEventsField__Cancel_Button != null)
                {
                    withEventsField__Cancel_Button.Click -= Cancel_ButtonClick;
                }

                _Cancel_Button = value;
                withEventsField__Cancel_Button = _Cancel_Button;
                if (withEventsField__Cancel_Button != null)
                {
                    withEventsField__Cancel_Button.Click += Cancel_ButtonClick;
                }
            }
        }
        private System.Windows.Forms.Button _Cancel_Button;

        internal virtual System.Windows.Forms.Label lblBranchSet
        {
            get
            {
                return _lblBranchSet;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _lblBranchSet = value;
            }
        }
        private System.Windows.Forms.Label _lblBranchSet;

        internal virtual System.Windows.Forms.TextBox txtBranches
        {
            get
            {
                return _txtBranches;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler txtBranches_Changed = txtBranches_Leave;
                EventHandler txtBranches__txtBranches_TextChangedEventHandler = txtBranches_TextChanged;
                TextBox withEventsField__txtBranches = _txtBranches;
                if (withEventsField__txtBranches != null)
                {
                    withEventsField__txtBranches.Leave -= txtBranches_Changed;
                    withEventsField__txtBranches.TextChanged -= txtBranches__txtBranches_TextChangedEventHandler;
                }

                _txtBranches = value;
                withEventsField__txtBranches = _txtBranches;
                if (withEventsField__txtBranches != null)
                {
                    withEventsField__txtBranches.Leave += txtBranches_Changed;
                    withEventsField__txtBranches.TextChanged += txtBranches__txtBranches_TextChangedEventHandler;
                }
            }
        }
        private System.Windows.Forms.TextBox _txtBranches;

        internal virtual System.Windows.Forms.Label lblBranches
        {
            get
            {
                return _lblBranches;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _lblBranches = value;
            }
        }
        private System.Windows.Forms.Label _lblBranches;

        internal virtual System.Windows.Forms.Button btnReset
        {
            get
            {
                return _btnReset;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler btnResetClick = btnReset_Click;
                System.Windows.Forms.Button withEventsField__btnReset = _btnReset;
                if (withEventsField__btnReset != null)
                {
                    withEventsField__btnReset.Click -= btnResetClick;
                }

                _btnReset = value;
                withEventsField__btnReset = _btnReset;
                if (withEventsField__btnReset != null)
                {
                    withEventsField__btnReset.Click += btnResetClick;
                }
            }
        }
        private System.Windows.Forms.Button _btnReset;

        internal virtual System.Windows.Forms.ToolTip ttipEditBranches
        {
            get
            {
                return _ttipEditBranches;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _ttipEditBranches = value;
            }
        }
        private System.Windows.Forms.ToolTip _ttipEditBranches;

        internal virtual System.Windows.Forms.Button btnCreateSet
        {
            get
            {
                return _btnCreateSet;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler btnCreateSetClick = btnCreateSet_Click;
                System.Windows.Forms.Button withEventsField__btnCreateSet = _btnCreateSet;
                if (withEventsField__btnCreateSet != null)
                {
                    withEventsField__btnCreateSet.Click -= btnCreateSetClick;
                }

                _btnCreateSet = value;
                withEventsField__btnCreateSet = _btnCreateSet;
                if (withEventsField__btnCreateSet != null)
                {
                    withEventsField__btnCreateSet.Click += btnCreateSetClick;
                }
            }
        }
        private System.Windows.Forms.Button _btnCreateSet;

        internal virtual System.Windows.Forms.Button btnDeleteSet
        {
            get
            {
                return _btnDeleteSet;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler btnDeleteSetClick = btnDeleteSet_Click;
                System.Windows.Forms.Button withEventsField__btnDeleteSet = _btnDeleteSet;
                if (withEventsField__btnDeleteSet != null)
                {
                    withEventsField__btnDeleteSet.Click -= btnDeleteSetClick;
                }

                _btnDeleteSet = value;
                withEventsField__btnDeleteSet = _btnDeleteSet;
                if (withEventsField__btnDeleteSet != null)
                {
                    withEventsField__btnDeleteSet.Click += btnDeleteSetClick;
                }
            }
        }
        private System.Windows.Forms.Button _btnDeleteSet;

        internal virtual System.Windows.Forms.ListView lstBranchSet
        {
            get
            {
                return _lstBranchSet;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                LabelEditEventHandler lstBranchSet_AfterLabelEditEventHandler = lstBranchSet_AfterLabelEdit;
                EventHandler lstBranchSetSelectedIndexChanged = lstBranchSet_SelectedIndexChanged;
                ListView withEventsField__lstBranchSet = _lstBranchSet;
                if (withEventsField__lstBranchSet != null)
                {
                    withEventsField__lstBranchSet.AfterLabelEdit -= lstBranchSet_AfterLabelEditEventHandler;
                    withEventsField__lstBranchSet.SelectedIndexChanged -= lstBranchSetSelectedIndexChanged;
                }

                _lstBranchSet = value;
                withEventsField__lstBranchSet = _lstBranchSet;
                if (withEventsField__lstBranchSet != null)
                {
                    withEventsField__lstBranchSet.AfterLabelEdit += lstBranchSet_AfterLabelEditEventHandler;
                    withEventsField__lstBranchSet.SelectedIndexChanged += lstBranchSetSelectedIndexChanged;
                }
            }
        }
        private System.Windows.Forms.ListView _lstBranchSet;

        internal virtual System.Windows.Forms.ColumnHeader ColumnHeader1
        {
            get
            {
                return _ColumnHeader1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _ColumnHeader1 = value;
            }
        }
        private System.Windows.Forms.ColumnHeader _ColumnHeader1;
    }
}
