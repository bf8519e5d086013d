/*
 * Builds and maintains a two-level table of fonts: one row per font type, and in each row one font
 * per size, with each font carrying X, Windows, Java and PostScript names. Shared static state
 * holds default name lists, which ftSetDefFontTable fills from optional Java and PostScript name
 * files and from three built-in 84-entry tables. It reloads only when the global default settings
 * differ from the copies it kept. The public constructor calls it first, then fills each font from
 * those lists. After that, SendMessage routes messages to file read/write, to a
 * resize-and-traverse step on pre-draw, to child forwarding, or to change tracking.
 */
using System;
using System.IO;
using System.Diagnostics;

namespace MiveMex
{

public class WelvirioFontTable : WelvirioViewported, WelvirioInterface
{
// This file's name for the inherited object class.
byte obj_subtype { get => obj_flags; set => obj_flags = value; }

/// <summary>
/// Holds one dynamic array per font type, and each of those holds one WelvirioFont per size, so a
/// font is reached as font_array[type][size].
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal WelvirioObject         font_array;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal WelvirioObject         num_font_types_obj;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal WelvirioObject         num_font_sizes_obj;

/// <summary>
/// Counts cached from the two count objects during MSG_PRE_DRAW, with 0 replaced by the defaults;
/// MSG_CLEAN_OBJECT resets both to 0.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal int                num_font_types;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal int                num_font_sizes;

const int FONT_TABLE_TYPE = 16;
const int FONT_TABLE_SUBTYPE = 2;
const int DATA_OBJ_TYPE = 3;

/// <summary>
/// Shape of each built-in name table below: 12 type groups of 7 sizes each, 84 names in all before
/// the null terminator.
/// </summary>
const int MAX_DEF_FONT_TYPES = 12;
const int MAX_DEF_FONT_SIZES = 7;

const int INTERNAL_ERROR = 0;
const int USER_ERROR = 2;

const int NO_RESOURCE_MANAGER = 0;
const int USE_RESOURCE_MANAGER = 1;

/// <summary>
/// Stream flag value that makes ftReadWrite write; any other value reads.
/// </summary>
const int STREAM_WRITE = 36;

/// <summary>
/// Message type ids checked in SendMessage and ftTraverse; they must match the values the senders
/// use.
/// </summary>
const int MSG_PRE_DRAW = 5;
const int MSG_DRAW = 6;
const int MSG_CLEAN_OBJECT = 7;
const int MSG_CHANGE = 19;
const int MSG_TRAVERSE_FOR_COLLECT = 29;
const int MSG_TRAVERSE_FOR_UPDATE = 30;
const int MSG_TRAVERSE_FOR_COPY = 31;
const int MSG_TRAVERSE_FOR_ATTR_UPDATE = 32;
const int MSG_SET_OBJECT_LEVEL = 33;
const int MSG_TRAVERSE_FOR_CREATE_TF = 34;
const int MSG_TRAVERSE_FOR_WRITE_TF = 35;
const int MSG_READ_OR_WRITE_FILE = 36;
const int MSG_INITIALIZE = 41;

/// <summary>
/// Attribute ids accepted by GetSpecAttribute and SetSpecAttribute; any other id reports an
/// internal error.
/// </summary>
const int ATTR_NUM_FONT_TYPES = 120;
const int ATTR_NUM_FONT_SIZES = 121;
const int ATTR_FONT_ARRAY = 122;

/// <summary>
/// Copies of the global default settings from the last ftSetDefFontTable rebuild, compared against
/// the globals to decide whether a rebuild is needed.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal static int         GOftDefaultNumFontTypes = 0;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal static int         GOftDefaultNumFontSizes = 0;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal static int         GOftDefaultNumFonts     = 0;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal static string      GOftDefaultFontFile     = null;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal static string      GOftDefaultFontURL      = null;


[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal static string      GOftDefaultPSFontFile = null;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal static string      GOftDefaultPSFontURL  = null;
/// <summary>
/// Last default font table file name seen by ftGetDefaultFontTable, used to load that file only
/// when the global name changes.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal static string      GOftDefaultFontTableFile = null;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal static WelvirioObject   font_names_array = null;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal static WelvirioObject   x_font_names_array = null;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal static WelvirioObject   win_font_names_array = null;
/// <summary>
/// Per-platform default name lists, each GOftDefaultNumFonts long and ordered type-major, so the
/// entry for (type, size) sits at type * GOftDefaultNumFontSizes + size; the PostScript list stays
/// null unless a PostScript name file was opened.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal static WelvirioObject   java_font_names_array = null;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal static WelvirioObject   ps_font_names_array = null;

/// <summary>
/// Built-in Java names used as padding after any names read from the default font file; entry
/// (type, size) is at type * 7 + size, for 12 types and 7 sizes.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal static string [] def_java_font_names = {

 /* Monospaced */

"Monospaced-bold-8",
"Monospaced-bold-10",
"Monospaced-bold-12",
"Monospaced-bold-14",
"Monospaced-bold-18",
"Monospaced-bold-24",
"Monospaced-bold-34",

"Monospaced-bolditalic-8",
"Monospaced-bolditalic-10",
"Monospaced-bolditalic-12",
"Monospaced-bolditalic-14",
"Monospaced-bolditalic-18",
"Monospaced-bolditalic-24",
"Monospaced-bolditalic-34",

"Monospaced-plain-8",
"Monospaced-plain-10",
"Monospaced-plain-12",
"Monospaced-plain-14",
"Monospaced-plain-18",
"Monospaced-plain-24",
"Monospaced-plain-34",

"Monospaced-italic-8",
"Monospaced-italic-10",
"Monospaced-italic-12",
"Monospaced-italic-14",
"Monospaced-italic-18",
"Monospaced-italic-24",
"Monospaced-italic-34",

/* Sans Serif */

"SansSerif-bold-8",
"SansSerif-bold-10",
"SansSerif-bold-12",
"SansSerif-bold-14",
"SansSerif-bold-18",
"SansSerif-bold-24",
"SansSerif-bold-34",

"SansSerif-bolditalic-8",
"SansSerif-bolditalic-10",
"SansSerif-bolditalic-12",
"SansSerif-bolditalic-14",
"SansSerif-bolditalic-18",
"SansSerif-bolditalic-24",
"SansSerif-bolditalic-34",

"SansSerif-plain-8",
"SansSerif-plain-10",
"SansSerif-plain-12",
"SansSerif-plain-14",
"SansSerif-plain-18",
"SansSerif-plain-24",
"SansSerif-plain-34",

"SansSerif-italic-8",
"SansSerif-italic-10",
"SansSerif-italic-12",
"SansSerif-italic-14",
"SansSerif-italic-18",
"SansSerif-italic-24",
"SansSerif-italic-34",

/* Serif */

"Serif-bold-8",
"Serif-bold-10",
"Serif-bold-12",
"Serif-bold-14",
"Serif-bold-18",
"Serif-bold-24",
"Serif-bold-34",

"Serif-bolditalic-8",
"Serif-bolditalic-10",
"Serif-bolditalic-12",
"Serif-bolditalic-14",
"Serif-bolditalic-18",
"Serif-bolditalic-24",
"Serif-bolditalic-34",

"Serif-plain-8",
"Serif-plain-10",
"Serif-plain-12",
"Serif-plain-14",
"Serif-plain-18",
"Serif-plain-24",
"Serif-plain-34",

"Serif-italic-8",
"Serif-italic-10",
"Serif-italic-12",
"Serif-italic-14",
"Serif-italic-18",
"Serif-italic-24",
"Serif-italic-34",
null  /* terminator */
};

/// <summary>
/// Built-in X names, always copied into x_font_names_array; the bracketed [type][size] notes give
/// each entry's position in the 12 by 7 layout.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal static string [] def_x_font_names = {

/* Courier */

"-adobe-courier-bold-r-normal--8-80-75-75-m-*-iso8859-1",  /* [0][0] */
"-adobe-courier-bold-r-normal--10-100-75-75-m-*-iso8859-1", /* [0][1] */
"-adobe-courier-bold-r-normal--12-120-75-75-m-*-iso8859-1", /* [0][2] */
"-adobe-courier-bold-r-normal--14-140-75-75-m-*-iso8859-1", /* [0][3] */
"-adobe-courier-bold-r-normal--18-180-75-75-m-*-iso8859-1", /* [0][4] */
"-adobe-courier-bold-r-normal--24-240-75-75-m-*-iso8859-1", /* [0][5] */
"-adobe-courier-bold-r-normal--34-240-*-*-m-*-iso8859-1", /* [0][6] */

"-adobe-courier-bold-o-normal--8-80-75-75-m-*-iso8859-1",  /* [1][0] */
"-adobe-courier-bold-o-normal--10-100-75-75-m-*-iso8859-1", /* [1][1] */
"-adobe-courier-bold-o-normal--12-120-75-75-m-*-iso8859-1", /* [1][2] */
"-adobe-courier-bold-o-normal--14-140-75-75-m-*-iso8859-1", /* [1][3] */
"-adobe-courier-bold-o-normal--18-180-75-75-m-*-iso8859-1", /* [1][4] */
"-adobe-courier-bold-o-normal--24-240-75-75-m-*-iso8859-1", /* [1][5] */
"-adobe-courier-bold-o-normal--34-240-*-*-m-*-iso8859-1", /* [1][6] */

"-adobe-courier-medium-r-normal--8-80-75-75-m-*-iso8859-1",  /* [2][0] */
"-adobe-courier-medium-r-normal--10-100-75-75-m-*-iso8859-1", /* [2][1] */
"-adobe-courier-medium-r-normal--12-120-75-75-m-*-iso8859-1", /* [2][2] */
"-adobe-courier-medium-r-normal--14-140-75-75-m-*-iso8859-1", /* [2][3] */
"-adobe-courier-medium-r-normal--18-180-75-75-m-*-iso8859-1", /* [2][4] */
"-adobe-courier-medium-r-normal--24-240-75-75-m-*-iso8859-1", /* [2][5] */
"-adobe-courier-medium-r-normal--34-240-*-*-m-*-iso8859-1", /* [2][6] */

"-adobe-courier-medium-o-normal--8-80-75-75-m-*-iso8859-1",  /* [3][0] */
"-adobe-courier-medium-o-normal--10-100-75-75-m-*-iso8859-1", /* [3][1] */
"-adobe-courier-medium-o-normal--12-120-75-75-m-*-iso8859-1", /* [3][2] */
"-adobe-courier-medium-o-normal--14-140-75-75-m-*-iso8859-1", /* [3][3] */
"-adobe-courier-medium-o-normal--18-180-75-75-m-*-iso8859-1", /* [3][4] */
"-adobe-courier-medium-o-normal--24-240-75-75-m-*-iso8859-1", /* [3][5] */
"-adobe-courier-medium-o-normal--34-240-*-*-m-*-iso8859-1", /* [3][6] */

/* Helvetica */

"-adobe-helvetica-bold-r-normal--8-80-75-75-p-*-iso8859-1",  /* [4][0] */
"-adobe-helvetica-bold-r-normal--10-100-75-75-p-*-iso8859-1", /* [4][1] */
"-adobe-helvetica-bold-r-normal--12-120-75-75-p-*-iso8859-1", /* [4][2] */
"-adobe-helvetica-bold-r-normal--14-140-75-75-p-*-iso8859-1", /* [4][3] */
"-adobe-helvetica-bold-r-normal--18-180-75-75-p-*-iso8859-1", /* [4][4] */
"-adobe-helvetica-bold-r-normal--24-240-75-75-p-*-iso8859-1", /* [4][5] */
"-adobe-helvetica-bold-r-normal--34-240-*-*-p-*-iso8859-1", /* [4][6] */

"-adobe-helvetica-bold-o-normal--8-80-75-75-p-*-iso8859-1",  /* [5][0] */
"-adobe-helvetica-bold-o-normal--10-100-75-75-p-*-iso8859-1", /* [5][1] */
"-adobe-helvetica-bold-o-normal--12-120-75-75-p-*-iso8859-1", /* [5][2] */
"-adobe-helvetica-bold-o-normal--14-140-75-75-p-*-iso8859-1", /* [5][3] */
"-adobe-helvetica-bold-o-normal--18-180-75-75-p-*-iso8859-1", /* [5][4] */
"-adobe-helvetica-bold-o-normal--24-240-75-75-p-*-iso8859-1", /* [5][5] */
"-adobe-helvetica-bold-o-normal--34-240-*-*-p-*-iso8859-1", /* [5][6] */

"-adobe-helvetica-medium-r-normal--8-80-75-75-p-*-iso8859-1",  /* [6][0] */
"-adobe-helvetica-medium-r-normal--10-100-75-75-p-*-iso8859-1", /* [6][1] */
"-adobe-helvetica-medium-r-normal--12-120-75-75-p-*-iso8859-1", /* [6][2] */
"-adobe-helvetica-medium-r-normal--14-140-75-75-p-*-iso8859-1", /* [6][3] */
"-adobe-helvetica-medium-r-normal--18-180-75-75-p-*-iso8859-1", /* [6][4] */
"-adobe-helvetica-medium-r-normal--24-240-75-75-p-*-iso8859-1", /* [6][5] */
"-adobe-helvetica-medium-r-normal--34-240-*-*-p-*-iso8859-1", /* [6][6] */

"-adobe-helvetica-medium-o-normal--8-80-75-75-p-*-iso8859-1",  /* [7][0] */
"-adobe-helvetica-medium-o-normal--10-100-75-75-p-*-iso8859-1", /* [7][1] */
"-adobe-helvetica-medium-o-normal--12-120-75-75-p-*-iso8859-1", /* [7][2] */
"-adobe-helvetica-medium-o-normal--14-140-75-75-p-*-iso8859-1", /* [7][3] */
"-adobe-helvetica-medium-o-normal--18-180-75-75-p-*-iso8859-1", /* [7][4] */
"-adobe-helvetica-medium-o-normal--24-240-75-75-p-*-iso8859-1", /* [7][5] */
"-adobe-helvetica-medium-o-normal--34-240-*-*-p-*-iso8859-1", /* [7][6] */

/* Times */

"-adobe-times-bold-r-normal--8-80-75-75-p-*-iso8859-1",  /* [8][0] */
"-adobe-times-bold-r-normal--10-100-75-75-p-*-iso8859-1", /* [8][1] */
"-adobe-times-bold-r-normal--12-120-75-75-p-*-iso8859-1", /* [8][2] */
"-adobe-times-bold-r-normal--14-140-75-75-p-*-iso8859-1", /* [8][3] */
"-adobe-times-bold-r-normal--18-180-75-75-p-*-iso8859-1", /* [8][4] */
"-adobe-times-bold-r-normal--24-240-75-75-p-*-iso8859-1", /* [8][5] */
"-adobe-times-bold-r-normal--34-240-*-*-p-*-iso8859-1", /* [8][6] */

"-adobe-times-bold-i-normal--8-80-75-75-p-*-iso8859-1",  /* [9][0] */
"-adobe-times-bold-i-normal--10-100-75-75-p-*-iso8859-1", /* [9][1] */
"-adobe-times-bold-i-normal--12-120-75-75-p-*-iso8859-1", /* [9][2] */
"-adobe-times-bold-i-normal--14-140-75-75-p-*-iso8859-1", /* [9][3] */
"-adobe-times-bold-i-normal--18-180-75-75-p-*-iso8859-1", /* [9][4] */
"-adobe-times-bold-i-normal--24-240-75-75-p-*-iso8859-1", /* [9][5] */
"-adobe-times-bold-i-normal--34-240-*-*-p-*-iso8859-1", /* [9][6] */

"-adobe-times-medium-r-normal--8-80-75-75-p-*-iso8859-1",  /* [10][0] */
"-adobe-times-medium-r-normal--10-100-75-75-p-*-iso8859-1", /* [10][1] */
"-adobe-times-medium-r-normal--12-120-75-75-p-*-iso8859-1", /* [10][2] */
"-adobe-times-medium-r-normal--14-140-75-75-p-*-iso8859-1", /* [10][3] */
"-adobe-times-medium-r-normal--18-180-75-75-p-*-iso8859-1", /* [10][4] */
"-adobe-times-medium-r-normal--24-240-75-75-p-*-iso8859-1", /* [10][5] */
"-adobe-times-medium-r-normal--34-240-*-*-p-*-iso8859-1", /* [10][6] */

"-adobe-times-medium-i-normal--8-80-75-75-p-*-iso8859-1",  /* [11][0] */
"-adobe-times-medium-i-normal--10-100-75-75-p-*-iso8859-1", /* [11][1] */
"-adobe-times-medium-i-normal--12-120-75-75-p-*-iso8859-1", /* [11][2] */
"-adobe-times-medium-i-normal--14-140-75-75-p-*-iso8859-1", /* [11][3] */
"-adobe-times-medium-i-normal--18-180-75-75-p-*-iso8859-1", /* [11][4] */
"-adobe-times-medium-i-normal--24-240-75-75-p-*-iso8859-1", /* [11][5] */
"-adobe-times-medium-i-normal--34-240-*-*-p-*-iso8859-1", /* [11][6] */
null  /* terminator */
};

/// <summary>
/// Built-in Windows names, copied into win_font_names_array and used for any font that the
/// constructor's font_names argument does not cover.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal static string [] def_win_font_names = {

/* Courier */

"Courier New Bold 6", /* [0][0] */
"Courier New Bold 8", /* [0][1] */
"Courier New Bold 10", /* [0][2] */
"Courier New Bold 12", /* [0][3] */
"Courier New Bold 14", /* [0][4] */
"Courier New Bold 18", /* [0][5] */
"Courier New Bold 24", /* [0][6] */

"Courier New Bold Italic 6", /* [1][0] */
"Courier New Bold Italic 8", /* [1][1] */
"Courier New Bold Italic 10", /* [1][2] */
"Courier New Bold Italic 12", /* [1][3] */
"Courier New Bold Italic 14", /* [1][4] */
"Courier New Bold Italic 18", /* [1][5] */
"Courier New Bold Italic 24", /* [1][6] */

"Courier New 6", /* [2][0] */
"Courier New 8", /* [2][1] */
"Courier New 10", /* [2][2] */
"Courier New 12", /* [2][3] */
"Courier New 14", /* [2][4] */
"Courier New 18", /* [2][5] */
"Courier New 24", /* [2][6] */

"Courier New Italic 6", /* [3][0] */
"Courier New Italic 8", /* [3][1] */
"Courier New Italic 10", /* [3][2] */
"Courier New Italic 12", /* [3][3] */
"Courier New Italic 14", /* [3][4] */
"Courier New Italic 18", /* [3][5] */
"Courier New Italic 24", /* [3][6] */

/* Helvetica */

"Arial Bold 6", /* [4][0] */
"Arial Bold 8", /* [4][1] */
"Arial Bold 10", /* [4][2] */
"Arial Bold 12", /* [4][3] */
"Arial Bold 14", /* [4][4] */
"Arial Bold 18", /* [4][5] */
"Arial Bold 24", /* [4][6] */

"Arial Bold Italic 6", /* [5][0] */
"Arial Bold Italic 8", /* [5][1] */
"Arial Bold Italic 10", /* [5][2] */
"Arial Bold Italic 12", /* [5][3] */
"Arial Bold Italic 14", /* [5][4] */
"Arial Bold Italic 18", /* [5][5] */
"Arial Bold Italic 24", /* [5][6] */

"Arial 6", /* [6][0] */
"Arial 8", /* [6][1] */
"Arial 10", /* [6][2] */
"Arial 12", /* [6][3] */
"Arial 14", /* [6][4] */
"Arial 18", /* [6][5] */
"Arial 24", /* [6][6] */

"Arial Italic 6", /* [7][0] */
"Arial Italic 8", /* [7][1] */
"Arial Italic 10", /* [7][2] */
"Arial Italic 12", /* [7][3] */
"Arial Italic 14", /* [7][4] */
"Arial Italic 18", /* [7][5] */
"Arial Italic 24", /* [7][6] */

/* Times */

"Times New Roman Bold 6", /* [8][0] */
"Times New Roman Bold 8", /* [8][1] */
"Times New Roman Bold 10", /* [8][2] */
"Times New Roman Bold 12", /* [8][3] */
"Times New Roman Bold 14", /* [8][4] */
"Times New Roman Bold 18", /* [8][5] */
"Times New Roman Bold 24", /* [8][6] */

"Times New Roman Bold Italic 6", /* [9][0] */
"Times New Roman Bold Italic 8", /* [9][1] */
"Times New Roman Bold Italic 10", /* [9][2] */
"Times New Roman Bold Italic 12", /* [9][3] */
"Times New Roman Bold Italic 14", /* [9][4] */
"Times New Roman Bold Italic 18", /* [9][5] */
"Times New Roman Bold Italic 24", /* [9][6] */

"Times New Roman 6", /* [10][0] */
"Times New Roman 8", /* [10][1] */
"Times New Roman 10", /* [10][2] */
"Times New Roman 12", /* [10][3] */
"Times New Roman 14", /* [10][4] */
"Times New Roman 18", /* [10][5] */
"Times New Roman 24", /* [10][6] */

"Times New Roman Italic 6", /* [11][0] */
"Times New Roman Italic 8", /* [11][1] */
"Times New Roman Italic 10", /* [11][2] */
"Times New Roman Italic 12", /* [11][3] */
"Times New Roman Italic 14", /* [11][4] */
"Times New Roman Italic 18", /* [11][5] */
"Times New Roman Italic 24", /* [11][6] */
null  /* terminator */
};

