using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Elnerex.MmExcel.Properties;

namespace Elnerex.MmExcel
{
	/// <summary>
	/// The add-in's image assets (written from its callers): image strips of the resources cut into image lists at
	/// the ribbon's scale. The scale is the screen's DPI over 96, read when a wizard opens.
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

		internal static Size GetRibbonScaledSize(int size)
		{
			return GetRibbonScaledSize(new Size(size, size));
		}

		internal static float GetDpiScale(Control control)
		{
			using (Graphics graphics = control.CreateGraphics())
			{
				return graphics.DpiX / 96.0f;
			}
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

		internal static ImageList GetLevelCommandsSmallImages() => GetSmallImages(Resources.LevelCommands_16, Resources.LevelCommands_32, Resources.LevelCommands_32);

		internal static ImageList GetTextAlignmentsSmallImages() => GetSmallImages(Resources.TextAlignments_16, Resources.TextAlignments_32, Resources.TextAlignments_64);

		internal static ImageList GetTaskInfoSmallImages() => GetSmallImages(Resources.TaskInfoTab_16, Resources.TaskInfoTab_32, Resources.TaskInfoTab_64);

		internal static ImageList GetMapElementsSmallImages() => GetSmallImages(Resources.MapElementsTab_16, Resources.MapElementsTab_32, Resources.MapElementsTab_64);

		internal static ImageList GetPropertiesImages(int height, bool scale) => GetImages(height, scale, Resources.PropertyTab_16, Resources.PropertyTab_32, Resources.PropertyTab_64);

		internal static ImageList GetTagsImages(int height, bool scale) => GetImages(height, scale, Resources.TagTab_16, Resources.TagTab_32, Resources.TagTab_64);

		internal static ImageList GetNavigationCommandsImages(Size size, bool scale) => GetImages(size.Height, scale, Resources.NavigationButtons_16, Resources.NavigationButtons_20, Resources.NavigationButtons_40);

		internal static void Dispose()
		{
			s_ribbonScale = 1.0f;
		}

		private static ImageList GetSmallImages(Bitmap strip16, Bitmap strip32, Bitmap strip64)
		{
			return GetImages(GetRibbonScaledSize(new Size(16, 16)).Height, true, strip16, strip32, strip64);
		}

		/// <summary>Cuts the strip nearest the height into square images of that height.</summary>
		private static ImageList GetImages(int height, bool scale, params Bitmap[] strips)
		{
			Bitmap strip = strips[0];
			foreach (Bitmap candidate in strips)
			{
				if (candidate.Height <= height || strip.Height < height)
					strip = candidate;
			}
			var images = new ImageList { ColorDepth = ColorDepth.Depth32Bit, ImageSize = new Size(height, height) };
			int count = Math.Max(1, strip.Width / strip.Height);
			for (int i = 0; i < count; i++)
			{
				using (Bitmap part = strip.Clone(new Rectangle(i * strip.Height, 0, strip.Height, strip.Height), strip.PixelFormat))
				{
					images.Images.Add(scale ? GetScaledImage(part, images.ImageSize) : new Bitmap(part));
				}
			}
			return images;
		}
	}
}
