using System;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;

namespace Elnerex.MmBrainstormAddIn
{
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public partial class frmChallenges : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TableLayoutPanel _TableLayoutPanel1;
        private System.Windows.Forms.Button _OK_Button;
        private System.Windows.Forms.Button _Cancel_Button;
        private System.Windows.Forms.TabControl _tabChallenges;
        private System.Windows.Forms.TabPage _tabCustomChallenge;
        private System.Windows.Forms.TabPage _tabPredefinedChallenges;
        private System.Windows.Forms.TextBox _txtNotes;
        private System.Windows.Forms.Label _lblNotes;
        private System.Windows.Forms.TextBox _txtChallenge;
        private System.Windows.Forms.Label _lblChallenge;
        private System.Windows.Forms.ListBox _lstChallenges;
        private System.Windows.Forms.Label _Label1;
        private System.Windows.Forms.Button _btnEdit;
        private System.Windows.Forms.Panel _pnlChallenges;
        private System.Windows.Forms.TableLayoutPanel _TableLayoutPanel2;
        private System.Windows.Forms.Button _Button1;
        private System.Windows.Forms.Button _Button2;
        private System.Windows.Forms.Panel _pnlChallengesEdit;
        private System.Windows.Forms.TextBox _txtChallengesEdit;
        private System.Windows.Forms.Label _Label2;
        private System.Windows.Forms.Button _btnCancel;
        private System.Windows.Forms.Button _btnSave;
        private System.Windows.Forms.Button _btnReset;
        private System.Windows.Forms.Button _btnExport;
        private System.Windows.Forms.Button _btnImport;
        private System.Windows.Forms.OpenFileDialog _fdlgImport;
        private System.Windows.Forms.SaveFileDialog _fdlgExport;
        private System.Windows.Forms.ToolTip _ttipChallenges;