/// <summary>
/// Creates a font table of the given shape, filling each font from the shared default lists;
/// font_names, when given, supplies Windows names in type-major order.
/// </summary>
public WelvirioFontTable( int num_font_types_p, int num_font_sizes_p,
                     WelvirioObject font_names )
{
    int         k, kk, ks;
    WelvirioObject   new_font;
    String  java_name, x_name, win_name, ps_name;

    obj_type = FONT_TABLE_TYPE;
    obj_subtype = FONT_TABLE_SUBTYPE;
    // ftSetDefFontTable must run before the loops below, because they index the static name arrays
    // and use GOftDefaultNumFontTypes and GOftDefaultNumFontSizes, which it sets.
    obCreate();
    ftSetDefFontTable();

    num_font_types_obj = new WelvirioDDataPoint( WelvirioRole.DDATA_XR, null );
    num_font_sizes_obj = new WelvirioDDataPoint( WelvirioRole.DDATA_XR, null );

    // When the product is zero or negative, both counts fall back to 12 types and 7 sizes; for
    // example (5, 0) becomes (12, 7).
    if ( num_font_types_p * num_font_sizes_p <= 0 )
    {
	num_font_types_p = WelvirioFontTable.MAX_DEF_FONT_TYPES;
	num_font_sizes_p = WelvirioFontTable.MAX_DEF_FONT_SIZES;
    }

    ((WelvirioDDataValue) ((WelvirioDataPoint) num_font_types_obj).data_obj).value = num_font_types_p;
    ((WelvirioDDataValue) ((WelvirioDataPoint) num_font_sizes_obj).data_obj).value = num_font_sizes_p;

    // Created with room for num_font_types_p rows; rows are appended with Add in the loop below.
    font_array = new
	WelvirioDynArray( WelvirioContainerType.WELVIRIO_NON_DRAWABLE_OBJECT, num_font_types_p, 0 );

    int font_counter = 0;

    for( k = 0;  k < num_font_types_p;  ++k )
    {
	WelvirioObject   font_sarray;
	// A requested type past the last default type reuses the last one; with 12 default types, k =
	// 14 gives type_index 11.
	int type_index = ( k < GOftDefaultNumFontTypes - 1 ) ?
	    k : GOftDefaultNumFontTypes - 1;

	/* Create an array of sizes */
	font_sarray = new WelvirioDynArray( WelvirioContainerType.WELVIRIO_NON_DRAWABLE_OBJECT,
				       num_font_sizes_p, 0 );

	((WelvirioContainer) font_array).Add( font_sarray, 0, 0, null, null );

	for( kk = 0;  kk < num_font_sizes_p;  ++kk )
	{
	    int size_index = ( kk < GOftDefaultNumFontSizes - 1 ) ?
		kk : GOftDefaultNumFontSizes - 1;

	    // Maps the clamped pair into the flat default lists; with 7 default sizes, type 11 and
	    // size 3 give ks = 11 * 7 + 3 = 80.
	    ks = type_index * GOftDefaultNumFontSizes + size_index;
	    new_font = new WelvirioFont( ( String ) null, ( String ) null );

	    java_name = ( String ) ((WelvirioDynArray) java_font_names_array ).array[ks];
	    x_name = ( String ) ((WelvirioDynArray) x_font_names_array ).array[ks];

	    // font_counter walks every created font in row order, so font_names[0..size-1] covers the
	    // first fonts, and the rest take the default Windows name for their slot.
	    if ( font_names != null && font_counter < ((WelvirioDynArray) font_names).size )
		win_name = ( String ) ((WelvirioDynArray) font_names ).array[font_counter];
	    else
		win_name = ( String ) ((WelvirioDynArray) win_font_names_array ).array[ks];

	    ((WelvirioSDataValue) ((WelvirioDataPoint) ((WelvirioFont) new_font).x_name_obj).data_obj).value = x_name;
	    ((WelvirioSDataValue) ((WelvirioDataPoint) ((WelvirioFont) new_font).win_name_obj).data_obj).value = win_name;
	    ((WelvirioSDataValue) ((WelvirioDataPoint) ((WelvirioFont) new_font).java_name_obj).data_obj).value = java_name;

	    // The PostScript list exists only when a PostScript name file was opened, so otherwise
	    // ps_name_obj is left as the WelvirioFont constructor set it.
	    if ( ps_font_names_array != null )
	    {
		ps_name = (String) ((WelvirioDynArray) ps_font_names_array ).array[ks];
		((WelvirioSDataValue) ((WelvirioDataPoint) ((WelvirioFont) new_font).ps_name_obj).data_obj).value = ps_name;
	    }
	    ((WelvirioContainer) font_sarray).Add( new_font, 0, 0, null, null );
	    // Advanced once per font, not per row, so it indexes font_names across all rows.
	    ++font_counter;
	}
    }
}

