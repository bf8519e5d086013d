using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Elnerex.MmWordAddIn.Properties;

namespace Elnerex.MmWordAddIn.UI
{
    /// <summary>
    /// The wizard pages' image lists: one image per value of the page's images enum (TagsImages, TaskInfoImages, ...),
    /// at the ribbon's scale. The images are blank placeholders.
    /// </summary>
    internal static class ImageAssetsManager
    {
        internal static ImageList GetSmallImages(ImageType type) => GetImages(type, AssetsManager.GetRibbonScaledSize(new Size(16, 16)).Height, true);

        internal static ImageList GetImages(ImageType type, int height, bool scale)
        {
            var images = new ImageList { ColorDepth = ColorDepth.Depth32Bit, ImageSize = new Size(height, height) };
            int count = Enum.GetValues(ImagesEnum(type)).Length;
            for (int i = 0; i < count; i++)
            {
                images.Images.Add(scale ? AssetsManager.GetScaledImage(Resources.BlankImage, images.ImageSize) : new Bitmap(Resources.BlankImage));
            }
            return images;
        }

        private static Type ImagesEnum(ImageType type)
        {
            switch (type)
            {
                case ImageType.Tags:
                    return typeof(TagsImages);
                case ImageType.TaskInfo:
                    return typeof(TaskInfoImages);
                case ImageType.Properties:
                    return typeof(PropertiesImages);
                case ImageType.MapElements:
                    return typeof(MapElementsImages);
                default:
                    return typeof(AdditionalContentImages);
            }
        }
    }

    /// <summary>
    /// Scales images to the ribbon's scale (the screen's DPI over 96, read when a wizard opens); the same work as the
    /// Excel add-in's AssetsManager, whose image strips are its own.
    /// </summary>
    internal static class AssetsManager
    {
        private static float s_ribbonScale = 1.0f;

        internal static void InitRibbonScale(AddInLibrary.IApplication application)
        {
            using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
            {
                s_ribbonScale = Math.Max(1.0f, graphics.DpiX / 96.0f);
            }
        }

        internal static Size GetRibbonScaledSize(Size size)
        {
            return new Size((int)Math.Round(size.Width * s_ribbonScale), (int)Math.Round(size.Height * s_ribbonScale));
        }

        internal static Image GetScaledImage(Image image, Size size)
        {
            var scaled = new Bitmap(size.Width, size.Height);
            using (Graphics graphics = Graphics.FromImage(scaled))
            {
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphics.DrawImage(image, new Rectangle(Point.Empty, size));
            }
            return scaled;
        }
    }
}