        [global::System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components is object)
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            TableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            OK_Button = new System.Windows.Forms.Button();
            Cancel_Button = new System.Windows.Forms.Button();
            tabChallenges = new System.Windows.Forms.TabControl();
            tabCustomChallenge = new System.Windows.Forms.TabPage();
            txtNotes = new System.Windows.Forms.TextBox();
            lblNotes = new System.Windows.Forms.Label();
            txtChallenge = new System.Windows.Forms.TextBox();
            lblChallenge = new System.Windows.Forms.Label();
            tabPredefinedChallenges = new System.Windows.Forms.TabPage();
            lstChallenges = new System.Windows.Forms.ListBox();
            Label1 = new System.Windows.Forms.Label();
            btnEdit = new System.Windows.Forms.Button();
            pnlChallenges = new System.Windows.Forms.Panel();
            pnlChallengesEdit = new System.Windows.Forms.Panel();
            btnCancel = new System.Windows.Forms.Button();
            btnSave = new System.Windows.Forms.Button();
            btnReset = new System.Windows.Forms.Button();
            btnExport = new System.Windows.Forms.Button();
            btnImport = new System.Windows.Forms.Button();
            txtChallengesEdit = new System.Windows.Forms.TextBox();
            Label2 = new System.Windows.Forms.Label();
            TableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            Button1 = new System.Windows.Forms.Button();
            Button2 = new System.Windows.Forms.Button();
            fdlgImport = new System.Windows.Forms.OpenFileDialog();
            fdlgExport = new System.Windows.Forms.SaveFileDialog();
            ttipChallenges = new System.Windows.Forms.ToolTip(components);
            TableLayoutPanel1.SuspendLayout();
            tabChallenges.SuspendLayout();
            tabCustomChallenge.SuspendLayout();
            tabPredefinedChallenges.SuspendLayout();
            pnlChallenges.SuspendLayout();
            pnlChallengesEdit.SuspendLayout();
            TableLayoutPanel2.SuspendLayout();
            SuspendLayout();
            // 
            // TableLayoutPanel1
            //
            TableLayoutPanel1.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            TableLayoutPanel1.ColumnCount = 2;
            TableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 51.341f));
            TableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 48.659f));
            TableLayoutPanel1.Controls.Add(OK_Button, 0, 0);
            TableLayoutPanel1.Controls.Add(Cancel_Button, 1, 0);
            TableLayoutPanel1.Location = new System.Drawing.Point(257, 221);
            TableLayoutPanel1.Name = "TableLayoutPanel1";
            TableLayoutPanel1.RowCount = 1;
            TableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50.0f));
            TableLayoutPanel1.Size = new System.Drawing.Size(261, 29);
            TableLayoutPanel1.TabIndex = 0;
            // 
            // OK_Button
            //
            OK_Button.Anchor = System.Windows.Forms.AnchorStyles.None;
            OK_Button.Location = new System.Drawing.Point(7, 3);
            OK_Button.Name = "OK_Button";
            OK_Button.Size = new System.Drawing.Size(119, 23);
            OK_Button.TabIndex = 2;
            OK_Button.Text = "Add to map";
            // 
            // Cancel_Button
            //
            Cancel_Button.Anchor = System.Windows.Forms.AnchorStyles.None;
            Cancel_Button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Cancel_Button.Location = new System.Drawing.Point(137, 3);
            Cancel_Button.Name = "Cancel_Button";
            Cancel_Button.Size = new System.Drawing.Size(120, 23);
            Cancel_Button.TabIndex = 1;
            Cancel_Button.Text = "Close";
            // 
            // tabChallenges
            //
            tabChallenges.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            tabChallenges.Controls.Add(tabCustomChallenge);
            tabChallenges.Controls.Add(tabPredefinedChallenges);
            tabChallenges.Location = new System.Drawing.Point(3, 3);
            tabChallenges.Name = "tabChallenges";
            tabChallenges.SelectedIndex = 0;
            tabChallenges.Size = new System.Drawing.Size(515, 215);
            tabChallenges.TabIndex = 0;
            // 
            // tabCustomChallenge
            //
            tabCustomChallenge.Controls.Add(txtNotes);
            tabCustomChallenge.Controls.Add(lblNotes);
            tabCustomChallenge.Controls.Add(txtChallenge);
            tabCustomChallenge.Controls.Add(lblChallenge);
            tabCustomChallenge.Location = new System.Drawing.Point(4, 22);
            tabCustomChallenge.Name = "tabCustomChallenge";
            tabCustomChallenge.Padding = new System.Windows.Forms.Padding(3);
            tabCustomChallenge.Size = new System.Drawing.Size(507, 189);
            tabCustomChallenge.TabIndex = 0;
            tabCustomChallenge.Text = "Custom Challenge";
            tabCustomChallenge.UseVisualStyleBackColor = true;
            // 
            // txtNotes
            //
            txtNotes.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            txtNotes.Location = new System.Drawing.Point(9, 97);
            txtNotes.Multiline = true;
            txtNotes.Name = "txtNotes";
            txtNotes.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            txtNotes.Size = new System.Drawing.Size(456, 86);
            txtNotes.TabIndex = 1;
            // 
            // lblNotes
            //
            lblNotes.AutoSize = true;
            lblNotes.Font = new System.Drawing.Font("Tahoma", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            lblNotes.Location = new System.Drawing.Point(6, 81);
            lblNotes.Name = "lblNotes";
            lblNotes.Size = new System.Drawing.Size(84, 13);
            lblNotes.TabIndex = 2;
            lblNotes.Text = "Notes (optional)";
            // 
            // txtChallenge
            //
            txtChallenge.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            txtChallenge.Location = new System.Drawing.Point(9, 38);
            txtChallenge.Multiline = true;
            txtChallenge.Name = "txtChallenge";
            txtChallenge.Size = new System.Drawing.Size(456, 20);
            txtChallenge.TabIndex = 0;
            // 
            // lblChallenge
            //
            lblChallenge.AutoSize = true;
            lblChallenge.Font = new System.Drawing.Font("Tahoma", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            lblChallenge.Location = new System.Drawing.Point(6, 22);
            lblChallenge.Name = "lblChallenge";
            lblChallenge.Size = new System.Drawing.Size(54, 13);
            lblChallenge.TabIndex = 0;
            lblChallenge.Text = "Challenge";
            // 
            // tabPredefinedChallenges
            //
            tabPredefinedChallenges.Controls.Add(lstChallenges);
            tabPredefinedChallenges.Controls.Add(Label1);
            tabPredefinedChallenges.Font = new System.Drawing.Font("Tahoma", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            tabPredefinedChallenges.Location = new System.Drawing.Point(4, 22);
            tabPredefinedChallenges.Name = "tabPredefinedChallenges";
            tabPredefinedChallenges.Padding = new System.Windows.Forms.Padding(3);
            tabPredefinedChallenges.Size = new System.Drawing.Size(507, 189);
            tabPredefinedChallenges.TabIndex = 1;
            tabPredefinedChallenges.Text = "Predefined Challenges";
            tabPredefinedChallenges.UseVisualStyleBackColor = true;
            // 
            // lstChallenges
            //
            lstChallenges.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            lstChallenges.FormattingEnabled = true;
            lstChallenges.HorizontalScrollbar = true;
            lstChallenges.Location = new System.Drawing.Point(9, 23);
            lstChallenges.Name = "lstChallenges";
            lstChallenges.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            lstChallenges.Size = new System.Drawing.Size(486, 147);
            lstChallenges.TabIndex = 0;
            // 
            // Label1
            //
            Label1.AutoSize = true;
            Label1.Font = new System.Drawing.Font("Tahoma", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            Label1.Location = new System.Drawing.Point(6, 6);
            Label1.Name = "Label1";
            Label1.Size = new System.Drawing.Size(93, 13);
            Label1.TabIndex = 1;
            Label1.Text = "Select a challenge";
            // 
            // btnEdit
            //
            btnEdit.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            btnEdit.Location = new System.Drawing.Point(7, 224);
            btnEdit.Name = "btnEdit";
            btnEdit.Size = new System.Drawing.Size(119, 23);
            btnEdit.TabIndex = 0;
            btnEdit.Text = "Edit...";
            btnEdit.UseVisualStyleBackColor = true;
            // 
            // pnlChallenges
            //
            pnlChallenges.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            pnlChallenges.Controls.Add(TableLayoutPanel1);
            pnlChallenges.Controls.Add(btnEdit);
            pnlChallenges.Controls.Add(tabChallenges);
            pnlChallenges.Location = new System.Drawing.Point(1, 1);
            pnlChallenges.Name = "pnlChallenges";
            pnlChallenges.Size = new System.Drawing.Size(521, 253);
            pnlChallenges.TabIndex = 3;
            // 
            // pnlChallengesEdit
            //
            pnlChallengesEdit.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            pnlChallengesEdit.Controls.Add(btnCancel);
            pnlChallengesEdit.Controls.Add(btnSave);
            pnlChallengesEdit.Controls.Add(btnReset);
            pnlChallengesEdit.Controls.Add(btnExport);
            pnlChallengesEdit.Controls.Add(btnImport);
            pnlChallengesEdit.Controls.Add(txtChallengesEdit);
            pnlChallengesEdit.Controls.Add(Label2);
            pnlChallengesEdit.Location = new System.Drawing.Point(1, 1);
            pnlChallengesEdit.Name = "pnlChallengesEdit";
            pnlChallengesEdit.Size = new System.Drawing.Size(521, 250);
            pnlChallengesEdit.TabIndex = 4;
            // 
            // btnCancel
            //
            btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            btnCancel.Location = new System.Drawing.Point(443, 224);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(69, 23);
            btnCancel.TabIndex = 7;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnSave
            //
            btnSave.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            btnSave.Location = new System.Drawing.Point(371, 224);
            btnSave.Name = "btnSave";
            btnSave.Size = new System.Drawing.Size(68, 23);
            btnSave.TabIndex = 6;
            btnSave.Text = "Save";
            btnSave.UseVisualStyleBackColor = true;
            // 
            // btnReset
            //
            btnReset.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            btnReset.Location = new System.Drawing.Point(172, 224);
            btnReset.Name = "btnReset";
            btnReset.Size = new System.Drawing.Size(196, 23);
            btnReset.TabIndex = 5;
            btnReset.Text = "Reset to Default";
            btnReset.UseVisualStyleBackColor = true;
            // 
            // btnExport
            //
            btnExport.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            btnExport.Location = new System.Drawing.Point(88, 224);
            btnExport.Name = "btnExport";
            btnExport.Size = new System.Drawing.Size(80, 23);
            btnExport.TabIndex = 4;
            btnExport.Text = "Export...";
            btnExport.UseVisualStyleBackColor = true;
            // 
            // btnImport
            //
            btnImport.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            btnImport.Location = new System.Drawing.Point(4, 224);
            btnImport.Name = "btnImport";
            btnImport.Size = new System.Drawing.Size(80, 23);
            btnImport.TabIndex = 3;
            btnImport.Text = "Import...";
            btnImport.UseVisualStyleBackColor = true;
            // 
            // txtChallengesEdit
            //
            txtChallengesEdit.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            txtChallengesEdit.Location = new System.Drawing.Point(7, 47);
            txtChallengesEdit.Multiline = true;
            txtChallengesEdit.Name = "txtChallengesEdit";
            txtChallengesEdit.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            txtChallengesEdit.Size = new System.Drawing.Size(503, 171);
            txtChallengesEdit.TabIndex = 2;
            // 
            // Label2
            //
            Label2.AutoSize = true;
            Label2.Font = new System.Drawing.Font("Tahoma", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            Label2.Location = new System.Drawing.Point(7, 28);
            Label2.Name = "Label2";
            Label2.Size = new System.Drawing.Size(109, 13);
            Label2.TabIndex = 1;
            Label2.Text = "Edit challenges below";
            // 
            // TableLayoutPanel2
            //
            TableLayoutPanel2.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            TableLayoutPanel2.ColumnCount = 2;
            TableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 37.26708f));
            TableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 62.73292f));
            TableLayoutPanel2.Controls.Add(Button1, 1, 0);
            TableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
            TableLayoutPanel2.Name = "TableLayoutPanel2";
            TableLayoutPanel2.RowCount = 1;
            TableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20.0f));
            TableLayoutPanel2.Size = new System.Drawing.Size(200, 100);
            TableLayoutPanel2.TabIndex = 0;
            // 
            // Button1
            //
            Button1.Anchor = System.Windows.Forms.AnchorStyles.None;
            Button1.Location = new System.Drawing.Point(94, 38);
            Button1.Name = "Button1";
            Button1.Size = new System.Drawing.Size(86, 23);
            Button1.TabIndex = 0;
            Button1.Text = "Add to map";
            // 
            // Button2
            //
            Button2.Anchor = System.Windows.Forms.AnchorStyles.None;
            Button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Button2.Location = new System.Drawing.Point(3, 3);
            Button2.Name = "Button2";
            Button2.Size = new System.Drawing.Size(53, 23);
            Button2.TabIndex = 1;
            Button2.Text = "Close";
            // 
            // fdlgImport
            //
            fdlgImport.DefaultExt = "mmbc";
            fdlgImport.FileName = "*.mmbc";
            fdlgImport.Title = "Brainstorm - Import Challenges";
            // 
            // fdlgExport
            //
            fdlgExport.DefaultExt = "mmbc";
            fdlgExport.FileName = "*.mmbc";
            fdlgExport.Title = "Brainstorm - Export Challenges";
            // 
            // frmChallenges
            //
            AutoScaleDimensions = new System.Drawing.SizeF(6.0f, 13.0f);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = Cancel_Button;
            ClientSize = new System.Drawing.Size(532, 256);
            Controls.Add(pnlChallenges);
            Controls.Add(pnlChallengesEdit);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            KeyPreview = true;
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new System.Drawing.Size(540, 280);
            Name = "frmChallenges";
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "Brainstorm - Challenges";
            TableLayoutPanel1.ResumeLayout(false);
            tabChallenges.ResumeLayout(false);
            tabCustomChallenge.ResumeLayout(false);
            tabCustomChallenge.PerformLayout();
            tabPredefinedChallenges.ResumeLayout(false);
            tabPredefinedChallenges.PerformLayout();
            pnlChallenges.ResumeLayout(false);
            pnlChallengesEdit.ResumeLayout(false);
            pnlChallengesEdit.PerformLayout();
            TableLayoutPanel2.ResumeLayout(false);
            ResumeLayout(false);
        }

        internal virtual System.Windows.Forms.TableLayoutPanel TableLayoutPanel1
        {
            get
            {
                return _TableLayoutPanel1;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _TableLayoutPanel1 = value;
            }
        }
        internal virtual System.Windows.Forms.Button OK_Button
        {
            get
            {
                return _OK_Button;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = new EventHandler(OK_Button_Click);
                if (_OK_Button is object)
                {
                    _OK_Button.Click -= handler;
                }

                _OK_Button = value;
                if (_OK_Button is object)
                {
                    _OK_Button.Click += handler;
                }
            }
        }

        internal virtual System.Windows.Forms.Button Cancel_Button
        {
            get
            {
                return _Cancel_Button;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = new EventHandler(Cancel_Button_Click);
                if (_Cancel_Button is object)
                {
                    _Cancel_Button.Click -= handler;
                }

                _Cancel_Button = value;
                if (_Cancel_Button is object)
                {
                    _Cancel_Button.Click += handler;
                }
            }
        }

        internal virtual System.Windows.Forms.TabControl tabChallenges
        {
            get
            {
                return _tabChallenges;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                TabControlEventHandler handler = new TabControlEventHandler(tabChallenges_Selected);
                if (_tabChallenges is object)
                {
                    _tabChallenges.Selected -= handler;
                }

                _tabChallenges = value;
                if (_tabChallenges is object)
                {
                    _tabChallenges.Selected += handler;
                }
            }
        }

        internal virtual System.Windows.Forms.TabPage tabCustomChallenge
        {
            get
            {
                return _tabCustomChallenge;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _tabCustomChallenge = value;
            }
        }

        internal virtual System.Windows.Forms.TabPage tabPredefinedChallenges
        {
            get
            {
                return _tabPredefinedChallenges;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _tabPredefinedChallenges = value;
            }
        }

        internal virtual System.Windows.Forms.TextBox txtNotes
        {
            get
            {
                return _txtNotes;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                KeyEventHandler handler = new KeyEventHandler(txtNotes_KeyDown);
                if (_txtNotes is object)
                {
                    _txtNotes.KeyDown -= handler;
                }

                _txtNotes = value;
                if (_txtNotes is object)
                {
                    _txtNotes.KeyDown += handler;
                }
            }
        }

        internal virtual System.Windows.Forms.Label lblNotes
        {
            get
            {
                return _lblNotes;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _lblNotes = value;
            }
        }

        internal virtual System.Windows.Forms.TextBox txtChallenge
        {
            get
            {
                return _txtChallenge;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                KeyEventHandler handler = new KeyEventHandler(txtChallenge_KeyDown);
                EventHandler handler1 = new EventHandler(txtChallenge_TextChanged);
                if (_txtChallenge is object)
                {
                    _txtChallenge.KeyDown -= handler;
                    _txtChallenge.TextChanged -= handler1;
                }

                _txtChallenge = value;
                if (_txtChallenge is object)
                {
                    _txtChallenge.KeyDown += handler;
                    _txtChallenge.TextChanged += handler1;
                }
            }
        }

        internal virtual System.Windows.Forms.Label lblChallenge
        {
            get
            {
                return _lblChallenge;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _lblChallenge = value;
            }
        }

        internal virtual System.Windows.Forms.ListBox lstChallenges
        {
            get
            {
                return _lstChallenges;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = new EventHandler(lstChallenges_DoubleClick);
                KeyEventHandler handler1 = new KeyEventHandler(lstChallenges_KeyDown);
                EventHandler handler2 = new EventHandler(lstChallenges_SelectedIndexChanged);
                if (_lstChallenges is object)
                {
                    _lstChallenges.DoubleClick -= handler;
                    _lstChallenges.KeyDown -= handler1;
                    _lstChallenges.SelectedIndexChanged -= handler2;
                }

                _lstChallenges = value;
                if (_lstChallenges is object)
                {
                    _lstChallenges.DoubleClick += handler;
                    _lstChallenges.KeyDown += handler1;
                    _lstChallenges.SelectedIndexChanged += handler2;
                }
            }
        }

        internal virtual System.Windows.Forms.Label Label1
        {
            get
            {
                return _Label1;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _Label1 = value;
            }
        }

        internal virtual System.Windows.Forms.Button btnEdit
        {
            get
            {
                return _btnEdit;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = new EventHandler(btnEdit_Click);
                if (_btnEdit is object)
                {
                    _btnEdit.Click -= handler;
                }

                _btnEdit = value;
                if (_btnEdit is object)
                {
                    _btnEdit.Click += handler;
                }
            }
        }

        internal virtual System.Windows.Forms.Panel pnlChallenges
        {
            get
            {
                return _pnlChallenges;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _pnlChallenges = value;
            }
        }

        internal virtual System.Windows.Forms.TableLayoutPanel TableLayoutPanel2
        {
            get
            {
                return _TableLayoutPanel2;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _TableLayoutPanel2 = value;
            }
        }

        internal virtual System.Windows.Forms.Button Button1
        {
            get
            {
                return _Button1;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _Button1 = value;
            }
        }

        internal virtual System.Windows.Forms.Button Button2
        {
            get
            {
                return _Button2;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = new EventHandler(Cancel_Button_Click);
                if (_Button2 is object)
                {
                    _Button2.Click -= handler;
                }

                _Button2 = value;
                if (_Button2 is object)
                {
                    _Button2.Click += handler;
                }
            }
        }

        internal virtual System.Windows.Forms.Panel pnlChallengesEdit
        {
            get
            {
                return _pnlChallengesEdit;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _pnlChallengesEdit = value;
            }
        }

        internal virtual System.Windows.Forms.TextBox txtChallengesEdit
        {
            get
            {
                return _txtChallengesEdit;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = new EventHandler(txtChallengesEdit_TextChanged);
                if (_txtChallengesEdit is object)
                {
                    _txtChallengesEdit.TextChanged -= handler;
                }

                _txtChallengesEdit = value;
                if (_txtChallengesEdit is object)
                {
                    _txtChallengesEdit.TextChanged += handler;
                }
            }
        }

        internal virtual System.Windows.Forms.Label Label2
        {
            get
            {
                return _Label2;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _Label2 = value;
            }
        }

        internal virtual System.Windows.Forms.Button btnCancel
        {
            get
            {
                return _btnCancel;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = new EventHandler(btnCancel_Click);
                if (_btnCancel is object)
                {
                    _btnCancel.Click -= handler;
                }

                _btnCancel = value;
                if (_btnCancel is object)
                {
                    _btnCancel.Click += handler;
                }
            }
        }

        internal virtual System.Windows.Forms.Button btnSave
        {
            get
            {
                return _btnSave;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = new EventHandler(btnSave_Click);
                if (_btnSave is object)
                {
                    _btnSave.Click -= handler;
                }

                _btnSave = value;
                if (_btnSave is object)
                {
                    _btnSave.Click += handler;
                }
            }
        }

        internal virtual System.Windows.Forms.Button btnReset
        {
            get
            {
                return _btnReset;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = new EventHandler(btnReset_Click);
                if (_btnReset is object)
                {
                    _btnReset.Click -= handler;
                }

                _btnReset = value;
                if (_btnReset is object)
                {
                    _btnReset.Click += handler;
                }
            }
        }

        internal virtual System.Windows.Forms.Button btnExport
        {
            get
            {
                return _btnExport;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = new EventHandler(btnExport_Click);
                if (_btnExport is object)
                {
                    _btnExport.Click -= handler;
                }

                _btnExport = value;
                if (_btnExport is object)
                {
                    _btnExport.Click += handler;
                }
            }
        }

        internal virtual System.Windows.Forms.Button btnImport
        {
            get
            {
                return _btnImport;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = new EventHandler(btnImport_Click);
                if (_btnImport is object)
                {
                    _btnImport.Click -= handler;
                }

                _btnImport = value;
                if (_btnImport is object)
                {
                    _btnImport.Click += handler;
                }
            }
        }

        internal virtual System.Windows.Forms.OpenFileDialog fdlgImport
        {
            get
            {
                return _fdlgImport;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _fdlgImport = value;
            }
        }

        internal virtual System.Windows.Forms.SaveFileDialog fdlgExport
        {
            get
            {
                return _fdlgExport;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _fdlgExport = value;
            }
        }

        internal virtual System.Windows.Forms.ToolTip ttipChallenges
        {
            get
            {
                return _ttipChallenges;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _ttipChallenges = value;
            }
        }
    }
}