/// <summary>
/// Clears the cached default lists and settings, setting the counts to 0; this makes the next
/// comparison in ftSetDefFontTable fail, as long as the global counts are not also 0.
/// </summary>
[DebuggerHidden]
internal static void ftResetDefFontTable()
{
    x_font_names_array = null;
    win_font_names_array = null;
    java_font_names_array = null;
    ps_font_names_array = null;
    GOftDefaultFontFile = null;
    GOftDefaultFontURL = null;
    GOftDefaultPSFontFile = null;
    GOftDefaultPSFontURL = null;

    GOftDefaultNumFontTypes = 0;
    GOftDefaultNumFontSizes = 0;
    GOftDefaultNumFonts     = 0;
}


/// <summary>
/// Rebuilds the static default name lists from the global settings, reading Java names and
/// PostScript names from optional files and padding with the built-in tables. It is also called
/// from every public constructor call.
/// </summary>
[DebuggerHidden]
internal static void ftSetDefFontTable()
{
    string  def_font_file;
    string  ps_font_file;
    string  def_ps_name = null;
    String  tab_name;
    int         tab_index, nft, nfs, k;
    int		type_index;
    int		size_index;

    // Returns early when the six kept settings equal the globals, which keeps repeated
    // constructions from rereading the name files.
    if ( GOftDefaultNumFontTypes ==
         ((WelvirioDDataValue) WelvirioGlobal.DefaultNumFontTypes).value  &&
         GOftDefaultNumFontSizes ==
         ((WelvirioDDataValue) WelvirioGlobal.DefaultNumFontSizes).value  &&
         String.Equals( GOftDefaultFontFile,
			((WelvirioSDataValue) WelvirioGlobal.DefaultFontFile).value,
			StringComparison.Ordinal )  &&
         String.Equals( GOftDefaultFontURL,
			((WelvirioSDataValue) WelvirioGlobal.DefaultFontURL).value,
			StringComparison.Ordinal )  &&
         String.Equals( GOftDefaultPSFontFile,
			((WelvirioSDataValue) WelvirioGlobal.DefaultPSFontFile).value,
			StringComparison.Ordinal )  &&
         String.Equals( GOftDefaultPSFontURL,
			((WelvirioSDataValue) WelvirioGlobal.DefaultPSFontURL).value,
			StringComparison.Ordinal )
         )
	return;

    // Drops the old lists first, so a PostScript list from an earlier rebuild does not remain when
    // no PostScript file is opened this time.
    ftResetDefFontTable();

    GOftDefaultNumFontTypes = ( int )
        ((WelvirioDDataValue) WelvirioGlobal.DefaultNumFontTypes).value;
    GOftDefaultNumFontSizes = ( int )
        ((WelvirioDDataValue) WelvirioGlobal.DefaultNumFontSizes).value;
    GOftDefaultNumFonts = GOftDefaultNumFontTypes * GOftDefaultNumFontSizes;

    // A count of zero or less makes the error handler run and then ends the process with exit code
    // 1.
    if ( GOftDefaultNumFonts <= 0 )
    {
	WelvirioGlobal.ErrorHandler( "Invalid number of default font types or sizes.",
				USER_ERROR, null );
	Environment.Exit(1);
    }

    GOftDefaultFontFile = ((WelvirioSDataValue) WelvirioGlobal.DefaultFontFile).value;
    GOftDefaultFontURL  = ((WelvirioSDataValue) WelvirioGlobal.DefaultFontURL).value;
    GOftDefaultPSFontFile = ((WelvirioSDataValue) WelvirioGlobal.DefaultPSFontFile).value;
    GOftDefaultPSFontURL  = ((WelvirioSDataValue) WelvirioGlobal.DefaultPSFontURL).value;

    int use_resource_manager;
    // A non-empty local file path wins and is opened without the resource manager; otherwise the
    // URL is opened through the resource manager. The PostScript file below follows the same rule.
    if ( GOftDefaultFontFile != null  &&  GOftDefaultFontFile.Length > 0 )
    {
	use_resource_manager = NO_RESOURCE_MANAGER;
	def_font_file = GOftDefaultFontFile;
    }
    else
    {
	use_resource_manager = USE_RESOURCE_MANAGER;
	def_font_file = GOftDefaultFontURL;
    }

    int use_container_resource_manager;
    if ( GOftDefaultPSFontFile != null  &&  GOftDefaultPSFontFile.Length > 0 )
    {
	use_container_resource_manager = NO_RESOURCE_MANAGER;
	ps_font_file = GOftDefaultPSFontFile;
    }
    else
    {
	use_container_resource_manager = USE_RESOURCE_MANAGER;
	ps_font_file = GOftDefaultPSFontURL;
    }

    // All three lists are sized for the full count up front; entries are appended by Add, so size
    // grows from 0.
    x_font_names_array = new
	WelvirioDynArray( WelvirioContainerType.STRING, GOftDefaultNumFonts, 0 );
    win_font_names_array = new
	WelvirioDynArray( WelvirioContainerType.STRING, GOftDefaultNumFonts, 0 );
    java_font_names_array = new
	WelvirioDynArray( WelvirioContainerType.STRING, GOftDefaultNumFonts, 0 );

    String  filename = def_font_file;
    if ( filename != null  &&  filename.Length > 0 )
    {
	// A null stream reports a user error and leaves the Java list empty, so all Java names then
	// come from the built-in table.
	Stream FIL = WelvirioUtil.OpenInputStream( def_font_file, use_resource_manager );
	if ( FIL == null )
	    WelvirioGlobal.ErrorHandler( "Can't open <" + filename + "> default font file.",
				    USER_ERROR, null );
	else
	{
	    StreamReader reader = new StreamReader( FIL );
	    tab_index = 0;

	    while( true )
	    {
		try {
		    tab_name = reader.ReadLine();
		}
		catch ( IOException )
		{
		    WelvirioGlobal.ErrorHandler( "Error reading <" + filename + "> font file.",
					    USER_ERROR, null );
		    break;
		}

		// ReadLine returns null at end of stream, which ends the loop.
		if ( tab_name == null )
		    break;
		
		// Blank lines and lines starting with '#' are skipped and do not use up a slot.
		if ( tab_name.Length == 0 )
		    continue;
		if ( tab_name[0] == '#' )
		    continue;

		// Stops once every slot has a name, so extra lines in the file are ignored.
		if ( tab_index >= GOftDefaultNumFonts )
		    break;

		((WelvirioContainer) java_font_names_array).Add( tab_name, 0, 0, 
							    null, null );
		++tab_index;
	    }
	    try {
		reader.Close();
	    }
	    catch( IOException )
	    {
	    }
	}
    }

    filename = ps_font_file;
    if ( filename != null  &&  filename.Length > 0 )
    {
	Stream FIL = WelvirioUtil.OpenInputStream( ps_font_file, use_container_resource_manager );

	if ( FIL == null )
	    WelvirioGlobal.ErrorHandler( "Can't open <" + filename + "> default ps_font file.",
				    USER_ERROR, null );
	else
	{
            StreamReader reader = new StreamReader( FIL );
	    // The PostScript list is created only after the file opens, so a null list later means
	    // that no PostScript file was opened.
	    ps_font_names_array = new
		WelvirioDynArray( WelvirioContainerType.STRING, GOftDefaultNumFonts, 0 );

	    tab_index = 0;

	    while( true )
	    {
		try {
		    tab_name = reader.ReadLine();
		}
		catch ( IOException )
		{
		    WelvirioGlobal.ErrorHandler( "Error reading <" + filename + ">PS font file.",
					    USER_ERROR, null );
		    break;
		}

		if ( tab_name == null )
		    break;
		
		if ( tab_name.Length == 0 )
		    continue;
		if ( tab_name[0] == '#' )
		    continue;

		if ( tab_index >= GOftDefaultNumFonts )
		    break;

		((WelvirioContainer) ps_font_names_array).Add( tab_name, 0, 0, null, null );
		++tab_index;
	    }
	    try {
		reader.Close();
	    }
	    catch ( IOException )
	    {
	    }
	}
    }

    // The last PostScript name read becomes the padding for the remaining PostScript slots; if the
    // file opened but held no usable lines, the padding is null.
    if ( ps_font_names_array != null )
    {
	if ( ((WelvirioDynArray) ps_font_names_array).size != 0 )
	    def_ps_name = (String)( ((WelvirioDynArray) ps_font_names_array ).array[
                                 ((WelvirioDynArray) ps_font_names_array).size - 1] );
	else
	    def_ps_name = null;
    }

    tab_index = 0;
    for( nft = 0;  nft < GOftDefaultNumFontTypes;  ++nft )
    {
	// Clamps to the 12 by 7 built-in tables; for example nft = 15 and nfs = 9 give k = 11 * 7 + 6
	// = 83.
	type_index = ( nft < 11 ) ? nft : 11;
	for( nfs = 0;  nfs < GOftDefaultNumFontSizes;  ++nfs )
	{
	    size_index = ( nfs < 6 ) ? nfs : 6;
	    k = type_index * 7 + size_index;

	    // Slots already filled from the file are kept; tab_index equals the slot index, so Java
	    // names are added only from the first unfilled slot onward. For example, with 3 names
	    // read, defaults start at slot 3.
	    if ( tab_index >= ((WelvirioDynArray) java_font_names_array).size )
		((WelvirioContainer) java_font_names_array).Add( def_java_font_names[k],
							    0, 0, 
							    null, null );
	    ((WelvirioContainer) x_font_names_array).Add( def_x_font_names[k],
						  0, 0, null, null );
	    ((WelvirioContainer) win_font_names_array).Add( def_win_font_names[k],
						  0, 0, null, null );

	    // Pads PostScript names the same way as Java names, but with the single def_ps_name
	    // instead of per-slot built-in names.
	    if ( ps_font_names_array != null  &&  tab_index >= 
                 ((WelvirioDynArray) ps_font_names_array).size )
		((WelvirioContainer) ps_font_names_array ).Add( def_ps_name,
						  0, 0, null, null );
	    ++tab_index;
	}
    }

}


