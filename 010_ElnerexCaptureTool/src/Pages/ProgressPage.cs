using System;
using Elnerex.CaptureTool.Properties;

namespace Elnerex.CaptureTool.Pages
{
    public partial class ProgressPage : Page
    {
        #region Methods

        /// <summary>
        /// The resource text replaces the label text set in the designer.
        /// </summary>
        public ProgressPage()
        {
            InitializeComponent();

            InitializeFromResources();
        }

        private void InitializeFromResources()
        {
            m_label.Text = Resources.SavingCapture;
        }

        #region Construnction methods

        /// <summary>
        /// Returns a new bitmap of the same size as the input, with the image turned about its
        /// centre by rotationAngle degrees; corners turned outside the bounds are clipped. The
        /// caller owns the result.
        /// </summary>
        private System.Drawing.Image RotateImage(System.Drawing.Image image, Single rotationAngle)
        {
            // Create a Bitmap object the same size as the original image:
            System.Drawing.Bitmap rotatedImage = new System.Drawing.Bitmap(image.Width, image.Height);
            // Create a Graphics object from the Bitmap:
            using(System.Drawing.Graphics graphicsHandle = System.Drawing.Graphics.FromImage(rotatedImage))
            {
                // Set the rotation point to the center in the matrix:
                graphicsHandle.TranslateTransform(rotatedImage.Width / 2f, rotatedImage.Height / 2f);
                // Rotate the image:
                graphicsHandle.RotateTransform(rotationAngle);
                // Restore the point of rotation to the upper-left corner:
                graphicsHandle.TranslateTransform(-(float) rotatedImage.Width / 2, -(float) rotatedImage.Height / 2);
                // Set the InterpolationMode to HighQualityBicubic so to ensure a high
                // quality image once it is transformed to the specified size:
                graphicsHandle.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                // Draw the image with its upper-left corner at point (0, 0):
                System.Drawing.Point point = new System.Drawing.Point(0, 0);
                graphicsHandle.DrawImage(image, point);
            }

            return rotatedImage;

        }

        #endregion

        #endregion

        #region Constants, variables

        /// <summary>
        /// At 24 frames per second and 7 degrees per frame, a full turn takes about 51 frames,
        /// roughly 2.1 seconds.
        /// </summary>
        private const int c_framePerSecond = 24;
        private const int c_rotateAngleStep = 7;

        #endregion
    }
}
