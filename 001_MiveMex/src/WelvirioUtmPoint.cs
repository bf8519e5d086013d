/*
 * Holds a UTM position as zone number, zone letter, easting and northing, which can be set
 * directly, copied from another point or parsed from text.
 */
using System.Text;
using System;
using System.Globalization;

namespace MiveMex
{
    // A point in UTM coordinates.
    public class WelvirioUtmPoint
    {
        public long northing, easting;
        public long zone_number;
        public char zone_letter;

        public WelvirioUtmPoint() { }
        public WelvirioUtmPoint(long northing, long easting, long zone_number, char zone_letter)
        {
            this.northing = northing;
            this.easting = easting;
            this.zone_number = zone_number;
            this.zone_letter = zone_letter;
        }

        public void FromString(String str)
        {
            // Expects whitespace-separated tokens such as "33T 500000 4649776", which gives zone
            // 33, letter T, easting 500000 and northing 4649776. Tokens after the third are
            // ignored. Fewer tokens, or a first token without leading digits or a letter, throw.
            String[] tokens = str.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);

            int len = tokens[0].Length;
            StringBuilder digits = new StringBuilder();
            int i = 0;

            for (; i < len && Char.IsDigit(tokens[0][i]); i++)
                digits.Append(tokens[0][i]);
            tokens[0] = tokens[0].Substring(i);

            zone_number = int.Parse(digits.ToString(), CultureInfo.InvariantCulture);
            zone_letter = tokens[0][0];

            // Values are parsed as int with the invariant culture and then stored in long fields.
            easting = int.Parse(tokens[1], CultureInfo.InvariantCulture);
            northing = int.Parse(tokens[2], CultureInfo.InvariantCulture);
        }

        public void CopyFrom(WelvirioUtmPoint point)
        {
            northing = point.northing;
            easting = point.easting;
            zone_number = point.zone_number;
            zone_letter = point.zone_letter;
        }
    }
}