/// <summary>
/// Returns the shared default font table, loading it through WelvirioScreen.scFTLoadFile when the
/// global file name has changed since the last call.
/// </summary>
[DebuggerHidden]
internal static WelvirioObject ftGetDefaultFontTable()
{
    WelvirioObject   ft_val;

    // An ordinal compare that also matches two nulls, so the first call with a null name does not
    // load anything.
    if ( !String.Equals( ((WelvirioSDataValue) WelvirioGlobal.DefaultFontTableFile).value,
                         GOftDefaultFontTableFile, StringComparison.Ordinal ) )
    {
	GOftDefaultFontTableFile =
	    ((WelvirioSDataValue) WelvirioGlobal.DefaultFontTableFile).value;

	// An empty or null name stores null in the shared reference rather than loading a file.
	if ( GOftDefaultFontTableFile == null  ||
	     GOftDefaultFontTableFile.Length == 0 )
	    ft_val = null;
	else
	    ft_val = WelvirioScreen.scFTLoadFile( null, GOftDefaultFontTableFile );

	((WelvirioResourceReference) WelvirioGlobal.DefaultFontTableRef).object_cs = ft_val;
    }

    // Returns whatever the reference holds, even when no load happened in this call.
    return ((WelvirioResourceReference) WelvirioGlobal.DefaultFontTableRef).object_cs;
}

