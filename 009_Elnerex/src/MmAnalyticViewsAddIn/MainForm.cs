// Written from its callers (Connect: Show, MakeVisible, InitAnalytics, MMHandleSelectionEvent, Destroy, Dispose)
// and the modules it drives (mdlViewData, mdlTopic, mdlMapAPI, mdlUtil): the analysis view of a map. Topics
// stand on a two-axis chart (axis names, low and high ends, four area names); dragging one moves it, Save
// keeps the view and the positions in the map's attributes (asking a name for a new view).
using Microsoft.VisualBasic;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Elnerex.MmAnalyticViewsAddIn
{
    public partial class MainForm : Form
    {
        private mdlViewData views = new mdlViewData();
        private mdlUtil.AView currentview;
        // The view's index in the map's list of views; -1 for a new view that was never saved.
        private int viewindex = -1;
        private Label draglabel;
        private Point dragstart;

        public MainForm()
        {
            InitializeComponent();
            mdlUtil.ViewInit(ref this.currentview);
        }

        public void MakeVisible()
        {
            if (this.WindowState == FormWindowState.Minimized)
            {
                this.WindowState = FormWindowState.Normal;
            }
            this.BringToFront();
            this.Activate();
        }

        /// <summary>
        /// Loads the views of the current map and shows view i_View, or a new view for -1; with b_AddTopics
        /// the topics selected in the map join the view in the middle of the chart.
        /// </summary>
        public void InitAnalytics(int i_View, bool b_AddTopics)
        {
            mdlMapAPI.MAMap map = mdlMapAPI.MAGetCurrentMap();
            if (map.Map == null)
            {
                this.Hide();
                return;
            }
            this.views.ViewsLoad(map);
            this.views.ViewsLoadTopics(map);
            if (i_View < 0)
            {
                mdlUtil.ViewInit(ref this.currentview);
                this.viewindex = -1;
            }
            else
            {
                this.currentview = this.views.ViewRead(i_View);
                this.viewindex = i_View;
            }
            if (b_AddTopics)
            {
                this.AddSelectedTopics();
            }
            this.ShowView();
        }

        /// <summary>
        /// Host document events: when another map becomes active the view of the previous one is closed.
        /// </summary>
        public void MMHandleSelectionEvent(int flag)
        {
            if (flag == 64 && this.Visible)
            {
                this.Hide();
            }
        }

        public void Destroy()
        {
            this.draglabel = null;
            this.views = null;
            this.Hide();
        }

        private void AddSelectedTopics()
        {
            mdlMapAPI.MATopic[] selected = new mdlMapAPI.MATopic[0];
            if (!mdlMapAPI.MAGetSelectedTopics(ref selected))
            {
                return;
            }
            int count = mdlMapAPI.MAGetSelectionSize();
            for (int i = 0; i < count; i++)
            {
                mdlUtil.TopicInfo t = default(mdlUtil.TopicInfo);
                mdlUtil.TopicInit(ref t);
                t.text = mdlMapAPI.MAGetAttr(selected[i], "Text");
                // A topic already in the view keeps its place.
                if (this.currentview.topiclist.TopicFind(t.text) >= 0)
                {
                    continue;
                }
                t.topicguid = mdlMapAPI.MAGetTopicUid(selected[i]);
                t.status = "inuse";
                t.view = this.currentview.analyticsview;
                this.currentview.topiclist.TopicCreate(t);
            }
        }

        /// <summary>
        /// Areas: 0 top left, 1 top right, 2 bottom left, 3 bottom right (analyticsarea holds them in this order).
        /// </summary>
        private TextBox[] AreaBoxes()
        {
            return new TextBox[] { this.txtArea0, this.txtArea1, this.txtArea2, this.txtArea3 };
        }

        private void ShowView()
        {
            this.lblView.Text = this.currentview.analyticsview.Length > 0 ? this.currentview.analyticsview : "(new view)";
            this.txtXName.Text = this.currentview.analyticsxname;
            this.txtXLow.Text = this.currentview.analyticsxlow;
            this.txtXHigh.Text = this.currentview.analyticsxhigh;
            this.chkXHighIsGood.Checked = this.currentview.analyticsxhighisgood;
            this.txtYName.Text = this.currentview.analyticsyname;
            this.txtYLow.Text = this.currentview.analyticsylow;
            this.txtYHigh.Text = this.currentview.analyticsyhigh;
            this.chkYHighIsGood.Checked = this.currentview.analyticsyhighisgood;
            string[] areas = Strings.Split(this.currentview.analyticsarea, ",");
            TextBox[] boxes = this.AreaBoxes();
            for (int i = 0; i < boxes.Length; i++)
            {
                boxes[i].Text = i < areas.Length ? areas[i] : "";
            }
            foreach (Control c in this.pnlChart.Controls.Find("topic", false))
            {
                this.pnlChart.Controls.Remove(c);
                c.Dispose();
            }
            for (int i = 0; i < this.currentview.topiclist.TopicCountAll(); i++)
            {
                mdlUtil.TopicInfo t = this.currentview.topiclist.TopicRead(i);
                if (string.Compare(t.status, "inuse", true) != 0)
                {
                    continue;
                }
                Label l = new Label();
                l.Name = "topic";
                l.AutoSize = true;
                l.BorderStyle = BorderStyle.FixedSingle;
                l.BackColor = System.Drawing.Color.LightYellow;
                l.Text = mdlUtil.Abbreviate(t.text, 20);
                l.Tag = i;
                l.MouseDown += this.topic_MouseDown;
                l.MouseMove += this.topic_MouseMove;
                l.MouseUp += this.topic_MouseUp;
                this.pnlChart.Controls.Add(l);
                l.BringToFront();
                // The chart spans 0 to 100 on both axes inside its margins (percent2coord); y grows upwards.
                l.Left = (int)Math.Round(mdlUtil.percent2coord(t.x) * this.pnlChart.ClientSize.Width) - l.Width / 2;
                l.Top = (int)Math.Round((1.0 - mdlUtil.percent2coord(t.y)) * this.pnlChart.ClientSize.Height) - l.Height / 2;
            }
        }

        private void topic_MouseDown(object sender, MouseEventArgs e)
        {
            this.draglabel = (Label)sender;
            this.dragstart = e.Location;
        }

        private void topic_MouseMove(object sender, MouseEventArgs e)
        {
            if (this.draglabel != sender)
            {
                return;
            }
            this.draglabel.Left += e.X - this.dragstart.X;
            this.draglabel.Top += e.Y - this.dragstart.Y;
        }

        private void topic_MouseUp(object sender, MouseEventArgs e)
        {
            if (this.draglabel != sender)
            {
                return;
            }
            Label l = this.draglabel;
            this.draglabel = null;
            int index = (int)l.Tag;
            mdlUtil.TopicInfo t = this.currentview.topiclist.TopicRead(index);
            t.x = mdlUtil.coord2percent((l.Left + l.Width / 2.0) / this.pnlChart.ClientSize.Width);
            t.y = mdlUtil.coord2percent(1.0 - (l.Top + l.Height / 2.0) / this.pnlChart.ClientSize.Height);
            this.currentview.topiclist.TopicUpdate(index, t);
        }

        /// <summary>
        /// Keeps the view and its topics' positions in the map: the view's fields on the central topic, each
        /// topic's position on the topic, in one undo step. A new view is named first; no name, no save.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            mdlMapAPI.MAMap map = mdlMapAPI.MAGetCurrentMap();
            if (map.Map == null)
            {
                return;
            }
            this.currentview.analyticsxname = this.txtXName.Text;
            this.currentview.analyticsxlow = this.txtXLow.Text;
            this.currentview.analyticsxhigh = this.txtXHigh.Text;
            this.currentview.analyticsxhighisgood = this.chkXHighIsGood.Checked;
            this.currentview.analyticsyname = this.txtYName.Text;
            this.currentview.analyticsylow = this.txtYLow.Text;
            this.currentview.analyticsyhigh = this.txtYHigh.Text;
            this.currentview.analyticsyhighisgood = this.chkYHighIsGood.Checked;
            this.currentview.analyticsarea = string.Join(",", Array.ConvertAll(this.AreaBoxes(), b => b.Text));
            if (this.viewindex < 0)
            {
                string name = mdlUtil.f_InputBox("Name of the analysis view:", "Save analysis view", "", "Save");
                if (name.Length == 0)
                {
                    return;
                }
                this.currentview.analyticsview = name;
                this.viewindex = this.views.ViewCreate(this.currentview);
            }
            else
            {
                this.views.ViewUpdate(this.viewindex, this.currentview);
            }
            mdlMapAPI.MAStartUndo("Save analysis view");
            this.views.ViewsSave(map);
            this.views.ViewRead(this.viewindex);
            this.views.TopicsUpdateViewName(map, this.currentview.analyticsview);
            mdlMapAPI.MAEndUndo();
            this.lblView.Text = this.currentview.analyticsview;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Hide();
        }

        /// <summary>
        /// The form is made once and reused for every command, so closing it only hides it.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                this.Hide();
            }
        }
    }
}
