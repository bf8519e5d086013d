// Written from MainForm's code: the view name, the chart with its four area names, the two axes (name, low
// and high ends, whether high is good) and Save / Close.
namespace Elnerex.MmAnalyticViewsAddIn
{
    public partial class MainForm : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        internal System.Windows.Forms.Label lblView;
        internal System.Windows.Forms.Panel pnlChart;
        internal System.Windows.Forms.TextBox txtArea0;
        internal System.Windows.Forms.TextBox txtArea1;
        internal System.Windows.Forms.TextBox txtArea2;
        internal System.Windows.Forms.TextBox txtArea3;
        internal System.Windows.Forms.TextBox txtXName;
        internal System.Windows.Forms.TextBox txtXLow;
        internal System.Windows.Forms.TextBox txtXHigh;
        internal System.Windows.Forms.CheckBox chkXHighIsGood;
        internal System.Windows.Forms.TextBox txtYName;
        internal System.Windows.Forms.TextBox txtYLow;
        internal System.Windows.Forms.TextBox txtYHigh;
        internal System.Windows.Forms.CheckBox chkYHighIsGood;
        internal System.Windows.Forms.Button btnSave;
        internal System.Windows.Forms.Button btnClose;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private static System.Windows.Forms.TextBox Box(string name, int x, int y, int width)
        {
            var box = new System.Windows.Forms.TextBox();
            box.Name = name;
            box.Location = new System.Drawing.Point(x, y);
            box.Size = new System.Drawing.Size(width, 20);
            return box;
        }

        private void InitializeComponent()
        {
            lblView = new System.Windows.Forms.Label();
            pnlChart = new System.Windows.Forms.Panel();
            txtArea0 = Box("txtArea0", 4, 4, 140);
            txtArea1 = Box("txtArea1", 374, 4, 140);
            txtArea2 = Box("txtArea2", 4, 374, 140);
            txtArea3 = Box("txtArea3", 374, 374, 140);
            txtYHigh = Box("txtYHigh", 4, 36, 84);
            txtYName = Box("txtYName", 4, 226, 84);
            txtYLow = Box("txtYLow", 4, 416, 84);
            chkYHighIsGood = new System.Windows.Forms.CheckBox();
            txtXLow = Box("txtXLow", 94, 442, 100);
            txtXName = Box("txtXName", 304, 442, 100);
            txtXHigh = Box("txtXHigh", 514, 442, 100);
            chkXHighIsGood = new System.Windows.Forms.CheckBox();
            btnSave = new System.Windows.Forms.Button();
            btnClose = new System.Windows.Forms.Button();
            SuspendLayout();
            lblView.Location = new System.Drawing.Point(94, 10);
            lblView.Name = "lblView";
            lblView.Size = new System.Drawing.Size(520, 20);
            pnlChart.BackColor = System.Drawing.Color.White;
            pnlChart.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            pnlChart.Location = new System.Drawing.Point(94, 36);
            pnlChart.Name = "pnlChart";
            pnlChart.Size = new System.Drawing.Size(520, 400);
            pnlChart.Controls.Add(txtArea0);
            pnlChart.Controls.Add(txtArea1);
            pnlChart.Controls.Add(txtArea2);
            pnlChart.Controls.Add(txtArea3);
            chkYHighIsGood.Location = new System.Drawing.Point(4, 466);
            chkYHighIsGood.Name = "chkYHighIsGood";
            chkYHighIsGood.Size = new System.Drawing.Size(220, 20);
            chkYHighIsGood.Text = "High on the vertical axis is good";
            chkXHighIsGood.Location = new System.Drawing.Point(240, 466);
            chkXHighIsGood.Name = "chkXHighIsGood";
            chkXHighIsGood.Size = new System.Drawing.Size(220, 20);
            chkXHighIsGood.Text = "High on the horizontal axis is good";
            btnSave.Location = new System.Drawing.Point(458, 496);
            btnSave.Name = "btnSave";
            btnSave.Size = new System.Drawing.Size(75, 23);
            btnSave.Text = "Save";
            btnSave.Click += btnSave_Click;
            btnClose.Location = new System.Drawing.Point(539, 496);
            btnClose.Name = "btnClose";
            btnClose.Size = new System.Drawing.Size(75, 23);
            btnClose.Text = "Close";
            btnClose.Click += btnClose_Click;
            ClientSize = new System.Drawing.Size(626, 531);
            Controls.Add(lblView);
            Controls.Add(pnlChart);
            Controls.Add(txtYHigh);
            Controls.Add(txtYName);
            Controls.Add(txtYLow);
            Controls.Add(chkYHighIsGood);
            Controls.Add(txtXLow);
            Controls.Add(txtXName);
            Controls.Add(txtXHigh);
            Controls.Add(chkXHighIsGood);
            Controls.Add(btnSave);
            Controls.Add(btnClose);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            Name = "MainForm";
            StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            Location = new System.Drawing.Point(20, 20);
            Text = "Analytic Views";
            FormClosing += MainForm_FormClosing;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
