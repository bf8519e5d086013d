using System;
using System.Text;				// StringBuilder
using System.Diagnostics;		// Debugger annotatioins.
using System.Globalization;

namespace MiveMex
{
// Utility supporting latitude/longitude to UTM and MGRS conversions.

public class WelvirioUtmMgrs
{
// Number of 100K sets per 6 degree meridian:
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal const long NUM_100K_SETS = 6;

// Grid accuracies, in meters.
public const int GLM_10000_METER = 1;
/// <summary>
/// Each step up in accuracy adds one digit per coordinate, so GLM_1_METER gives five easting and
/// five northing digits.
/// </summary>
public const int GLM_1000_METER = 2;
public const int GLM_100_METER = 3;
public const int GLM_10_METER = 4;
public const int GLM_1_METER = 5;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal const int GLM_MAX_ACCURACY = 6;

// Finds the integer power a^b.
[DebuggerHidden]
internal static long IPow(long a, long b)
{
  // Recursive square-and-multiply, so the depth grows with log2 of b. A negative b never reaches
  // zero and recurses until the stack overflows.
  if (b == 0)
    return 1;
  else if (b%2 == 1)
    return a*IPow(a, b-1);
  else
  {
    long temp = IPow(a, b>>1);
    return temp*temp;
  }
}

// The function returns the minimum northing of the given latitude band letter.
[DebuggerHidden]
internal static long GetMinNorthing(char letter)
{
	// Unknown letters, including 'A', 'B', 'Y' and 'Z', fall through to 0, the same value as 'N'.
	switch (letter)
	{
	//Northing - 1,100,000 meter offset for
	//southern hemisphere
	case 'C':
		return 1100000;
	case 'D':
		return 2000000;
	case 'E':
		return 2800000;
	case 'F':
		return 3700000;
	case 'G':
		return 4600000;
	case 'H':
		return 5500000;
	case 'J':
		return 6400000;
	case 'K':
		return 7300000;
	case 'L':
		return 8200000;
	case 'M':
		return 9100000;

	//Northing - 0 meter offset for
	//northern hemisphere
	case 'N':
		return 0;
	case 'P':
		return 800000;
	case 'Q':
		return 1700000;
	case 'R':
		return 2600000;
	case 'S':
		return 3500000;
	case 'T':
		return 4400000;
	case 'U':
		return 5300000;
	case 'V':
		return 6200000;
	case 'W':
		return 7000000;
	case 'X':
		return 7900000;
	default:
		return 0;
	}
}

// This function computes the easting value that should be
// added to the easting value of a given UTM coordinate.
[DebuggerHidden]
internal static long GetMgrsFalseEasting(char letter, long set)
{
	long	col_letter;
	long	easting;

	// The set is 1 to 6, so it maps to indexes 0 to 5. The search begins at the set's origin
	// letter with easting 1 (100,000 m), because the first column of a zone starts at 100 km.
	col_letter   = COLUMN_ORIGIN_LETTERS[(int)set-1];
	easting = 1;
	while (col_letter != letter)
	{
		col_letter++;
		if (col_letter == 'I')
			col_letter++;
		if (col_letter == 'O')
			col_letter++;

		if (col_letter > 'Z')
			col_letter = 'A';
		easting++;
	}
	return easting*100000;
}

// This function computes the northing value that should be
// added to the northing value of a given UTM coordinate.
[DebuggerHidden]
internal static long GetMgrsFalseNorthing(char letter, long set)
{
	long	row_letter;
	long	northing;

	row_letter   = ROW_ORIGIN_LETTERS[(int)set-1];
	northing = 0;
	while (row_letter != letter)
	{
		row_letter ++;
		if (row_letter == 'I')
			row_letter ++;
		if (row_letter == 'O')
			row_letter ++;

		if (row_letter > 'V')
			row_letter = 'A';
		
		northing += 100000;
	}
	return northing;
}

// This routine decodes a Military Gridded Reference System(MGRS) string
// into its WelvirioUtmPoint coordinates.
public static int MgrsToUtm(string mgrs_buf, WelvirioUtmPoint utm_point)
{
  string str = mgrs_buf;
  StringBuilder num_buf;
	long zone;
	char letter;
	char scol, srow;
	int digits;
	long east, north, east_mod, north_mod, div, set, iscol, isrow, divisor;

	int length = str.Length;
	num_buf = new StringBuilder();

	int i = 0;
	// The zone is the leading run of digits. Everything after it is band letter, column letter,
	// row letter and then an even count of digits.
	while (i < length && Char.IsDigit(str[i]))
    num_buf.Append(str[i++]);

  str = str.Substring(i);

  try
  {
    zone = long.Parse(num_buf.ToString(), NumberFormatInfo.InvariantInfo);
    letter = str[0];
    scol = str[1];
    srow = str[2];
    str = str.Substring(3);

    //check for valid letter
    if (letter <= 'A' || letter == 'B' || letter == 'Y' || letter >= 'Z' || 
        letter == 'I' || letter == 'O')
      return -1;
    //digits is half the size of the remaining string
    if (str.Length % 2 == 1)
      return -1;

    digits = str.Length/2;
    if (digits > GLM_MAX_ACCURACY-1)
      return -1;
    // With digits = 5 the divisor is 10^0 = 1. With digits = 2 it is 10^3 = 1000, so "12" becomes
    // 12,000 m. Six or more digits would give a negative exponent, so they are rejected above.
    divisor = IPow(10, (GLM_MAX_ACCURACY-digits-1));
    east = long.Parse(str.Substring(0, digits), NumberFormatInfo.InvariantInfo);
    // Second half of the digit string. The length digits*2-digits equals digits.
    north = long.Parse(str.Substring(digits, digits*2-digits), NumberFormatInfo.InvariantInfo);
  }
  catch (Exception)
  {
    // A missing zone, a string shorter than three letters, or non-numeric digits all report -1
    // instead of throwing.
    return -1;
  }

	set = Get100kSet(zone);

	// These letters are checked before GetMgrsFalseEasting and GetMgrsFalseNorthing, whose loops
	// would not end on them.
	if (scol > 'Z' || scol < 'A' || srow > 'V' || srow < 'A' ||
	    scol == 'I' || scol == 'O' || srow == 'I' || srow == 'O') 
		return -1;

	iscol = GetMgrsFalseEasting(scol, set);
	isrow = GetMgrsFalseNorthing(srow, set);

  // The row letters repeat every 2,000,000 m. This adds whole cycles until the northing reaches
  // the band's minimum, for example row offset 300,000 in band 'S' (minimum 3,500,000) becomes
  // 4,300,000.
  for ( ; isrow < GetMinNorthing(letter); isrow += 2000000);

  east_mod = east*divisor+iscol;
  north_mod = north*divisor+isrow;

	utm_point.easting = east_mod;
	utm_point.northing = north_mod;
	utm_point.zone_number = zone;
	utm_point.zone_letter = letter;

	// On success this returns the digit count per coordinate, which is the precision level. On
	// failure it returns -1.
	return digits;
}

// This routine converts the given grid point to an MGRS string
// using the given accuracy.
public static string UtmToMgrs(WelvirioUtmPoint utm_point, int accuracy)
{
  StringBuilder mgrs_buf = new StringBuilder();

  long divisor; 
  // Only the position inside the 100 km square is written as digits. The square itself is encoded
  // by the two letters.
  long east   = utm_point.easting%100000;
  long north  = utm_point.northing%100000;
  mgrs_buf.Append(utm_point.zone_number);
  mgrs_buf.Append(utm_point.zone_letter);

  string col_and_row = Get100kIDFromUtm(utm_point);
  mgrs_buf.Append(col_and_row);

  // accuracy 3 gives divisor 10^2 = 100, so easting 45,678 m within the square becomes 456.
  divisor = IPow(10, (GLM_MAX_ACCURACY-accuracy-1));
  east = east/divisor;
  north = north/divisor;

  int i = (int)east;
  int digits =  i.ToString(NumberFormatInfo.InvariantInfo).Length;

  i = (int)north;
  int digits2 =  i.ToString(NumberFormatInfo.InvariantInfo).Length;

  StringBuilder east_sb = new StringBuilder(), north_sb = new StringBuilder();

  // Left-pads to five digits, for example 456 becomes "00456".
  for (long count = 0; count < GLM_MAX_ACCURACY-1-digits; count++) 
    east_sb.Append('0');

  for (long count = 0; count < GLM_MAX_ACCURACY-1-digits2; count++) 
    north_sb.Append('0');

  east_sb.Append(""+east);
  north_sb.Append(""+north);

  // Drops the leading 5-accuracy characters: "00456" with accuracy 3 gives "456".
  string east_str = east_sb.ToString(GLM_MAX_ACCURACY-1-accuracy, 
      east_sb.Length-(GLM_MAX_ACCURACY-1-accuracy));

  string north_str =  north_sb.ToString(GLM_MAX_ACCURACY-1-accuracy,
        north_sb.Length-(GLM_MAX_ACCURACY-1-accuracy));

  mgrs_buf.Append(east_str);
  mgrs_buf.Append(north_str);

	return mgrs_buf.ToString();
}

// This function determines the correct 100K set number given a UTM zone number.
[DebuggerHidden]
internal static long Get100kSet(long zone)
{
	// Zones 6, 12, ... give 0, which is mapped to 6 so that the result is always in 1..6 for
	// positive zones.
	long set = zone%NUM_100K_SETS;
	if (set == 0) set = NUM_100K_SETS;
	return set;
}

// Column and row origin letters of each 100K set.
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal static readonly char[] COLUMN_ORIGIN_LETTERS = {'A', 'J', 'S', 'A', 'J', 'S'};
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal static readonly char[] ROW_ORIGIN_LETTERS =    {'A', 'F', 'A', 'F', 'A', 'F'};

// Finds the 100K column and row letters of the UTM coordinate. 
[DebuggerHidden]
internal static string Get100kIDFromUtm(WelvirioUtmPoint utm_point)
{
	long set = Get100kSet(utm_point.zone_number);
	long e = utm_point.easting/100000;
	// Row letters cycle every 20 squares (2,000 km), so only the northing modulo 2,000 km picks
	// the letter.
	long n = (utm_point.northing/100000) % 20;

	long col_ll = COLUMN_ORIGIN_LETTERS[(int)set-1];
	long row_ll = ROW_ORIGIN_LETTERS[(int)set-1];
	// Easting square 1 maps to the origin letter itself, matching the false easting of 100,000 in
	// GetMgrsFalseEasting.
	long col = col_ll+e-1;
	long row = row_ll+n;
	bool roll_over = false;

	if (col > 'Z') 
	{ col = col - 90 + 65 - 1; roll_over = true; }

	// Skips 'I' (73) when the walk from the origin letter passed or landed on it, including after
	// a wrap.
	if (col == 73 || (col_ll <  73 && col  > 73) ||
	    ((col    >  73 || col_ll <  73) && roll_over != false)) col++;

	// Skips 'O' (79). After that step the letter is checked again so that it cannot land on 'I'.
	if (col == 79 || (col_ll <  79 && col  > 79) ||
	    ((col    >  79 || col_ll <  79) && roll_over != false)) {col++; if (col == 73) col++;}

	if (col > 'Z') col = col - 90 + 65 - 1;

 	if (row > 'V') { row = row - 86 + 65 - 1; roll_over = true; }
 	else roll_over = false;

	if (row == 73 || (row_ll <  73 && row  > 73) ||
	    ((row    >  73 || row_ll <  73) && roll_over != false)) row++;

	if (row == 79 || (row_ll <  79 && row  > 79) ||
	    ((row    >  79 || row_ll <  79) && roll_over != false)) {row++; if (row == 73) row++;}

	if (row > 'V') row = row - 86 + 65 - 1;

  char c = Convert.ToChar(col);
	return c.ToString()+Convert.ToChar(row).ToString();
}

// Unit-conversion functions
[DebuggerHidden]
internal static double ToRad(double angle)
{
  return (angle/180.0)*Math.PI;
}

[DebuggerHidden]
internal static double ToDeg(double angle)
{
  return (angle/Math.PI)*180.0;
}

// Converts UTM coordinates, in meters, to latitude/longitude in degrees.
// UTM coordinates are referenced to the WGS-84 ellipsoid.
// Returns false if the zone letter is invalid.
public static bool UtmToLatLon(WelvirioUtmPoint utm_point, WelvirioLatLonPoint lat_lon)
{
  // These are the WGS84 parameters
  double a = 6378136.0; /* earth radius */
  // The semi-axes set the eccentricity used below, and both directions of the conversion use the
  // same pair.
  double b = 6356752.0; /* earth semi-minor axis */

  double eccSquared = 1.0  - (b / a) * (b / a);
  double eccPrimeSquared = eccSquared / (1.0  - eccSquared);

  double e1 = (1.0  - Math.Sqrt(1.0  - eccSquared)) / (1.0  + Math.Sqrt(1.0  - eccSquared));
  double k0 = 0.9996;

  if (utm_point.zone_letter < 'A' || utm_point.zone_letter > 'Z')
    return false;

  double x = utm_point.easting - 500000.0;
  double y = utm_point.northing;
  // Bands below 'N' are southern. Removing the 10,000,000 m false northing gives a negative
  // distance from the equator.
  if (utm_point.zone_letter < 'N') y -= 10000000.0;
  // Central meridian of the zone in degrees, for example zone 33 gives 32*6-180+3 = 15.
  double LongOrigin = (utm_point.zone_number - 1) * 6 - 180 + 3;

  double M = y/k0;  // (1)
  double mu = M / (a * (1.0  - eccSquared / 4.0  - 3.0  * eccSquared * eccSquared / 64.0  - 5.0  * eccSquared * eccSquared * eccSquared / 256.0));  // (3,19)
  double phi1Rad = mu + (3.0  * e1 / 2.0  - 27.0  * e1 * e1 * e1 / 32.0 ) * 
       Math.Sin(2.0  * mu) + (21.0  * e1 * e1 / 16.0  - 55.0  * e1 * e1 * e1 * e1 / 32.0 ) * 
       Math.Sin(4.0  * mu) + (151.0  * e1 * e1 * e1 / 96.0 ) * Math.Sin(6.0  * mu); // (3,24);   

 double N1 = a/Math.Sqrt(1.0  - eccSquared* Math.Sin(phi1Rad) * Math.Sin(phi1Rad));
 double T1 = Math.Tan(phi1Rad)*Math.Tan(phi1Rad);
 double C1 = eccPrimeSquared*Math.Cos(phi1Rad)*Math.Cos(phi1Rad);
 double R1 = a * (1.0 -eccSquared) / Math.Pow(1.0 -eccSquared* Math.Sin(phi1Rad) * 
       Math.Sin(phi1Rad), 1.5);
 // D is the easting offset from the central meridian, scaled by the radius of curvature. It feeds
 // the series below.
 double D = x/(N1*k0);

	double lat1 = phi1Rad - (N1 * Math.Tan(phi1Rad) / R1) *
      (D*D/2.0  -
      (5.0  + 3.0  * T1 + 10.0  * C1 - 4.0  * C1 * C1 - 9.0  * eccPrimeSquared) * D *D*D*D/24.0  +
      (61.0  + 90.0  * T1 + 298.0  * C1 + 45.0  * T1 * T1 - 252.0  * eccPrimeSquared - 
      3.0  * C1 * C1)* D*D*D*D*D*D/720.0);
	lat_lon.lat = ToDeg(lat1);

	double lon1 = LongOrigin + ToDeg((D-(1.0 +2.0 *T1+C1)*D*D*D/6.0  +
       (5.0  -2.0  * C1+28.0  * T1-3.0  * C1 * C1+8.0  * eccPrimeSquared+24.0  * T1*T1)
	* D*D*D*D*D/120.0 )/Math.Cos(phi1Rad));
  lat_lon.lon = lon1;

  return true;
}

// This function converts latitude/longitude, given in degrees, to UTM coordinates
// in meters. The result is assigned to utm_point.
//
// UTM coordinates are referenced to the WGS-84 ellipsoid.
// Calculations are done in double-precision floating-point in order to get satisfactory
// accuracy.
public static void LatLonToUtm(WelvirioLatLonPoint lat_lon_point, WelvirioUtmPoint utm_point)
{
  LatLonToUtm(lat_lon_point.lat, lat_lon_point.lon, utm_point);
}

public static void LatLonToUtm(double lat, double lon, WelvirioUtmPoint utm_point)
{
  // These are wsg 84
  double UTMScaleFactor = 0.9996;
  double a = 6378136.0;
  double b = 6356752.0;
  
  double eccSquared = 1.0 - (b / a) * (b / a);
  double eccPrimeSquared = (eccSquared) / (1.0  - eccSquared);

  double rLat = ToRad(lat);
  double rLong = ToRad(lon);

  // Zone 1 starts at -180 degrees, for example lon 10 gives (190/6)+1 = 32. Longitude 180 would
  // give 61, so it is pinned to 60.
  long WANGO = (long)((lon + 180) / 6) + 1;
        if (lon == 180) WANGO = 60;

        // Special zones for Norway
        if (lat >= 56.0 && lat < 64.0 && lon >= 3.0 && lon < 12.0) WANGO = 32;
	    
        // Special zones for Svalbard
        if (lat >= 72.0 && lat < 84.0)  {
            if      (lon >= 0.0  && lon <  9.0) WANGO = 31;
            else if (lon >= 9.0  && lon < 21.0) WANGO = 33;
            else if (lon >= 21.0 && lon < 33.0) WANGO = 35;
            else if (lon >= 33.0 && lon < 42.0) WANGO = 37;
        }

  // Central meridian in radians, which must be recomputed after the Norway and Svalbard overrides.
  double LongOrigin = ToRad((WANGO - 1) * 6 - 180 + 3);

  double N = a/Math.Sqrt(1.0 - eccSquared * Math.Sin(rLat) * Math.Sin(rLat));
  double T = Math.Tan(rLat)*Math.Tan(rLat);
  double C = eccPrimeSquared * Math.Cos(rLat) * Math.Cos(rLat);
  double A = Math.Cos(rLat)*(rLong-LongOrigin);

  double M = a*((1.0  - eccSquared /4.0  - 3.0  * eccSquared * eccSquared / 64.0  - 
      5.0  * eccSquared * eccSquared * eccSquared / 256.0) * rLat -
      (3.0  * eccSquared / 8.0  + 3.0  * eccSquared * eccSquared / 32.0  + 
      45.0  * eccSquared * eccSquared * eccSquared / 1024.0 ) * Math.Sin(2.0  * rLat) +
      (15.0  * eccSquared * eccSquared / 256.0  + 45.0  * eccSquared * eccSquared * eccSquared / 1024.0 ) * Math.Sin(4.0  * rLat) -
      (35.0  * eccSquared * eccSquared * eccSquared / 3072.0 ) * Math.Sin(6.0  * rLat));

  double UTMEasting = (UTMScaleFactor * N*(A+(1.0 -T+C)*A*A*A/6.0  + 
      (5.0  - 18.0  * T + T * T + 72.0  * C - 58.0  * eccPrimeSquared)* A*A*A*A*A/120.0 ) 
      + 500000);

  double UTMNorthing = (UTMScaleFactor *(M+N*Math.Tan(rLat)*(A*A/2.0 + (5.0  - T + 9.0  * C + 
      4.0  * C * C)* A*A*A*A/24.0  + (61.0  - 58.0  * T + T * T + 600.0  * C - 
      330.0  * eccPrimeSquared)* A*A*A*A*A*A/720.0 )));
 
  // The southern hemisphere adds the false northing, which UtmToLatLon takes away again for bands
  // below 'N'.
  if (lat < 0) UTMNorthing += 10000000.0; //10000000 meter offset for southern hemisphere

  utm_point.northing = (long)Math.Round(UTMNorthing);
  utm_point.easting = (long)Math.Round(UTMEasting);
  utm_point.zone_number = WANGO;
  // The band comes from latitude alone, so special zones keep their normal band letter.
  utm_point.zone_letter = GetUtmLatLetter(lat);
}

// Letter number designations.
[DebuggerHidden]
internal static char GetUtmLatLetter(double lat)
{
  // 'Z' is left for latitudes above 84, and 'A' for latitudes below -80. Band 'X' spans 12
  // degrees, from 72 to 84 inclusive.
  char letter = 'Z';

  if ((72 <= lat) && (lat <= 84)) 
    letter = 'X';
  else if ((64 <= lat) && (lat < 72))
    letter = 'W';
  else if ((56 <= lat) && (lat < 64))
    letter = 'V';
  else if ((48 <= lat) && (lat < 56))
            letter = 'U';
  else if ((40 <= lat) && (lat < 48))
            letter = 'T';
  else if ((32 <= lat) && (lat < 40))
            letter = 'S';
  else if ((24 <= lat) && (lat < 32))
            letter = 'R';
  else if ((16 <= lat) && (lat < 24))
            letter = 'Q';
  else if (( 8 <= lat) && (lat < 16))
            letter = 'P';
  else if (( 0 <= lat) && (lat < 8))
    letter = 'N';
  else if ((-8 <= lat) && (lat < 0))
    letter = 'M';
  else if (((-16) <= lat) && (lat < (-8)))
    letter = 'L';
  else if (((-24) <= lat) && (lat < (-16)))
    letter = 'K';
  else if (((-32) <= lat) && (lat < (-24)))
    letter = 'J';
  else if (((-40) <= lat) && (lat < (-32)))
    letter = 'H';
  else if (((-48) <= lat) && (lat < (-40)))
    letter = 'G';
  else if (((-56) <= lat) && (lat < (-48)))
    letter = 'F';
  else if (((-64) <= lat) && (lat < (-56)))
    letter = 'E';
  else if (((-72) <= lat) && (lat < (-64)))
    letter = 'D';
  else if (((-80) <= lat) && (lat < (-72)))
    letter = 'C';
  else if (lat < -80)
    letter = 'A';
  
  return letter;
}

} // End of WelvirioUtmMgrs class.
} // End of namespace
