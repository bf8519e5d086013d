/*
 * Wraps an Aspose.Words font so the add-in can read and change run formatting through its own
 * Underline and FontSettings types. Simple properties pass straight through to the wrapped font.
 * Underline is translated in both directions by the two static mapping methods, and FontSettings
 * takes a snapshot or applies one back. The Apply and Reset methods copy formatting onto the
 * wrapped font from another font, from a named document style or from nothing; they report success
 * as a bool and log any exception through the optional Logger.
 */
using System;
using System.Drawing;
using Elnerex.AddInLibrary;
using Aspose.Words;

namespace Elnerex.MmWordAddIn.Data
{
	internal class Font
	{
		/// <summary>
		/// All reads and writes go to this library object, so changes made through the wrapper act
		/// on it directly.
		/// </summary>
		private Aspose.Words.Font m_rawFont;
		internal Font(Aspose.Words.Font font)
		{
			m_rawFont = font;
		}

		#region Properties

		internal ILogger Logger { get; set; }
		public bool Bold
		{
			get { return m_rawFont.Bold; }
			set { m_rawFont.Bold = value; }
		}

		public Color Color
		{
			get { return m_rawFont.Color; }
			set { m_rawFont.Color = value; }
		}

		public bool Italic
		{
			get { return m_rawFont.Italic; }
			set { m_rawFont.Italic = value; }
		}

		public string Name
		{
			get { return m_rawFont.Name; }
			set { m_rawFont.Name = value; }
		}

		public double Size
		{
			get { return m_rawFont.Size; }
			set { m_rawFont.Size = value; }
		}

		public bool StrikeThrough
		{
			get { return m_rawFont.StrikeThrough; }
			set { m_rawFont.StrikeThrough = value; }
		}

		public bool Hidden
		{
			get { return m_rawFont.Hidden; }
			set { m_rawFont.Hidden = value; }
		}

		/// <summary>
		/// Converts on every read and write; a library value with no mapping reads back as Single.
		/// </summary>
		public Underline Underline
		{
			get { return ToUnderline(m_rawFont.Underline); }
			set { m_rawFont.Underline = ToAsposeUnderline(value); }
		}

		public int LocaleId
		{
			get { return m_rawFont.LocaleId; }
			set { m_rawFont.LocaleId = value; }
		}

		/// <summary>
		/// Reading builds a new snapshot each time, or returns null if building it throws. Writing
		/// applies only the parts the snapshot has set (see ApplyFontSettings), so writing back a
		/// snapshot does not clear attributes it leaves empty.
		/// </summary>
		public FontSettings FontSettings
		{
			get { return GetFontSettings(); }
			set { ApplyFontSettings(value); }
		}
		#endregion
		
		#region Methods

		/// <summary>
		/// Returns false and logs if ClearFormatting throws.
		/// </summary>
		public bool ResetFormatting()
		{
			bool resetFormattingResult = true;
			try
			{
				m_rawFont.ClearFormatting();
			}
			catch (Exception exp)
			{
				resetFormattingResult = false;
				Logger?.LogException(exp);
			}

			return resetFormattingResult;
		}

		/// <summary>
		/// Finds the style by name in the document that owns this font's style and copies that
		/// style's font attributes here through ApplyRawFont. Any exception, from the lookup or the
		/// copy, is logged and gives false, and attributes copied before the failure stay applied.
		/// </summary>
		public bool ApplyParagraphStyle(string styleName)
		{
			bool applyStyleResult = false;
			try
			{
				var paragraphFont = m_rawFont.Style.Document.Styles[styleName].Font;
				ApplyRawFont(paragraphFont);
				applyStyleResult = true;
			}
			catch (Exception exp)
			{
				Logger?.LogException(exp);
			}

			return applyStyleResult;
		}

		/// <summary>
		/// A null srcFont throws when its raw font is read, which is caught, logged and reported as
		/// false.
		/// </summary>
		public bool ApplyFont(Font srcFont)
		{
			bool applyFontResult = false;
			try
			{
				ApplyRawFont(srcFont.m_rawFont);
				applyFontResult = true;
			}
			catch (Exception exp)
			{
				Logger?.LogException(exp);
			}

			return applyFontResult;
		}