/// <summary>
/// Produces a copy through the copying constructor, passing msg through to each part's obClone.
/// </summary>
public WelvirioObject Clone( WelvirioMessage msg )
{
    return new WelvirioFontTable( this, msg );
}

/// <summary>
/// Copies the type ids and clones each of the three parts, keeping null parts as null; unlike the
/// public constructor, it neither calls obCreate nor rebuilds the default lists.
/// </summary>
WelvirioFontTable( WelvirioObject orig_obj, WelvirioMessage msg )
{
    obj_type = FONT_TABLE_TYPE;
    obj_subtype = FONT_TABLE_SUBTYPE;
    num_font_types_obj = ( ((WelvirioFontTable) orig_obj).num_font_types_obj == null )
	? null : ((WelvirioFontTable) orig_obj).num_font_types_obj.obClone( msg );
    num_font_sizes_obj = ( ((WelvirioFontTable) orig_obj).num_font_sizes_obj == null )
	? null : ((WelvirioFontTable) orig_obj).num_font_sizes_obj.obClone( msg );
    font_array = ( ((WelvirioFontTable) orig_obj).font_array == null )
	? null : ((WelvirioFontTable) orig_obj).font_array.obClone( msg );
}

/// <summary>
/// Creates an empty table and fills its three parts from the stream carried in msg.
/// </summary>
[DebuggerHidden]
internal WelvirioFontTable( WelvirioMessage msg )
{
    obj_type = FONT_TABLE_TYPE;
    obj_subtype = FONT_TABLE_SUBTYPE;
    ftReadWrite( msg );
}

