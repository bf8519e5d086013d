/*
 * Parses a spreadsheet number-format string into up to four section descriptions (positive,
 * negative, zero and text), and builds such strings back from a decimal-place count or a currency
 * description. A constructor passes the text to Build. Build splits it on unquoted, unescaped
 * semicolons through GetSectionsFormats, runs BuildSection on each piece, and stores the pieces
 * under SectionType keys in m_formats, which the four properties read. BuildSection calls
 * ParseZones to mark quoted text, escapes, bracket scopes, repeat and space markers, and the span
 * of digit or date symbols; the later helpers take their positions from that zone list. From the
 * zones it chooses a date, percentage, currency or plain numeric result and derives decimal places
 * and where the currency symbol sits. The static Build* helpers work the other way and emit format
 * text with '.' as the decimal separator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LinqToLists;

namespace Elnerex.IO.Grid.Excel
{
  /// <summary>
  /// Holds the parsed sections of one format string; m_formats is assigned only in the
  /// constructors, so an instance reflects the text it was created with.
  /// </summary>
  internal class ExcelCellFormat
  {
    /// <summary>
    /// Only the numeric, currency and percentage members get text in GetPredefinedFormatText.
    /// General, the date and time members and Text map to an empty string, which parses to a single
    /// empty section with no value zone.
    /// </summary>
    internal enum PredefinedFormats
    {
      General = 0,

      Numeric = 1,

      Numeric2Decimals = 2,

      Currency = 5,

      CurrencyRed = 6,

      Currency2Decimals = 7,

      CurrencyRed2Decimals = 8,

      Percentage = 9,

      Percentage2Decimals = 10,

      DateOnly = 14,

      TimeOnly = 20,

      TimeWithSecondsOnly = 21,

      DateAndTime = 22,

      Text = 49
    }

    /// <summary>
    /// Base result, and the whole result when a section has no value zone, such as pure literal
    /// text or an empty section; BuildSection sets Format to the section text in every branch.
    /// </summary>
    internal class SectionFormat
    {
      internal string Format { get; set; } = string.Empty;
    }

    /// <summary>
    /// Result for a section with a recognised currency symbol. Because this nested type is also
    /// named CurrencyFormat, the data-layer type has to be written fully qualified here. Prefix,
    /// Value and Suffix split Format around the value zone.
    /// </summary>
    internal class CurrencyFormat : SectionFormat
    {
      internal string Prefix { get; set; } = string.Empty;
      internal string Suffix { get; set; } = string.Empty;
      internal string Value { get; set; } = string.Empty;
      internal string Symbol { get; set; } = Elnerex.Data.CurrencyFormat.DefaultCurrencySymbol;
      internal int DecimalPlaces { get; set; } = Elnerex.Data.CurrencyFormat.DefaultDecimalPlaces;
      internal Elnerex.Data.PositiveCurrencyRepresentation PositiveRepresentation { get; set; } = Elnerex.Data.CurrencyFormat.DefaultPositiveRepresentation;
      internal Elnerex.Data.NegativeCurrencyRepresentation NegativeRepresentation { get; set; } = Elnerex.Data.CurrencyFormat.DefaultNegativeRepresentation;
    }

    /// <summary>
    /// DecimalPlaces counts only '0' placeholders after the decimal point, so "0.0#" gives 1 and
    /// "#,##0" gives 0.
    /// </summary>
    internal class NumericFormat : SectionFormat
    {
      internal string Prefix { get; set; } = string.Empty;
      internal string Suffix { get; set; } = string.Empty;
      internal string Value { get; set; } = string.Empty;
      internal int DecimalPlaces { get; set; }
    }

    /// <summary>
    /// Chosen when an unquoted '%' is present; it adds no members, so it differs from NumericFormat
    /// only by its type.
    /// </summary>
    internal class PercentageFormat : NumericFormat { }

    /// <summary>
    /// Chosen when the value text begins with a date or time letter; no decimal or symbol data is
    /// derived for it.
    /// </summary>
    internal class DateAndTimeFormat : SectionFormat
    {
      internal string Prefix { get; set; } = string.Empty;
      internal string Suffix { get; set; } = string.Empty;
      internal string Value { get; set; } = string.Empty;
    }

    /// <summary>
    /// Keys for m_formats, numbered in the order the sections appear in the format string; Text is
    /// the fourth section.
    /// </summary>
    internal enum SectionType
    {
      Positive = 0,

      Negative = 1,

      Zero = 2,

      Text = 3
    }

    /// <summary>
    /// Span of character positions with both ends inclusive; (-1, -1) marks "not found", and a
    /// start past the end also counts as invalid.
    /// </summary>
    private struct Range
    {
      internal Range(int startPos, int endPos)
      {
        StartPos = startPos;
        EndPos = endPos;
      }

      internal int StartPos { get; set; }

      internal int EndPos { get; set; }

      /// <summary>
      /// Inclusive length: positions 3 to 5 give 3.
      /// </summary>
      internal int Length => EndPos - StartPos + 1;

      internal bool IsValid => StartPos >= 0 && EndPos >= StartPos;

      /// <summary>
      /// Empty covers the single position 0 and reports IsValid as true, so it cannot serve as a
      /// not-found marker; Invalid serves that role.
      /// </summary>
      internal static Range Empty => new Range(0, 0);
      internal static Range Invalid => new Range(-1, -1);

      /// <summary>
      /// The result also covers any gap between the inputs: (1, 2) and (5, 6) give (1, 6).
      /// </summary>
      internal static Range Union(Range r1, Range r2)
      {
        return new Range(Math.Min(r1.StartPos, r2.StartPos), Math.Max(r1.EndPos, r2.EndPos));
      }

      internal bool InRange(int pos)
      {
        return pos >= StartPos && pos <= EndPos;
      }
    }

    /// <summary>
    /// Value is the span of digit or date symbols. The other kinds are literal or control parts
    /// that the value and symbol searches skip.
    /// </summary>
    internal enum ZoneType
    {
      Value = 0,

      Quotation = 1,

      Scope = 2,

      EscapedSymbol = 3,

      RepeatedSymbol = 4,

      SpaceSymbol = 5
    }

    /// <summary>
    /// Starts invalid, so an unset zone never contains a position.
    /// </summary>
    private class Zone
    {
      internal ZoneType Type { get; set; }
      internal Range Range { get; set; } = Range.Invalid;
    }

    /// <summary>
    /// CalcCurrencyRepresentation starts with BeforeValue true and UseSpace false, and only its
    /// outside-value branch can set UseSpace.
    /// </summary>
    private struct CurrencySymbolRepresentation
    {
      internal bool BeforeValue { get; set; }
      internal bool UseSpace { get; set; }
    }

    #region Constructors

    /// <summary>
    /// If an exception occurs while the text is split, no sections are produced, and then all four
    /// section properties return null.
    /// </summary>
    internal ExcelCellFormat(string customFormat)
    {
      m_formats = Build(customFormat);
    }

    /// <summary>
    /// A member without text in GetPredefinedFormatText yields one empty section, shared by all
    /// four properties.
    /// </summary>
    internal ExcelCellFormat(PredefinedFormats predefinedFormat)
    {
      m_formats = Build(GetPredefinedFormatText(predefinedFormat));
    }

    #endregion

    #region Properties

    /// <summary>
    /// Returns null only when no section was parsed; otherwise Build fills all four keys.
    /// </summary>
    internal SectionFormat PositiveFormat => m_formats.GetValueOrDefault(SectionType.Positive, null);

    internal SectionFormat NegativeFormat => m_formats.GetValueOrDefault(SectionType.Negative, null);

    internal SectionFormat ZeroFormat => m_formats.GetValueOrDefault(SectionType.Zero, null);

    internal SectionFormat TextFormat => m_formats.GetValueOrDefault(SectionType.Text, null);

    #endregion

    #region Internal STATIC methods

    /// <summary>
    /// Emits a placeholder with the requested number of fixed decimals: 2 gives "0.00", while 0 or
    /// a negative count gives "0".
    /// </summary>
    internal static string BuildCustomRealFormat(int decimalPlaces)
    {
      // US decimal separator is expected
      return decimalPlaces > 0 ? $"0.{new string('0', decimalPlaces)}" : "0";
    }

    /// <summary>
    /// Same as BuildCustomRealFormat with a trailing percent sign: 2 gives "0.00%" and 0 gives
    /// "0%".
    /// </summary>
    internal static string BuildCustomPercentageFormat(int decimalPlaces)
    {
      // US decimal separator is expected
      return decimalPlaces > 0 ? $"0.{new string('0', decimalPlaces)}%" : "0%";
    }

    /// <summary>
    /// Joins a positive and a negative section with ';'. For example, symbol "$", DecimalPaces 2,
    /// SymbolNumber and SignSymbolNumber give "$0.00;-$0.00". The symbol text is inserted as given,
    /// without quoting.
    /// </summary>
    internal static string BuildCustomCurrencyFormat(Elnerex.Data.CurrencyFormat format)
    {
      // US decimal separator is expected
      string value = BuildCustomRealFormat(format.DecimalPaces);
      string positive = BuildCurrencyPositiveSectionFormat(format.PositiveRepresentation, format.Symbol, value);
      string negative = BuildCurrencyNegativeSectionFormat(format.NegativeRepresentation, format.Symbol, value);

      return $"{positive};{negative}";
    }
    #endregion

    #region Private STATIC methods

    /// <summary>
    /// Assigns the parsed sections to keys by how many there are. Every case with at least one
    /// section fills all four keys.
    /// </summary>
    private static IDictionary<SectionType, SectionFormat> Build(string customFormat)
    {
      var formats = new Dictionary<SectionType, SectionFormat>();
      var sectionFormats = GetSectionsFormats(customFormat);
      // Buid an format for section
      int sectionCount = sectionFormats.Count();
      switch (sectionCount)
      {
        // One section serves every kind of value, and the same instance is stored under all four
        // keys.
        case 1:
          {
            var format = BuildSection(sectionFormats.ElementAt(0));
            formats.Add(SectionType.Positive, format);
            formats.Add(SectionType.Negative, format);
            formats.Add(SectionType.Zero, format);
            formats.Add(SectionType.Text, format);
          }
          break;
        // With two sections, zero and text values reuse the positive section.
        case 2:
          {
            var positiveFormat = BuildSection(sectionFormats.ElementAt(0));
            var negativeFormat = BuildSection(sectionFormats.ElementAt(1));
            formats.Add(SectionType.Positive, positiveFormat);
            formats.Add(SectionType.Negative, negativeFormat);
            formats.Add(SectionType.Zero, positiveFormat);
            formats.Add(SectionType.Text, positiveFormat);
          }
          break;
        // With three sections, text values reuse the zero section.
        case 3:
          {
            var positiveFormat = BuildSection(sectionFormats.ElementAt(0));
            var negativeFormat = BuildSection(sectionFormats.ElementAt(1));
            var zeroFormat = BuildSection(sectionFormats.ElementAt(2));
            formats.Add(SectionType.Positive, positiveFormat);
            formats.Add(SectionType.Negative, negativeFormat);
            formats.Add(SectionType.Zero, zeroFormat);
            formats.Add(SectionType.Text, zeroFormat);
          }
          break;
        // Reached only when GetSectionsFormats caught an exception, because a split that completes
        // adds at least one piece, even an empty one.
        case 0:
          // formats should be empty
          break;
        // With four or more sections, only the first four are used and any further ones are
        // ignored.
        default:
          {
            var positiveFormat = BuildSection(sectionFormats.ElementAt(0));
            var negativeFormat = BuildSection(sectionFormats.ElementAt(1));
            var zeroFormat = BuildSection(sectionFormats.ElementAt(2));
            var textFormat = BuildSection(sectionFormats.ElementAt(3));
            formats.Add(SectionType.Positive, positiveFormat);
            formats.Add(SectionType.Negative, negativeFormat);
            formats.Add(SectionType.Zero, zeroFormat);
            formats.Add(SectionType.Text, textFormat);
          }
          break;
      }
      return formats;
    }

    /// <summary>
    /// Decides the section kind in a fixed order. With no value zone the result is a plain
    /// SectionFormat. Otherwise a date letter at the start of the value text wins, then an unquoted
    /// '%', then any currency symbol, with numeric as the fallback. So "0.00% $" becomes a
    /// percentage, not a currency.
    /// </summary>
    private static SectionFormat BuildSection(string sectionFormat)
    {
      SectionFormat resultFormat = null;

      var zones = ParseZones(sectionFormat);
      var valueZone = zones.FirstOrDefault(z => z.Type == ZoneType.Value);
      if(valueZone != null)
      {
        if (IsDateValue(sectionFormat, valueZone))
        {
          resultFormat = new DateAndTimeFormat
          {
            Format = sectionFormat,
            Value = GetValueFormat(sectionFormat, valueZone),
            Prefix = GetPrefixFormat(sectionFormat, valueZone),
            Suffix = GetSuffixFormat(sectionFormat, valueZone)
          };
        }
        else if (FindPercentageSymbol(sectionFormat, zones) >= 0)
        {
          int decimalPlaces = CalcDecimalPlaces(sectionFormat, zones);

          resultFormat = new PercentageFormat
          {
            Format = sectionFormat,
            Value = GetValueFormat(sectionFormat, valueZone),
            Prefix = GetPrefixFormat(sectionFormat, valueZone),
            Suffix = GetSuffixFormat(sectionFormat, valueZone),
            DecimalPlaces = decimalPlaces
          };
        }
        else
        {
          // Dollar signs, [$...] scopes and known symbols inside literals all compete here, and
          // the leftmost one wins.
          var currencySymbolRange = FindCurrencySymbol(sectionFormat, zones);
          if (currencySymbolRange.IsValid)
          {
            // For example, in "[$EUR-407]#,##0" the range is (2, 4), so Symbol becomes "EUR".
            string currencySymbol = sectionFormat.Substring(currencySymbolRange.StartPos, currencySymbolRange.Length);
            int decimalPlaces = CalcDecimalPlaces(sectionFormat, zones);
            var positiveRepresentation = CalcPositiveCurrencyRepresentation(sectionFormat, zones, currencySymbolRange);
            var negativeRepresentation = CalcNegativeCurrencyRepresentation(sectionFormat, zones, currencySymbolRange);

            resultFormat = new CurrencyFormat
            {
              Format = sectionFormat,
              Value = GetValueFormat(sectionFormat, valueZone),
              Prefix = GetPrefixFormat(sectionFormat, valueZone),
              Suffix = GetSuffixFormat(sectionFormat, valueZone),
              Symbol = currencySymbol,
              DecimalPlaces = decimalPlaces,
              PositiveRepresentation = positiveRepresentation,
              NegativeRepresentation = negativeRepresentation
            };
          }
          else
          {
            int decimalPlaces = CalcDecimalPlaces(sectionFormat, zones);
            resultFormat = new NumericFormat
            {
              Format = sectionFormat,
              Value = GetValueFormat(sectionFormat, valueZone),
              Prefix = GetPrefixFormat(sectionFormat, valueZone),
              Suffix = GetSuffixFormat(sectionFormat, valueZone),
              DecimalPlaces = decimalPlaces
            };
          }
        }
      }
      else
      {
        // No digit or date symbol lies outside the literal zones, as in a section made only of
        // quoted text or an empty section, so only the raw text is kept.
        resultFormat = new SectionFormat
        {
          Format = sectionFormat
        };
      }

      return resultFormat;
    }

    #endregion

    #region Private STATIC methods - Parsing

    /// <summary>
    /// Splits at each separator that FindSectionSeparator returns and always adds the remaining
    /// tail. So "0;" gives "0" and an empty second section, and "" gives one empty section.
    /// </summary>
    private static IEnumerable<string> GetSectionsFormats(string customFormat)
    {
      var result = new List<string>();
      try
      {
        // format can contain a few sections. Search section separator
        int startPos = 0;
        int separatorPos = 0;
        while (separatorPos >= 0)
        {
          separatorPos = FindSectionSeparator(customFormat, startPos);
          // A negative separator means no further separators, so the rest of the string is taken.
          result.Add(customFormat.Substring(startPos, separatorPos >= 0 ? separatorPos - startPos : customFormat.Length - startPos));
          // When no separator was found this becomes 0, but the loop condition then ends the walk.
          startPos = separatorPos + 1;
        }
      }
      catch (Exception) { }
      return result;
    }

    /// <summary>
    /// Returns the absolute index of the first ';' at or after startPos that is outside double
    /// quotes and not escaped by a backslash, or -1. For the text "a;b";0, including its quotes,
    /// the result is 5, because the first ';' sits inside the quotes.
    /// </summary>
    private static int FindSectionSeparator(string customFormat, 
      int startPos = 0)
    {
      bool quotation = false;
      bool escaped = false;
      // Positions seen by the lambda are relative to startPos and are shifted back on return.
      int pos = customFormat.Skip(startPos).FindIndex(ch =>
      {
        bool result = false;
        switch (ch)
        {
          case ';':
            result = !escaped && !quotation;
            break;
          // An unescaped quote toggles quoted mode, then falls into default, which clears the
          // escape flag.
          case '\"':
            if (!escaped)
              quotation = !quotation;
            goto default;
          default:
            // Outside quotes, successive backslashes flip the flag, so two backslashes cancel and
            // a following ';' still splits. Inside quotes, a backslash never escapes.
            if(ch == '\\')
              escaped = quotation ? false : !escaped;
            else
              escaped = false;
            break;
        }
        return result;
      });
      return pos < 0 ? -1 : pos + startPos;
    }

    /// <summary>
    /// Builds the zone list in two passes. The first pass marks literal and control zones. The
    /// second gathers the span of value symbols that fall outside those zones into one Value zone.
    /// An unterminated quote or bracket adds no zone, so its contents stay visible to the second
    /// pass.
    /// </summary>
    private static IEnumerable<Zone> ParseZones(string sectionFormat, int startPos = 0)
    {
      var zones = new List<Zone>();

      // specific zones
      {
        // Only one marker is open at a time: each case defers to default while another marker is
        // pending, so, for example, a '*' inside quotes is plain text.
        bool quotation = false;
        bool scope = false;
        bool escaped = false;
        bool repeater = false;
        bool space = false;
        int start = -1;
        int end = -1;
        sectionFormat.Skip(startPos).ForEach((ch, pos) =>
        {
          switch (ch)
          {
            // A backslash opens an escape zone that ends at the next character. A second backslash
            // right after it closes the zone through default, so two backslashes form one
            // two-character zone.
            case '\\':
              if (quotation || scope || repeater || space || escaped)
                goto default;
              escaped = true;
              start = startPos + pos;
              break;
            // An underscore opens a zone that ends at the next character;
            // CalcCurrencyRepresentation later reads such a zone as a space.
            case '_':
              if (quotation || scope || repeater || escaped || space)
                goto default;
              space = true;
              start = startPos + pos;
              break;
            // Brackets outside quotes form a Scope zone from '[' to the next ']'. A stray ']' with
            // no open scope is ignored, and a '[' inside a scope keeps it open.
            case '[':
            case ']':
              if (quotation || escaped || repeater || space)
                goto default;
              if (!scope)
              {
                scope = ch == '[';
                if (scope)
                  start = startPos + pos;
              }
              else
              {
                scope = ch != ']';
                if (!scope)
                {
                  end = startPos + pos;
                  zones.Add(new Zone { Type = ZoneType.Scope, Range = new Range(start, end) });
                }
              }
              break;
            // A '*' opens a repeat zone covering itself and the next character.
            case '*':
              if (quotation || scope || escaped || space || repeater)
                goto default;
              repeater = true;
              start = startPos + pos;
              break;
            // The Quotation zone includes both quote characters.
            case '\"':
              if (scope || escaped || repeater || space)
                goto default;
              if (!quotation)
              {
                quotation = true;
                start = startPos + pos;
              }
              else
              {
                quotation = false;
                end = startPos + pos;
                zones.Add(new Zone { Type = ZoneType.Quotation, Range = new Range(start, end) });
              }
              break;
            // Any ordinary character, or a special one deferred here, closes whichever
            // single-character marker is pending and ends that zone at this position.
            default:
              if (escaped)
              {
                escaped = false;
                end = startPos + pos;
                zones.Add(new Zone { Type = ZoneType.EscapedSymbol, Range = new Range(start, end) });
              }
              if (repeater)
              {
                repeater = false;
                end = startPos + pos;
                zones.Add(new Zone { Type = ZoneType.RepeatedSymbol, Range = new Range(start, end) });
              }
              if (space)
              {
                space = false;
                end = startPos + pos;
                zones.Add(new Zone { Type = ZoneType.SpaceSymbol, Range = new Range(start, end) });
              }
              break;
          }
        });
      }

      // parse value zone    
      {
        // Both ranges start invalid and are captured by the lambda, so its updates persist. Each
        // keeps the first and last position of its kind, and anything between them, literals
        // included, ends up inside the span.
        var digitRange = Range.Invalid;
        var dateRange = Range.Invalid;
        sectionFormat.Skip(startPos).ForEach((ch, pos) =>
        {
          pos += startPos;
          // ',' and '.' count as value symbols, so thousands and decimal separators join the digit
          // span.
          if (c_digitSymbols.Any(c => c == ch))
          {
            if (zones.All(z => !z.Range.InRange(pos)))
            {
              digitRange.EndPos = pos;
              if (digitRange.StartPos < 0)
                digitRange.StartPos = pos;
            }
          }
          else if (c_dateSymbols.Any(c => c == ch) && zones.All(z => !z.Range.InRange(pos)))
          {
            dateRange.EndPos = pos;
            if (dateRange.StartPos < 0)
              dateRange.StartPos = pos;
          }
        });
        // If both kinds appear, the zone covers both: in "0.0 hh" the digit span (0, 2) and the
        // date span (4, 5) give (0, 5).
        if (digitRange.IsValid || dateRange.IsValid)
        {
          var range = digitRange.IsValid && dateRange.IsValid ? Range.Union(digitRange, dateRange) : digitRange.IsValid ? digitRange : dateRange;
          var zone = new Zone { Type = ZoneType.Value, Range = range };
          // Every caller finds the value zone by its Type, so its place in the list does not
          // affect them.
          int posToInsert = zones.FindIndex(z => z.Range.StartPos > range.StartPos);
          if (posToInsert < 0 && zones.Count > 0)
            posToInsert = 0;
          if (posToInsert >= 0)
            zones.Insert(posToInsert, zone);
          else
            zones.Add(zone);
        }
      }

      return zones;
    } 

    #endregion

    #region Private STATIC methods

    /// <summary>
    /// For example, in "[Red]$-#,##0" the value zone is (7, 11), and this returns "#,##0".
    /// </summary>
    private static string GetValueFormat(string sectionFormat, Zone valueZone)
    {
      return sectionFormat.Substring(valueZone.Range.StartPos, valueZone.Range.Length);
    }

    /// <summary>
    /// Everything left of the value zone, which is "[Red]$-" in that example; empty when the zone
    /// starts at 0.
    /// </summary>
    private static string GetPrefixFormat(string sectionFormat, Zone valueZone)
    {
      return valueZone.Range.StartPos > 0 ?
             sectionFormat.Substring(0, valueZone.Range.StartPos) : string.Empty;
    }

    /// <summary>
    /// Everything right of the value zone, empty when the zone reaches the last character: "0.00%"
    /// gives "%" and "0.00" gives an empty suffix.
    /// </summary>
    private static string GetSuffixFormat(string sectionFormat, Zone valueZone)
    {
      int length = sectionFormat.Length;
      return valueZone.Range.EndPos < length - 1 ?
             sectionFormat.Substring(valueZone.Range.EndPos + 1) :
             string.Empty;
    }

    /// <summary>
    /// Only the first character of the value text decides, so "0.0 hh" counts as numeric while "hh
    /// 0" counts as date.
    /// </summary>
    private static bool IsDateValue(string sectionFormat, Zone valueZone)
    {
      var valueFormat = GetValueFormat(sectionFormat, valueZone);
      return !string.IsNullOrEmpty(valueFormat) ?
             c_dateSymbols.Contains(valueFormat[0]) :
             false;
    }

    /// <summary>
    /// Returns the position of a '%' that lies outside every literal or control zone (a position
    /// inside the value zone is allowed), or -1 when none qualifies.
    /// </summary>
    private static int FindPercentageSymbol(string sectionFormat, IEnumerable<Zone> zones)
    {
      int res = -1;
      sectionFormat.ForEach((ch, pos) =>
      {
        var isMatched = ch == '%' && zones.All(z => (!z.Range.InRange(pos) || z.Type == ZoneType.Value));
        if (isMatched)
          res = pos;
        return !isMatched;
      });
      return res;
    }

    /// <summary>
    /// Takes one candidate from each finder, drops the invalid ones and returns the one with the
    /// smallest start, or Invalid. In "[$EUR-407]$0" the scoped symbol at 2 beats the dollar sign
    /// at 10.
    /// </summary>
    private static Range FindCurrencySymbol(string sectionFormat, IEnumerable<Zone> zones)
    {
      // search the most left symbol
      return (new[]
      {
        FindDirrectDollarCurrencySymbol(sectionFormat, zones),
        FindCurrencyScopedSymbol(sectionFormat, zones),
        FindPredefinedCurrencySymbol(sectionFormat, zones)
      })
        .Where(r => r.IsValid)
        .OrderBy(r => r.StartPos)
        .DefaultIfEmpty(Range.Invalid)
        .First();
    }

    /// <summary>
    /// Returns a single-character range at a '$' outside literal and control zones, so a dollar
    /// sign inside quotes or brackets is not found here.
    /// </summary>
    private static Range FindDirrectDollarCurrencySymbol(string sectionFormat, IEnumerable<Zone> zones)
    {
      Range res = Range.Invalid;
      sectionFormat.ForEach((ch, pos) =>
      {
        var isMatched = ch == '$' && zones.All(z => (!z.Range.InRange(pos) || z.Type == ZoneType.Value));
        if (isMatched)
          res = new Range(pos, pos);
        return !isMatched;
      });
      return res;
    }

    /// <summary>
    /// Uses only the first bracket scope that starts with "[$". The symbol runs from after the '$'
    /// up to the first '-', or up to ']' when there is no '-'. Both "[$EUR-407]" and "[$EUR]" give
    /// (2, 4). "[$-409]" gives (2, 1), which is invalid and is dropped later, and "[$]" stays
    /// Invalid.
    /// </summary>
    private static Range FindCurrencyScopedSymbol(string sectionFormat, IEnumerable<Zone> zones)
    {
      Range res = Range.Invalid;
      var scopeZone = zones.FirstOrDefault(z => (z.Type == ZoneType.Scope && sectionFormat[z.Range.StartPos + 1] == '$'));
      if(scopeZone != null)
      {
        int startPos = scopeZone.Range.StartPos + 2;
        int endPos = scopeZone.Range.EndPos;
        if (startPos < endPos)
        {
          int locatedPos = sectionFormat.IndexOf('-', startPos, endPos - startPos);
          int symbolEndPos = locatedPos >= startPos ? locatedPos - 1 : scopeZone.Range.EndPos - 1;
          res = new Range(startPos, symbolEndPos);
        }
      }
      return res;
    }

    /// <summary>
    /// Looks for the symbols that ExcelUtils.PredefinedCurrencySymbols lists inside escaped, quoted
    /// or repeated literals; bracket scopes and unmarked text are not searched.
    /// </summary>
    private static Range FindPredefinedCurrencySymbol(string sectionFormat, IEnumerable<Zone> zones)
    {
      Range res = Range.Invalid;
      var predefinedSymbols = ExcelUtils.PredefinedCurrencySymbols();
      zones.Where(z => z.Type == ZoneType.EscapedSymbol || z.Type == ZoneType.Quotation || z.Type == ZoneType.RepeatedSymbol)
        .ForEach(z =>
        {
          predefinedSymbols.ForEach(symbol =>
          {
            // The search starts after the leading quote, backslash or '*'. For quotes the length
            // excludes both quote characters; for the other zones it covers the one following
            // character. A later hit replaces an earlier one in res.
            int locatedPos = sectionFormat.IndexOf(symbol, z.Range.StartPos + 1, z.Type == ZoneType.Quotation ? z.Range.Length - 2 : z.Range.Length - 1, StringComparison.Ordinal);
            if (locatedPos >= z.Range.StartPos + 1)
            {
              int symbolStartPos = locatedPos;
              int symbolEndPos = symbolStartPos + symbol.Length - 1;
              res = new Range(symbolStartPos, symbolEndPos);
            }
          });
        });
      return res;
    }

    /// <summary>
    /// Finds a '.' that is inside the value zone and outside every other zone, and returns -1 when
    /// there is no value zone or no such point.
    /// </summary>
    private static int FindDecimalSeparator(string sectionFormat, IEnumerable<Zone> zones)
    {
      int res = -1;
      if (zones.FirstOrDefault(z => z.Type == ZoneType.Value) != null)
      {
        // locate decimal separator inside the value zone
        sectionFormat.ForEach((ch, pos) =>
        {
          var isMatched = ch == '.' && zones.All(z => (z.Type == ZoneType.Value ? z.Range.InRange(pos) : !z.Range.InRange(pos)));
          if (isMatched)
            res = pos;
          return !isMatched;
        });
      }
      return res;
    }

    /// <summary>
    /// Counts '0' placeholders from the decimal separator to the end of the value zone, skipping
    /// any inside literal zones. "#,##0.00" gives 2, "0.0#" gives 1, and a format without a
    /// separator gives 0.
    /// </summary>
    private static int CalcDecimalPlaces(string sectionFormat, IEnumerable<Zone> zones)
    {
      int res = 0;

      int decimalSeparatorPos = FindDecimalSeparator(sectionFormat, zones);
      if (decimalSeparatorPos >= 0)
      {
        var valueZone = zones.FirstOrDefault(z => z.Type == ZoneType.Value);
        sectionFormat.Skip(decimalSeparatorPos)         // decimal delimiter
          .ForEach((ch, pos) =>
          {
            pos += decimalSeparatorPos;
            // Positions past the value zone are never counted, and from there on the lambda
            // returns false.
            bool result = pos <= valueZone.Range.EndPos;
            if (result)
            {
              if (ch == '0' && zones.All(z => (!z.Range.InRange(pos) || z.Type == ZoneType.Value)))   // ignore quoted zones
                ++res;
            }
            return result;
          });
      }

      return res;
    }

    /// <summary>
    /// Maps the placement to one of four positive layouts.
    /// </summary>
    private static Data.PositiveCurrencyRepresentation CalcPositiveCurrencyRepresentation(string sectionFormat, IEnumerable<Zone> zones, Range currencySymbolRange)
    {
      var calcres = CalcCurrencyRepresentation(sectionFormat, zones, currencySymbolRange);
      if (calcres.BeforeValue)
      {
        return calcres.UseSpace ? Data.PositiveCurrencyRepresentation.SymbolSpaceNumber : Data.PositiveCurrencyRepresentation.SymbolNumber;
      }
      else
      {
        return calcres.UseSpace ? Data.PositiveCurrencyRepresentation.NumberSpaceSymbol : Data.PositiveCurrencyRepresentation.NumberSymbol;
      }
    }

    /// <summary>
    /// Uses the same placement as the positive case, so the result is always one of the four
    /// layouts with the sign right before the number, whatever sign the section text shows.
    /// </summary>
    private static Data.NegativeCurrencyRepresentation CalcNegativeCurrencyRepresentation(string sectionFormat, IEnumerable<Zone> zones, Range currencySymbolRange)
    {
      var calcres = CalcCurrencyRepresentation(sectionFormat, zones, currencySymbolRange);
      if (calcres.BeforeValue)
      {
        return calcres.UseSpace ? Data.NegativeCurrencyRepresentation.SymbolSpaceSignNumber : Data.NegativeCurrencyRepresentation.SymbolSignNumber;
      }
      else
      {
        return calcres.UseSpace ? Data.NegativeCurrencyRepresentation.SignNumberSpaceSymbol : Data.NegativeCurrencyRepresentation.SignNumberSymbol;
      }
    }

    /// <summary>
    /// Needs the section to have a value zone; BuildSection calls it only in that case.
    /// </summary>
    private static CurrencySymbolRepresentation CalcCurrencyRepresentation(string sectionFormat, IEnumerable<Zone> zones, Range currencySymbolRange)
    {
      var result = new CurrencySymbolRepresentation
      {
        BeforeValue = true,
        UseSpace = false
      };

      int currencySymbolPos = currencySymbolRange.StartPos;
      var valueZone = zones.FirstOrDefault(z => z.Type == ZoneType.Value);
      // A symbol inside the value span, as in "0$00", is placed relative to the decimal separator
      // when there is one and otherwise relative to the span's midpoint; UseSpace stays false.
      if (valueZone.Range.InRange(currencySymbolPos))
      {
        int decimalSeparatorPos = FindDecimalSeparator(sectionFormat, zones);
        if (decimalSeparatorPos >= valueZone.Range.StartPos)
        {
          result.BeforeValue = currencySymbolPos < decimalSeparatorPos;
        }
        else 
        {
          // For example, "0$00" has value zone (0, 3) and midpoint (0 + 3) / 2 = 1, so the symbol
          // at 1 counts as before the value.
          result.BeforeValue = currencySymbolPos <= (valueZone.Range.StartPos + valueZone.Range.EndPos) / 2;
        }
      }
      else
      {
        // Outside the span, the side follows position order, and only the gap between the symbol
        // and the value is searched for a space. In "$ #,##0" the gap is position 1, a space,
        // which gives SymbolSpaceNumber; in "[Red]$-#,##0" the gap holds '-', which gives
        // SymbolNumber.
        result.BeforeValue = currencySymbolPos < valueZone.Range.StartPos;
        int startSpaceSearchPos = result.BeforeValue ? currencySymbolRange.EndPos + 1 : valueZone.Range.EndPos + 1;
        int endSpaceSearchPos = result.BeforeValue ? valueZone.Range.StartPos - 1 : currencySymbolRange.StartPos - 1;
        bool found = false;
        sectionFormat.Skip(startSpaceSearchPos)
          .ForEach((ch, pos) =>
          {
            pos += startSpaceSearchPos;
            bool r = pos <= endSpaceSearchPos;
            if (r)
            {
              // A literal space counts even inside an escape zone, so the backslash-space that the
              // Build* helpers emit is read back as a space; an '_' marker counts as well.
              found = ch == ' ' || zones.Any(z => z.Type == ZoneType.SpaceSymbol && z.Range.InRange(pos));
            }
            return r && !found;
          });
        result.UseSpace = found;
      }

      return result;
    }
    #endregion

    #region Private STATIC methods - Building

    /// <summary>
    /// Members not listed here return an empty string. The currency texts use two sections, and the
    /// Red variants add a [Red] scope to the negative section, which the value and symbol searches
    /// skip.
    /// </summary>
    private static string GetPredefinedFormatText(PredefinedFormats predefinedFormat)
    {
      string format = string.Empty;
      switch (predefinedFormat)
      {
        case PredefinedFormats.Numeric:
          format = "0";
          break;
        case PredefinedFormats.Numeric2Decimals:
          format = "0.00";
          break;
        case PredefinedFormats.Currency:
          format = "$#,##0;$-#,##0";
          break;
        case PredefinedFormats.CurrencyRed:
          format = "$#,##0;[Red]$-#,##0";
          break;
        case PredefinedFormats.Currency2Decimals:
          format = "$#,##0.00;$-#,##0.00";
          break;
        case PredefinedFormats.CurrencyRed2Decimals:
          format = "$#,##0.00;[Red]$-#,##0.00";
          break;
        case PredefinedFormats.Percentage:
          format = "0%";
          break;
        case PredefinedFormats.Percentage2Decimals:
          format = "0.00%";
          break;
      }
      return format;
    }

    /// <summary>
    /// For example, NumberSpaceSymbol with symbol "kr" and value "0.00" gives 0.00, then a
    /// backslash, a space and kr.
    /// </summary>
    private static string BuildCurrencyPositiveSectionFormat(Data.PositiveCurrencyRepresentation format, string symbol, string value)
    {
      string before = string.Empty;
      string after = string.Empty;
      // A backslash followed by a space, which is an escaped literal space in the format text.
      string space = "\\ ";
      switch (format)
      {
        case Data.PositiveCurrencyRepresentation.SymbolNumber:
          before = symbol;
          break;
        case Data.PositiveCurrencyRepresentation.NumberSymbol:
          after = symbol;
          break;
        case Data.PositiveCurrencyRepresentation.SymbolSpaceNumber:
          before = symbol + space;
          break;
        case Data.PositiveCurrencyRepresentation.NumberSpaceSymbol:
          after = space + symbol;
          break;
        // Any other value falls back to the SymbolNumber layout.
        default:
          // set default as SymblNumber
          before = symbol;
          break;
      }
      return $"{before}{value}{after}";
    }

    /// <summary>
    /// Places the sign, symbol, escaped space and parentheses around the value text; for example,
    /// ParenthesisSymbolNumber with "$" and "0.00" gives ($0.00).
    /// </summary>
    private static string BuildCurrencyNegativeSectionFormat(Data.NegativeCurrencyRepresentation format, string symbol, string value)
    {
      string before = string.Empty;
      string after = string.Empty;
      string space = "\\ ";
      switch (format)
      {
        case Data.NegativeCurrencyRepresentation.ParenthesisSymbolNumber:
          before = "(" + symbol;
          after = ")";
          break;
        case Data.NegativeCurrencyRepresentation.SignSymbolNumber:
          before = "-" + symbol;
          break;
        case Data.NegativeCurrencyRepresentation.SymbolSignNumber:
          before = symbol + "-";
          break;
        case Data.NegativeCurrencyRepresentation.SymbolNumberSign:
          before = symbol;
          after = "-";
          break;
        case Data.NegativeCurrencyRepresentation.ParenthesisNumberSymbol:
          before = "(";
          after = symbol + ")";
          break;
        case Data.NegativeCurrencyRepresentation.SignNumberSymbol:
          before = "-";
          after = symbol;
          break;
        case Data.NegativeCurrencyRepresentation.NumberSignSymbol:
          after = "-" + symbol;
          break;
        case Data.NegativeCurrencyRepresentation.NumberSymbolSign:
          after = symbol + "-";
          break;
        case Data.NegativeCurrencyRepresentation.SignNumberSpaceSymbol:
          before = "-";
          after = space + symbol;
          break;
        case Data.NegativeCurrencyRepresentation.SignSymbolSpaceNumber:
          before = "-" + symbol + space;
          break;
        case Data.NegativeCurrencyRepresentation.NumberSpaceSymbolSign:
          after = space + symbol + "-";
          break;
        case Data.NegativeCurrencyRepresentation.SymbolSpaceNumberSign:
          before = symbol + space;
          after = "-";
          break;
        case Data.NegativeCurrencyRepresentation.SymbolSpaceSignNumber:
          before = symbol + space + "-";
          break;
        case Data.NegativeCurrencyRepresentation.NumberSignSpaceSymbol:
          after = "-" + space + symbol;
          break;
        case Data.NegativeCurrencyRepresentation.ParenthesisSymbolSpaceNumber:
          before = "(" + symbol + space;
          after = ")";
          break;
        case Data.NegativeCurrencyRepresentation.ParenthesisNumberSpaceSymbol:
          before = "(";
          after = space + symbol + ")";
          break;
        // Any other value falls back to a minus sign, then the symbol, then the number.
        default:
          // set default as SignSymblNumber
          before = "-" + symbol;
          break;
      }

      return $"{before}{value}{after}";
    } 
    #endregion

    #region Fields

    /// <summary>
    /// Letters that mark date and time parts, in both cases; ParseZones ignores them inside
    /// brackets, quotes or escapes.
    /// </summary>
    private readonly static char[] c_dateSymbols = new char[] { 'h', 'm', 's', 'd', 'y', 'H', 'M', 'S', 'D', 'Y' };
    /// <summary>
    /// Placeholders plus the thousands and decimal separators; ParseZones treats any of these
    /// outside a zone as part of the value.
    /// </summary>
    private readonly static char[] c_digitSymbols = new char[] { '0', '?', '#', ',', '.' };
    /// <summary>
    /// Both constructors replace this initial value with the result of Build.
    /// </summary>
    private IDictionary<SectionType, SectionFormat> m_formats = new Dictionary<SectionType, SectionFormat>();
    #endregion
  }
}