		/// <summary>
		/// Copies a fixed list of attributes, including all five name variants and the highlight
		/// and underline colors, without checking whether they are set. The identity check skips
		/// the copy when the source is the wrapped font itself. Attributes not in the list keep
		/// their current values.
		/// </summary>
		private void ApplyRawFont(Aspose.Words.Font rawFont)
		{
			if (m_rawFont != rawFont)
			{
				m_rawFont.Name = rawFont.Name;
				m_rawFont.NameAscii = rawFont.NameAscii;
				m_rawFont.NameBi = rawFont.NameBi;
				m_rawFont.NameFarEast = rawFont.NameFarEast;
				m_rawFont.NameOther = rawFont.NameOther;
				m_rawFont.AllCaps = rawFont.AllCaps;
				m_rawFont.Bold = rawFont.Bold;
				m_rawFont.Color = rawFont.Color;
				m_rawFont.StrikeThrough = rawFont.StrikeThrough;
				m_rawFont.DoubleStrikeThrough = rawFont.DoubleStrikeThrough;
				m_rawFont.HighlightColor = rawFont.HighlightColor;
				m_rawFont.Italic = rawFont.Italic;
				m_rawFont.ItalicBi = rawFont.ItalicBi;
				m_rawFont.Hidden = rawFont.Hidden;
				m_rawFont.Size = rawFont.Size;
				m_rawFont.Underline = rawFont.Underline;
				m_rawFont.UnderlineColor = rawFont.UnderlineColor;
				m_rawFont.LocaleId = rawFont.LocaleId;
			}
		}

		/// <summary>
		/// Returns null, after logging, when the snapshot cannot be built.
		/// </summary>
		private FontSettings GetFontSettings()
		{
			FontSettings result = null;
			try
			{
				result = new FontSettings(m_rawFont);
			}
			catch (Exception exp)
			{
				Logger?.LogException(exp);
			}

			return result;
		}

		/// <summary>
		/// Name, Bold, Color, the strike, italic and hidden flags, Size and Underline are always
		/// written. The alternate names, AllCaps, the underline and highlight colors and LocaleId
		/// are written only when set: non-empty, non-null, not default(Color) and non-zero.
		/// Example: a snapshot with LocaleId 0 keeps the font's current locale. A null argument or
		/// a failing setter is logged, and assignments already made stay.
		/// </summary>
		private void ApplyFontSettings(FontSettings fontSettings)
		{
			try
			{
				m_rawFont.Name = fontSettings.Name;
				if (!string.IsNullOrEmpty(fontSettings.NameAscii))
					m_rawFont.NameAscii = fontSettings.NameAscii;
				if (!string.IsNullOrEmpty(fontSettings.NameBi))
					m_rawFont.NameBi = fontSettings.NameBi;
				if (!string.IsNullOrEmpty(fontSettings.NameFarEast))
					m_rawFont.NameFarEast = fontSettings.NameFarEast;
				if (!string.IsNullOrEmpty(fontSettings.NameOther))
					m_rawFont.NameOther = fontSettings.NameOther;
				if (fontSettings.AllCaps != null)
					m_rawFont.AllCaps = fontSettings.AllCaps.Value;
				m_rawFont.Bold = fontSettings.Bold;
				m_rawFont.Color = fontSettings.Color;
				m_rawFont.StrikeThrough = fontSettings.StrikeThrough;
				m_rawFont.DoubleStrikeThrough = fontSettings.DoubleStrikeThrough;
				m_rawFont.Italic = fontSettings.Italic;
				m_rawFont.ItalicBi = fontSettings.ItalicBi;
				m_rawFont.Hidden = fontSettings.Hidden;
				m_rawFont.Size = fontSettings.Size;
				m_rawFont.Underline = ToAsposeUnderline(fontSettings.Underline);
				if (fontSettings.UnderlineColor != default(Color))
				{
					m_rawFont.UnderlineColor = fontSettings.UnderlineColor;
				}
				if (fontSettings.HighlightColor != default(Color))
				{
					m_rawFont.HighlightColor = fontSettings.HighlightColor;
				}
				if (fontSettings.LocaleId != 0)
				{
					m_rawFont.LocaleId = fontSettings.LocaleId;
				}
			}
			catch (Exception exp)
			{
				Logger?.LogException(exp);
			}
		}

		#endregion