/// <summary>
/// Reads or writes the type count, size count and font array, in that order; reading depends on the
/// same order used when writing.
/// </summary>
int ftReadWrite( WelvirioMessage msg )
{
    WelvirioStream fil;

    fil = ((WelvirioSLMessage) msg).fil;

    // The stream's xflags decide the direction for each part; when reading, each field is replaced
    // by the object read.
    if ( fil.xflags == STREAM_WRITE )
	fil.WriteObject( num_font_types_obj );
    else
	num_font_types_obj = fil.ReadObject();

    if ( fil.xflags == STREAM_WRITE )
	fil.WriteObject( num_font_sizes_obj );
    else
	num_font_sizes_obj = fil.ReadObject();

    if ( fil.xflags == STREAM_WRITE )
	fil.WriteObject( font_array );
    else
	font_array = fil.ReadObject();

    return 0;
}

/// <summary>
/// Forwards msg to the two count objects and then the font array, with no per-message handling of
/// its own.
/// </summary>
int ftTraverseSaved( WelvirioMessage msg )
{
    num_font_types_obj.obSendMessage( msg );
    num_font_sizes_obj.obSendMessage( msg );
    font_array.obSendMessage( msg );

    return 0;
}

/// <summary>
/// Updates the count objects, resizes the table on pre-draw, and passes msg down through each row
/// of fonts.
/// </summary>
int ftTraverse( WelvirioMessage msg )
{
    int                 tab_index;

    WelvirioObject font_sarray = font_array;

    // The count objects get the message first, so that the MSG_PRE_DRAW case below reads their
    // current values.
    num_font_types_obj.obSendMessage( msg );
    num_font_sizes_obj.obSendMessage( msg );

    switch ( msg.type )
    {
      case MSG_PRE_DRAW:
	num_font_types = ( int )
            ((WelvirioDDataValue) ((WelvirioDataPoint) num_font_types_obj).data_obj).value;
	num_font_sizes = ( int )
            ((WelvirioDDataValue) ((WelvirioDataPoint) num_font_sizes_obj).data_obj).value;

	// A zero count means the default shape, 12 types or 7 sizes.
	if ( num_font_types == 0 )
	    num_font_types = WelvirioFontTable.MAX_DEF_FONT_TYPES;
	if ( num_font_sizes == 0 )
	    num_font_sizes = WelvirioFontTable.MAX_DEF_FONT_SIZES;

	// Flush is given the new row count whenever the type count differs from the current number of
	// rows.
	if ( num_font_types != ((WelvirioDynArray) font_array).size )
	    ((WelvirioBasicContainer) font_array).Flush( num_font_types );

	// Only row 0 is compared with the size count; if it differs, Flush is applied to every row up
	// to num_font_types.
	if ( num_font_sizes !=
             ((WelvirioDynArray) ((WelvirioDynArray) font_array).array[0]).size )
	    for( tab_index = 0;  tab_index < num_font_types;  ++tab_index )
	    {
		((WelvirioBasicContainer) ((WelvirioDynArray) font_array).array[tab_index]).
                    Flush( num_font_sizes );
	    }
	break;

      case MSG_CLEAN_OBJECT:
	// Resetting the cached counts to 0 means the next MSG_PRE_DRAW takes them again from the count
	// objects.
	num_font_types = num_font_sizes = 0;
	break;

      default: break;
    }

    // This visits each row of sizes, not each single font. WelvirioMessage.Traverse is relied on
    // to descend into each row.
    int num_fonts = ((WelvirioDynArray) font_array).size;
    for( tab_index = 0;  tab_index < num_fonts;  ++tab_index )
    {
	WelvirioObject    font_tab;

	font_tab = ( WelvirioObject ) ( ((WelvirioDynArray) font_sarray).array[
                   tab_index]);
	WelvirioMessage.Traverse( font_tab, msg );
    }

    return 0;
}

