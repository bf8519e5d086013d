using System;
using System.Globalization;

namespace Elnerex.MmExcel
{
	/// <summary>
	/// The number extensions the add-in calls (written from their callers).
	/// </summary>
	internal static class NumberExtensions
	{
		/// <summary>The count of digits after the decimal point of the value as it is written ("1.25" gives 2).</summary>
		internal static int CalcDecimalCount(this double value)
		{
			string text = Math.Abs(value).ToString("R", CultureInfo.InvariantCulture);
			int exponent = text.IndexOf('E');
			if (exponent >= 0)
			{
				text = Math.Abs(value).ToString("F15", CultureInfo.InvariantCulture).TrimEnd('0');
			}
			int point = text.IndexOf('.');
			return point < 0 ? 0 : text.Length - point - 1;
		}
	}
}