		/// <summary>
		/// Maps each library style to the member of the same name. None keeps the initial None, and
		/// any unlisted value becomes Single rather than None.
		/// </summary>
		internal static Underline ToUnderline(Aspose.Words.Underline underline)
		{
			Underline resultUnderline = Underline.None;
			switch (underline)
			{
				case Aspose.Words.Underline.None:
					break;
				case Aspose.Words.Underline.Single:
					resultUnderline = Underline.Single;
					break;
				case Aspose.Words.Underline.Words:
					resultUnderline = Underline.Words;
					break;
				case Aspose.Words.Underline.Double:
					resultUnderline = Underline.Double;
					break;
				case Aspose.Words.Underline.Dotted:
					resultUnderline = Underline.Dotted;
					break;
				case Aspose.Words.Underline.Thick:
					resultUnderline = Underline.Thick;
					break;
				case Aspose.Words.Underline.Dash:
					resultUnderline = Underline.Dash;
					break;
				case Aspose.Words.Underline.DashLong:
					resultUnderline = Underline.DashLong;
					break;
				case Aspose.Words.Underline.DotDash:
					resultUnderline = Underline.DotDash;
					break;
				case Aspose.Words.Underline.DotDotDash:
					resultUnderline = Underline.DotDotDash;
					break;
				case Aspose.Words.Underline.Wavy:
					resultUnderline = Underline.Wavy;
					break;
				case Aspose.Words.Underline.DottedHeavy:
					resultUnderline = Underline.DottedHeavy;
					break;
				case Aspose.Words.Underline.DashHeavy:
					resultUnderline = Underline.DashHeavy;
					break;
				case Aspose.Words.Underline.DashLongHeavy:
					resultUnderline = Underline.DashLongHeavy;
					break;
				case Aspose.Words.Underline.DotDashHeavy:
					resultUnderline = Underline.DotDashHeavy;
					break;
				case Aspose.Words.Underline.DotDotDashHeavy:
					resultUnderline = Underline.DotDotDashHeavy;
					break;
				case Aspose.Words.Underline.WavyHeavy:
					resultUnderline = Underline.WavyHeavy;
					break;
				case Aspose.Words.Underline.WavyDouble:
					resultUnderline = Underline.WavyDouble;
					break;
				default:
					resultUnderline = Underline.Single;
					break;
			}

			return resultUnderline;
		}

		/// <summary>
		/// Mirror of ToUnderline: same-name mapping, None stays None, and any unlisted value
		/// becomes the library's Single.
		/// </summary>
		internal static Aspose.Words.Underline ToAsposeUnderline(Underline underline)
		{
			Aspose.Words.Underline asposeUnderline = Aspose.Words.Underline.None;
			switch (underline)
			{
				case Underline.None:
					break;
				case Underline.Single:
					asposeUnderline = Aspose.Words.Underline.Single;
					break;
				case Underline.Words:
					asposeUnderline = Aspose.Words.Underline.Words;
					break;
				case Underline.Double:
					asposeUnderline = Aspose.Words.Underline.Double;
					break;
				case Underline.Dotted:
					asposeUnderline = Aspose.Words.Underline.Dotted;
					break;
				case Underline.Thick:
					asposeUnderline = Aspose.Words.Underline.Thick;
					break;
				case Underline.Dash:
					asposeUnderline = Aspose.Words.Underline.Dash;
					break;
				case Underline.DashLong:
					asposeUnderline = Aspose.Words.Underline.DashLong;
					break;
				case Underline.DotDash:
					asposeUnderline = Aspose.Words.Underline.DotDash;
					break;
				case Underline.DotDotDash:
					asposeUnderline = Aspose.Words.Underline.DotDotDash;
					break;
				case Underline.Wavy:
					asposeUnderline = Aspose.Words.Underline.Wavy;
					break;
				case Underline.DottedHeavy:
					asposeUnderline = Aspose.Words.Underline.DottedHeavy;
					break;
				case Underline.DashHeavy:
					asposeUnderline = Aspose.Words.Underline.DashHeavy;
					break;
				case Underline.DashLongHeavy:
					asposeUnderline = Aspose.Words.Underline.DashLongHeavy;
					break;
				case Underline.DotDashHeavy:
					asposeUnderline = Aspose.Words.Underline.DotDashHeavy;
					break;
				case Underline.DotDotDashHeavy:
					asposeUnderline = Aspose.Words.Underline.DotDotDashHeavy;
					break;
				case Underline.WavyHeavy:
					asposeUnderline = Aspose.Words.Underline.WavyHeavy;
					break;
				case Underline.WavyDouble:
					asposeUnderline = Aspose.Words.Underline.WavyDouble;
					break;
				default:
					asposeUnderline = Aspose.Words.Underline.Single;
					break;
			}

			return asposeUnderline;
		}
	}
}