/// <summary>
/// Sets up_to_date to false when the changed object is one of the two count objects; a change to
/// font_array alone does not.
/// </summary>
int ftChange( WelvirioMessage msg )
{
    object remote;

    remote = ((WelvirioBaseChangeMessage) msg).change_object;

    if ( remote == (object) num_font_types_obj  ||  
         remote == (object) num_font_sizes_obj )
    {
	up_to_date = false;
    }

    return 0;
}

/// <summary>
/// Returns the stored part objects themselves for the three supported ids, not their numeric
/// values.
/// </summary>
public object GetSpecAttribute( int attr_id )
{
    switch( attr_id )
    {
    case ATTR_NUM_FONT_TYPES:
	return num_font_types_obj;
    case ATTR_NUM_FONT_SIZES:
	return num_font_sizes_obj;
    case ATTR_FONT_ARRAY:
	return font_array;
    default:
	WelvirioGlobal.ErrorHandler( "Invalid default case.", INTERNAL_ERROR, null );
	return null;
    }
}

/// <summary>
/// Applies an attribute value; for the count ids it returns whether the value was applied or the
/// new object is non-null, and for the font array it always returns true.
/// </summary>
public bool SetSpecAttribute( int attr_id, Object attr )
{
    switch( attr_id )
    {
    case ATTR_NUM_FONT_TYPES:
	// When the current count object is a data object, the value is set inside it through
	// WelvirioAttribute.SetAttr; otherwise attr replaces the object outright.
	if ( num_font_types_obj != null  &&
	     num_font_types_obj.obj_type == DATA_OBJ_TYPE )
	    return WelvirioAttribute.SetAttr( num_font_types_obj, attr );
	else
	    return ( ( num_font_types_obj = ( WelvirioObject ) attr ) != null );
    case ATTR_NUM_FONT_SIZES:
	if ( num_font_sizes_obj != null  &&
	     num_font_sizes_obj.obj_type == DATA_OBJ_TYPE )
	    return WelvirioAttribute.SetAttr( num_font_sizes_obj, attr );
	else
	    return ( ( num_font_sizes_obj = ( WelvirioObject ) attr ) != null );
    // Replaces the font array as given, null included.
    case ATTR_FONT_ARRAY:
	font_array = ( WelvirioObject ) attr;
	return true;
    default:
	WelvirioGlobal.ErrorHandler( "Invalid default case.", INTERNAL_ERROR, null );
	return false;
    }
}

/// <summary>
/// Routes a message by type: file I/O to ftReadWrite, draw and clean to ftTraverse, traversal and
/// setup messages to ftTraverseSaved, and change notices to ftChange.
/// </summary>
public int SendMessage( WelvirioMessage msg )
{
    switch ( msg.type )
    {
    case MSG_READ_OR_WRITE_FILE:
	return ( ftReadWrite( msg ) );
    case MSG_PRE_DRAW:
    case MSG_DRAW:
    case MSG_CLEAN_OBJECT:
	return ( ftTraverse( msg ) );
    case MSG_TRAVERSE_FOR_COLLECT:
    case MSG_TRAVERSE_FOR_UPDATE:
    case MSG_TRAVERSE_FOR_COPY:
    case MSG_TRAVERSE_FOR_ATTR_UPDATE:
    case MSG_SET_OBJECT_LEVEL:
    case MSG_TRAVERSE_FOR_CREATE_TF:
    case MSG_TRAVERSE_FOR_WRITE_TF:
    case MSG_INITIALIZE:
	return ( ftTraverseSaved( msg ) );
    case MSG_CHANGE:
	return ( ftChange( msg ) );
    // Message types not listed are ignored and report 0.
    default: return 0;
    }
}

}
}
