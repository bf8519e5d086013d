/*
 * Shows a bold header text over a separator line, with an optional info icon at the right whose
 * tooltip text can be set. Text, icon visibility and tooltip text forward to the designer-created
 * label, picture box and ToolTip. Whenever the tooltip text is set, or the mouse enters, moves
 * over or leaves the icon, the tooltip window's native maximum width is brought in line with
 * TooltipBoxWidth scaled by the icon's DPI factor, so long hints wrap at that width.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace Elnerex.MmExcel.UI.Wizard.ImportPages.Controls
{
    public partial class HeaderLabel : UserControl
    {
        #region Constructors
        public HeaderLabel()
        {
            InitializeComponent();
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Width before DPI scaling; zero or a negative value leaves the tooltip's current maximum
        /// width untouched.
        /// </summary>
        [Description("Max tooltip box width"), Category("Appearance")
        , DefaultValue(300)
        , Browsable(true)
        , Localizable(true)
        , DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
        , EditorBrowsable(EditorBrowsableState.Always)
        ]
        public int TooltipBoxWidth { get; set; } = 300;

        [Bindable(true)
        , Browsable(true)
        , Localizable(true)
        , DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
        , EditorBrowsable(EditorBrowsableState.Always)
        ]
        public override string Text
        {
            get { return m_headerLabel.Text; }
            set { m_headerLabel.Text = value; }
        }

        [Description("Visibility flag for tooltip text of info sign"),Category("Appearance")
        ,DefaultValue(false)
        ,Browsable(true)
        ,DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
        ,EditorBrowsable(EditorBrowsableState.Always)
        ]
        public bool TooltipBoxVisible
        {
            // Shows or hides the info icon, the only control the tooltip text is attached to.
            get { return m_infoBox.Visible; }
            set { m_infoBox.Visible = value; }
        }

        [Description("Tooltip text displayed as hint for info sign"), Category("Appearance")
        , DefaultValue("")
        , Bindable(true)
        , Browsable(true)
        , Localizable(true)
        , DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
        , EditorBrowsable(EditorBrowsableState.Always)
        ]
        public string TooltipText
        {
            get
            {
                return m_toolTipManager.GetToolTip(m_infoBox);
            }
            set
            {
                // Setting the text also refreshes the maximum width, not only the mouse events.
                m_toolTipManager.SetToolTip(m_infoBox, value);
                UpdateTooltipMaxWith();
            }
        }

        private void OnInfoBoxMouseEnter(object sender, System.EventArgs e)
        {
            UpdateTooltipMaxWith();
        }

        private void OnInfoBoxMouseLeave(object sender, System.EventArgs e)
        {
            UpdateTooltipMaxWith();
        }

        private void OnInfoBoxMouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            UpdateTooltipMaxWith();
        }

        /// <summary>
        /// Example: with a DPI scale of 1.5 and the default 300 the target is 450. The native width
        /// is rewritten only when the current value is non-negative and differs, so repeated mouse
        /// moves cost one query each.
        /// </summary>
        private void UpdateTooltipMaxWith()
        {
            if (TooltipBoxWidth > 0)
            {
                int maxWith = (int)System.Math.Round(AssetsManager.GetDpiScale(m_infoBox) * TooltipBoxWidth);
                int actualMaxWith = GetToolTipMaxWidth(m_toolTipManager);
                if (actualMaxWith >= 0 && actualMaxWith != maxWith)
                {
                    SetTooltipMaxWidth(m_toolTipManager, maxWith);
                }
            }
        }

        /// <summary>
        /// Reads the current maximum width by sending the message named below to the tooltip
        /// window.
        /// </summary>
        private static int GetToolTipMaxWidth(System.Windows.Forms.ToolTip toolTipManager)
        {
            // TTM_GETMAXTIPWIDTH
            return (int)Elnerex.UI.WinApi.SendMessage(GetHandle(toolTipManager), 0x0419, System.IntPtr.Zero, System.IntPtr.Zero);
        }

        private static void SetTooltipMaxWidth(System.Windows.Forms.ToolTip toolTipManager, int maxWidth)
        {
            // TTM_SETMAXTIPWIDTH
            Elnerex.UI.WinApi.SendMessage(GetHandle(toolTipManager), 0x0418, System.IntPtr.Zero, new System.IntPtr(maxWidth));
        }

        /// <summary>
        /// ToolTip does not expose its window handle publicly, so the non-public Handle property is
        /// read through reflection; both native messages are sent to this handle.
        /// </summary>
        private static System.IntPtr GetHandle(System.Windows.Forms.ToolTip toolTipManager)
        {
            return (System.IntPtr)toolTipManager.GetType().GetProperty("Handle", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(toolTipManager);
        }


        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
