// Written for the build: extension methods the part's controls call that the first commit lacks, from their callers.
using System;
using System.Windows.Forms;

namespace TelmeTro.UI_Components
{
    internal static class ControlExtensions
    {
        /// <summary>Widens the combo box's drop-down to its longest item.</summary>
        public static void AutoDropDownWidth(this ComboBox comboBox)
        {
            int width = comboBox.Width;
            foreach (object item in comboBox.Items)
            {
                int itemWidth = TextRenderer.MeasureText(comboBox.GetItemText(item), comboBox.Font).Width + SystemInformation.VerticalScrollBarWidth;
                width = Math.Max(width, itemWidth);
            }
            comboBox.DropDownWidth = width;
        }

        /// <summary>The width of the date picker's drop-down button.</summary>
        public static int GetDropDownButtonWidth(this DateTimePicker picker)
        {
            return SystemInformation.VerticalScrollBarWidth;
        }
    }
}
