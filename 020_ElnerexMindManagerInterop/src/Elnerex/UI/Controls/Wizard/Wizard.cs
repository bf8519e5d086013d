using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Elnerex.UI.Controls.Wizard
{
    /// <summary>
    /// A wizard: a header with the title, a selector listing the steps (sections and pages), the
    /// active page, and a navigator with Back / Next / Finish / Cancel.
    /// Next and Back move along the pages in the order they were added, skipping disabled pages
    /// and pages that are not navigable (such as a progress page, reached only by SwitchToPage).
    /// Leaving a page validates it (Next: fully; Back or a selector click: for errors only) and
    /// stores its data; entering a page loads it. Finish validates and stores the active page,
    /// then raises FinishWizard.
    /// </summary>
    public class Wizard : UserControl
    {
        [Flags]
        public enum ValidationReason
        {
            None = 0,
            /// <summary>The page is checked as if it were being entered.</summary>
            PageInit = 0x01,
            /// <summary>Only errors are checked (the user is going back or jumping elsewhere).</summary>
            ValidateError = 0x02,
            Next = 0x04,
            Back = 0x08,
            Finish = 0x10,
            PageSwitch = 0x20,
        }

        public delegate void ActivePageChangedHandler(Page oldActivePage, Page newActivePage);

        private readonly List<Page> m_pages = new List<Page>();
        private readonly HashSet<Page> m_hiddenPages = new HashSet<Page>();
        private readonly HashSet<Page> m_disabledPages = new HashSet<Page>();
        private readonly Panel m_header;
        private readonly Label m_titleLabel;
        private readonly Panel m_pane;
        private Theme m_theme = new Theme();
        private bool m_headerVisibility = true;
        private bool m_selectorVisibility = true;
        private Point m_dragStart;
        private bool m_dragging;

        public event EventHandler FinishWizard;
        public event EventHandler CancelWizard;
        public event ActivePageChangedHandler ActivePageChanged;

        public Wizard()
        {
            SuspendLayout();

            m_pane = new Panel { Dock = DockStyle.Fill, Padding = new Padding(8) };

            Selector = new Selector(this);

            m_titleLabel = new Label
            {
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleLeft,
                Padding = new Padding(12, 0, 0, 0),
                Font = new Font(SystemFonts.CaptionFont.FontFamily, 14),
            };
            m_header = new Panel { Dock = DockStyle.Top, Height = 48 };
            m_header.Controls.Add(m_titleLabel);
            m_titleLabel.MouseDown += OnHeaderMouseDown;
            m_titleLabel.MouseMove += OnHeaderMouseMove;
            m_titleLabel.MouseUp += (s, e) => m_dragging = false;

            BackButton = new Button { Text = "< Back", AutoSize = true, Anchor = AnchorStyles.Right, Name = "m_backButton" };
            NextButton = new Button { Text = "Next >", AutoSize = true, Anchor = AnchorStyles.Right, Name = "m_nextButton" };
            FinishButton = new Button { Text = "Finish", AutoSize = true, Anchor = AnchorStyles.Right, Name = "m_finishButton" };
            CancelButton = new Button { Text = "Cancel", AutoSize = true, Anchor = AnchorStyles.Right, Name = "m_cancelButton" };
            BackButton.Click += (s, e) => GoBack();
            NextButton.Click += (s, e) => GoNext();
            FinishButton.Click += (s, e) => Finish();
            CancelButton.Click += (s, e) => CancelWizard?.Invoke(this, EventArgs.Empty);

            Navigator = new TableLayoutPanel
            {
                Dock = DockStyle.Bottom,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                Padding = new Padding(8),
                ColumnCount = 5,
                RowCount = 1,
            };
            Navigator.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            for (int i = 0; i < 4; i++)
                Navigator.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            Navigator.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            Navigator.Controls.Add(BackButton, 1, 0);
            Navigator.Controls.Add(NextButton, 2, 0);
            Navigator.Controls.Add(FinishButton, 3, 0);
            Navigator.Controls.Add(CancelButton, 4, 0);

            // Fill first, then the docked edges (the last added docks first).
            Controls.Add(m_pane);
            Controls.Add(Selector);
            Controls.Add(Navigator);
            Controls.Add(m_header);

            ResumeLayout();
            ApplyTheme();
        }

        #region properties

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Button BackButton { get; }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Button NextButton { get; }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Button FinishButton { get; }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Button CancelButton { get; }

        /// <summary>The panel that holds the navigation buttons.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TableLayoutPanel Navigator { get; }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Selector Selector { get; }

        /// <summary>Title shown in the header.</summary>
        public string Title
        {
            get => m_titleLabel.Text;
            set => m_titleLabel.Text = value;
        }

        public bool HeaderVisibility
        {
            get => m_headerVisibility;
            set
            {
                m_headerVisibility = value;
                m_header.Visible = value;
            }
        }

        public bool SelectorVisibility
        {
            get => m_selectorVisibility;
            set
            {
                m_selectorVisibility = value;
                Selector.Visible = value;
                UpdateLayout();
            }
        }

        /// <summary>Dragging the header moves the form that holds the wizard.</summary>
        public bool DragParentForm { get; set; }

        public Theme Theme
        {
            get => m_theme;
            set
            {
                m_theme = value ?? new Theme();
                ApplyTheme();
            }
        }

        /// <summary>The pages and sections as added.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<Page> Pages => m_pages.ToList();

        /// <summary>Every page in order, sections replaced by their pages.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<Page> FlatListPages => m_pages.SelectMany(p => p is Section s ? s.Pages : new[] { p }).ToList();

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Page ActivePage { get; private set; }

        public bool IsActivePageFirst => StepFrom(ActivePage, -1) == null;

        public bool IsActivePageLast => StepFrom(ActivePage, +1) == null;

        #endregion

        #region public methods

        /// <summary>
        /// Adds a page or section as the next step. A hidden page is not listed in the selector.
        /// The first page added becomes the active page.
        /// </summary>
        public void AddPage(Page page, bool hidden)
        {
            m_pages.Add(page);
            if (hidden)
                m_hiddenPages.Add(page);
            foreach (Page p in page is Section s ? s.Pages : new[] { page })
            {
                p.ParentWizard = this;
                p.Visible = false;
                m_pane.Controls.Add(p);
            }
            page.ParentWizard = this;
            if (ActivePage == null)
                SwitchToPage(FlatListPages.FirstOrDefault(), ValidationReason.PageSwitch);
            else
                UpdateLayout();
        }

        /// <summary>
        /// Leaves the active page (validated for errors and stored) and shows the given page (a
        /// section: its first page). Returns false when the active page refused to be left.
        /// </summary>
        public bool SwitchToPage(Page page)
        {
            return SwitchToPage(page, ValidationReason.PageSwitch | ValidationReason.ValidateError);
        }

        /// <summary>Hides the active page without storing it; no page is active afterwards.</summary>
        public void DeactivateCurrentPage()
        {
            Page old = ActivePage;
            if (old == null)
                return;
            ActivePage = null;
            old.Activate(false);
            UpdateLayout();
            ActivePageChanged?.Invoke(old, null);
        }

        /// <summary>Enables or disables a page's step; with onlyCurrentAllowed only the active page may stay enabled.</summary>
        public void EnablePage(Page page, bool enable, bool onlyCurrentAllowed)
        {
            if (enable && (!onlyCurrentAllowed || page == ActivePage))
                m_disabledPages.Remove(page);
            else
                m_disabledPages.Add(page);
        }

        /// <summary>Shows or hides Back and Next.</summary>
        public void SetNavigationButtonsVisible(bool visible)
        {
            BackButton.Visible = visible;
            NextButton.Visible = visible;
        }

        /// <summary>Refreshes the selector and the state of Back / Next after pages changed.</summary>
        public void UpdateLayout()
        {
            BackButton.Enabled = !IsActivePageFirst;
            NextButton.Enabled = !IsActivePageLast;
            Selector.Rebuild();
        }

        #endregion

        #region navigation

        internal bool SwitchToPage(Page page, ValidationReason reason)
        {
            if (page is Section section)
                page = section.Pages.FirstOrDefault(IsEnabled);
            if (page == null)
                return false;
            if (page == ActivePage)
                return true;

            Page old = ActivePage;
            if (old != null)
            {
                if (!old.ValidateData(reason))
                    return false;
                old.UpdateData(true);
                old.Activate(false);
            }
            ActivePage = page;
            if (page.Parent != m_pane)
                m_pane.Controls.Add(page);
            page.Activate(true);
            page.UpdateData(false);
            UpdateLayout();
            ActivePageChanged?.Invoke(old, page);
            return true;
        }

        internal void GoNext()
        {
            SwitchToPage(StepFrom(ActivePage, +1), ValidationReason.Next);
        }

        internal void GoBack()
        {
            SwitchToPage(StepFrom(ActivePage, -1), ValidationReason.Back | ValidationReason.ValidateError);
        }

        internal void Finish()
        {
            Page page = ActivePage;
            if (page != null)
            {
                if (!page.ValidateData(ValidationReason.Finish))
                    return;
                page.UpdateData(true);
            }
            FinishWizard?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Entries of the selector: top-level steps and the pages of each section.</summary>
        internal IEnumerable<Page> SelectorEntries()
        {
            foreach (Page page in m_pages)
            {
                if (m_hiddenPages.Contains(page) || !page.IsNavigable)
                    continue;
                yield return page;
                if (page is Section s)
                    foreach (Page p in s.Pages.Where(p => p.IsNavigable))
                        yield return p;
            }
        }

        internal bool IsSelectable(Page page)
        {
            return page is Section s ? s.Pages.Any(IsEnabled) : IsEnabled(page);
        }

        private bool IsEnabled(Page page)
        {
            return !m_disabledPages.Contains(page);
        }

        /// <summary>The steps Next and Back move along.</summary>
        private List<Page> Steps()
        {
            return FlatListPages.Where(p => p.IsNavigable).ToList();
        }

        /// <summary>The nearest enabled step before (-1) or after (+1) the page.</summary>
        private Page StepFrom(Page page, int direction)
        {
            if (page == null)
                return null;
            List<Page> flat = FlatListPages;
            List<Page> steps = Steps();
            int position = flat.IndexOf(page);
            if (position < 0)
                return null;
            IEnumerable<Page> candidates = direction > 0
                ? steps.Where(p => flat.IndexOf(p) > position)
                : steps.Where(p => flat.IndexOf(p) < position).Reverse();
            return candidates.FirstOrDefault(IsEnabled);
        }

        #endregion

        #region appearance

        private void ApplyTheme()
        {
            m_header.BackColor = m_theme.HeaderBackgroundColor ?? SystemColors.ActiveCaption;
            m_titleLabel.ForeColor = m_theme.HeaderTextColor ?? SystemColors.ActiveCaptionText;
            if (m_theme.HeaderFont != null)
                m_titleLabel.Font = m_theme.HeaderFont;
            m_pane.BackColor = m_theme.PaneBackgroundColor ?? SystemColors.Window;
            Selector.Rebuild();
        }

        private void OnHeaderMouseDown(object sender, MouseEventArgs e)
        {
            if (DragParentForm && e.Button == MouseButtons.Left)
            {
                m_dragging = true;
                m_dragStart = e.Location;
            }
        }

        private void OnHeaderMouseMove(object sender, MouseEventArgs e)
        {
            Form form = ParentForm;
            if (m_dragging && form != null)
                form.Location = new Point(form.Left + e.X - m_dragStart.X, form.Top + e.Y - m_dragStart.Y);
        }

        #endregion
    }
}
