using System;
using System.Drawing;
using System.Windows.Forms;

namespace Elnerex.MmWordAddIn.UI.Util
{
    /// <summary>
    /// Helpers for the wizard pages' controls.
    /// </summary>
    internal static class ControlsUtils
    {
        /// <summary>Widens the combo box's drop-down to its longest item, up to the given width.</summary>
        internal static void FitComboBoxContentWidth(ComboBox comboBox, int maxWidth)
        {
            int width = comboBox.Width;
            foreach (var item in comboBox.Items)
                width = Math.Max(width, TextRenderer.MeasureText(comboBox.GetItemText(item), comboBox.Font).Width + SystemInformation.VerticalScrollBarWidth);
            comboBox.DropDownWidth = Math.Min(width, Math.Max(comboBox.Width, maxWidth));
        }

        /// <summary>Shows the image at the left of the check box's text.</summary>
        internal static void SetupImage(ButtonBase control, Image image)
        {
            control.Image = image;
            control.ImageAlign = ContentAlignment.MiddleLeft;
            control.TextImageRelation = TextImageRelation.ImageBeforeText;
        }
    }
}
