/*
 * Shows a DateTimePicker that can also represent "no date" by laying a disabled text box over it.
 * While IsNull is true, the cover is visible and hides the date. Opening the drop-down, clicking
 * the cover, or assigning SelectedValue sets IsNull to false, which hides the cover and raises
 * EnableEntryChanged. SelectionChanged is raised when the picker's value changes and when the
 * cover is clicked. Both events are raised only while _eventsDisabled is false.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace TelmeTro.UI_Components
{
    public partial class NullableDateControl : UserControl
    {
        private DateTime _selectedValue;
        private bool _eventsDisabled = false;

        public delegate void EnabledChangedEventHandler(Object Sender);
        public event EnabledChangedEventHandler EnableEntryChanged;

        public delegate void SelectionChangedEventHandler(Object Sender);
        public event SelectionChangedEventHandler SelectionChanged;

        public NullableDateControl()
        {
            InitializeComponent();
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DateTime SelectedValue
        {
            get
            {
                _selectedValue = dtpDate.Value;
                return _selectedValue;
            }
            set
            {
                _selectedValue = value;
                // Clears the null state before writing the value, so the cover is already hidden
                // when the picker updates.
                IsNull = false;
                selectDateValue(_selectedValue);
            }
        }

        private bool _isNull = true;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsNull
        {
            get
            {
                return _isNull;
            }
            set
            {
                // The control state changes and the event fires only on a real transition, so
                // assigning the same value twice raises nothing.
                if (_isNull != value)
                {
                    _isNull = value;
                    updateControlState(_isNull);
                    fireEnabledChanged();
                }
            }
        }

        private void selectDateValue(DateTime dateTimeVal)
        {
            try {
                // DateTimePicker throws ArgumentOutOfRangeException for dates outside its
                // MinDate–MaxDate range. The exception is logged here and the picker keeps its
                // previous value.
                dtpDate.Value = dateTimeVal;
            } catch( Exception ex) {
                Logging.LogException(ex);
            }
        }

        private void dtpDate_DropDown(object sender, System.EventArgs e)
        {
            IsNull = false;
        }

        private void updateControlState( bool state )
        {
            // A visible cover means "null": the parameter is the null flag itself.
            txtDateCover.Visible = state;
        }

        private void fireEnabledChanged()
        {
            if (!_eventsDisabled && EnableEntryChanged != null)
            {
                EnableEntryChanged(this);
            }
        }

        private void fireSelectionChanged()
        {
            if (!_eventsDisabled && SelectionChanged != null)
            {
                SelectionChanged(this);
            }
        }

        private void dtpDate_ValueChanged(object sender, System.EventArgs e)
        {
            fireSelectionChanged();
        }

        private void txtDateCover_Click(object sender, EventArgs e)
        {
            // IsNull is cleared before SelectionChanged fires, so handlers already see a non-null
            // value.
            IsNull = false;
            fireSelectionChanged();
            dtpDate.Focus();
        }

        private void NullableDateControl_Resize(object sender, EventArgs e)
        {
            using (Graphics g = this.CreateGraphics())
            {
                // Scales a fixed 40-pixel margin by the screen DPI relative to 96. At 144 DPI the
                // adjustment is 1.5, so the cover is the picker width minus 60.
                float dpiAdjustment = Math.Max(g.DpiX, g.DpiY) / 96;
                txtDateCover.Width = dtpDate.Width - (int)(dpiAdjustment * 40) ;
            }
        }

        private void NullableDateControl_SizeChanged(object sender, EventArgs e)
        {
            // Leaves the right-hand part of the picker, as wide as GetDropDownButtonWidth reports,
            // uncovered by the text box.
            txtDateCover.Width = dtpDate.Width - dtpDate.GetDropDownButtonWidth();
        }
    }
}
