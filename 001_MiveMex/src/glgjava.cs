/*
 * Defines four message types derived from WelvirioMessage, each carrying its own payload fields,
 * plus a wildcard string matcher. Every message class passes an integer type to the base
 * constructor. Each one overrides init() to clear its own fields to their defaults, then calls
 * base.init() and returns that result, so a reset message keeps no leftover payload.
 * WelvirioExp.PatternMatch matches a string against a pattern where '*' and '?' are wildcards,
 * recursing on shorter substrings. It depends on the static constructor having built the set of
 * special characters it searches for.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Drawing.Printing;

namespace MiveMex
{
    internal class WelvirioCreateObjectArrayMessage : WelvirioMessage
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal int object_count;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal WelvirioObject object_array;

        [DebuggerHidden]
        internal WelvirioCreateObjectArrayMessage(int type)
            : base(type)
        {
        }

        /// <summary>
        /// Clears object_count to 0 and object_array to null, then returns whatever base.init()
        /// returns.
        /// </summary>
        [DebuggerHidden]
        internal override WelvirioMessage init()
        {
            object_count = default(int);
            object_array = default(WelvirioObject);
            return base.init();
        }
    }

    internal class WelvirioUpdateViewportsMessage : WelvirioMessage
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal int call_code;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal int load_code;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal int a086;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal WelvirioObject vp_list;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal System.Drawing.Graphics a126;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal Rectangle a127;

        [DebuggerHidden]
        internal WelvirioUpdateViewportsMessage(int type)
            : base(type)
        {
        }

        /// <summary>
        /// Resets the integer fields to 0, vp_list and a126 to null, and a127 to an empty Rectangle
        /// at (0,0) with zero size, before the base reset runs.
        /// </summary>
        [DebuggerHidden]
        internal override WelvirioMessage init()
        {
            call_code = default(int);
            load_code = default(int);
            a086 = default(int);
            vp_list = default(WelvirioObject);
            a126 = default(Graphics);
            a127 = default(Rectangle);
            return base.init();
        }
    }

    internal class WelvirioTraverseMessage : WelvirioMessage
    {
        /// <summary>
        /// The message carried by this traversal message; init() clears it to null along with the
        /// two flags.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal WelvirioMessage client_msg;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal bool a099;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal bool a100;

        [DebuggerHidden]
        internal WelvirioTraverseMessage(int type)
            : base(type)
        {
        }

        [DebuggerHidden]
        internal override WelvirioMessage init()
        {
            client_msg = default(WelvirioMessage);
            a099 = default(bool);
            a100 = default(bool);
            return base.init();
        }
    }

    internal class WelvirioResOPMessage : WelvirioMessage
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal string resource_name;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal WelvirioTypedValue typed_value;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal int attr_type;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal int attr_subtype;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal bool a104;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal bool a105;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal bool is_attr;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal bool a130;

        [DebuggerHidden]
        internal WelvirioResOPMessage(int type)
            : base(type)
        {
        }

        /// <summary>
        /// Clears the resource name and typed value to null, both attribute codes to 0 and all four
        /// flags to false before the base reset.
        /// </summary>
        [DebuggerHidden]
        internal override WelvirioMessage init()
        {
            resource_name = null;
            typed_value = null;
            attr_type = default(int);
            attr_subtype = default(int);
            a104 = default(bool);
            a105 = default(bool);
            is_attr = default(bool);
            a130 = default(bool);
            return base.init();
        }
    }

    internal class WelvirioExp
    {
        private static string spec_symbols_array;

        /// <summary>
        /// Implements pattern matching.
        /// </summary>
        /// <param name="pattern">Pattern to match. "*" matches any sequence of characters, "?" matches a single character.</param>
        /// <param name="string_cs">String being matched.</param>
        /// <param name="exclude_tail">Tail to be excluded from the string before matching, if present.</param>
        /// <returns>true if match, false otherwise.</returns>
        [DebuggerHidden]
        internal static bool PatternMatch(string pattern, string string_cs, string exclude_tail)
        {
            // A null pattern matches any string, including a null one.
            if (pattern == null)
            {
                return true;
            }
            // A null string is from here on matched as the empty string.
            if (string_cs == null)
            {
                string_cs = "";
            }

            int i;
            // A non-empty tail found at the end of the string is removed once, comparing
            // ordinally. The recursive call passes null so the shorter string is not stripped
            // again. Example: tail ".bak" turns "a.bak" into "a" before matching.
            if (exclude_tail != null)
            {
                i = exclude_tail.Length;
                if (i > 0)
                {
                    int 	string_len = string_cs.Length;
                    if (string_len >= i && string_cs.EndsWith(exclude_tail, StringComparison.Ordinal))
                    {
                        String new_string = string_cs.Substring(0, string_len - i);

                        return WelvirioExp.PatternMatch(pattern, new_string, null);
                    }
                }
            }

            int pattern_len = pattern.Length;
            // An empty pattern matches only an empty string.
            if (pattern_len == 0)
            {
                return (string_cs.Length == 0) ? true : false;
            }

            int n;

            /* Find the first special char */
            n = WelvirioUtil.array_index_of(pattern, 0, pattern_len, WelvirioExp.spec_symbols_array);
            // The code treats -1 as no wildcard found, so the whole pattern must equal the string
            // exactly under ordinal, case-sensitive comparison.
            if (n == -1)
            {
                if (pattern != null && string_cs != null)
                {
                    return (pattern.Equals(string_cs, StringComparison.Ordinal));
                }
                else
                {
                    return (pattern == string_cs);
                }
            }

            // A literal prefix before the first wildcard must match the string's first n
            // characters. If the string is shorter, the comparison differs and the result is
            // false. Example: pattern "ab*" against "abc" gives n = 2; the prefixes agree, and
            // matching continues with "*" against "c".
            if (n != 0)
            {
                if (String.Compare(pattern, 0, string_cs, 0, n, StringComparison.Ordinal) != 0)
                {
                    return false;
                }
                else
                {
                    return PatternMatch(pattern.Substring(n), string_cs.Substring(n), null);
                }
            }

            char c;
            c = pattern[n];
            switch (c)
            {
                case '*':
                    // With no characters left, the star matches the empty sequence, so only the
                    // rest of the pattern is checked against the empty string.
                    if (string_cs.Length == 0)
                    {
                        return PatternMatch(pattern.Substring(1), string_cs, null);
                    }

                    pattern = pattern.Substring(1);

                    /* Optimization: if no special chars follow, match the rest
                     of the pattern with the end of the string */
                    int index1 = WelvirioUtil.array_index_of(pattern, 0, pattern.Length, WelvirioExp.spec_symbols_array);
                    // When the rest of the pattern is literal, the star absorbs everything except
                    // the last pattern_length characters. Example: "*.txt" against "a.txt" leaves
                    // ".txt"; its length 4 is at most 5, and the last four characters equal it, so
                    // the result is true.
                    if (index1 == -1)
                    {
                        int pattern_length = pattern.Length;
                        // A trailing star matches any remaining characters.
                        if (pattern_length == 0)
                        {
                            return true;
                        }

                        int string_length = string_cs.Length;
                        if (pattern_length > string_length)
                        {
                            return false;
                        }

                        if (String.Compare(pattern, 0, string_cs, string_length - pattern_length,
                           pattern_length, StringComparison.Ordinal) == 0)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }

                    // The star is tried against 0, 1, 2 and more leading characters, dropping one
                    // character per attempt. The loop returns false once the string is exhausted,
                    // without testing the rest of the pattern against an empty string.
                    while (!(PatternMatch(pattern, string_cs, null)))
                    {
                        string_cs = string_cs.Substring(1);
                        if (string_cs.Length == 0)
                        {
                            return false;
                        }
                        continue;
                        
                    }
                    return true;
                case '?':
                    // '?' consumes exactly one character, so it fails on an empty string.
                    if (string_cs.Length == 0) return false;
                    return PatternMatch(pattern.Substring(1), string_cs.Substring(1), null);
                default:
                    // Reached only if the found index points at a character outside the special
                    // set. The error is reported through the global handler and the match fails.
                    WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null);
                    return false;
            }
        }

        /// <summary>
        /// Builds the special-character string "*?" that every wildcard search uses. As a static
        /// constructor, it runs before the first PatternMatch call.
        /// </summary>
        static WelvirioExp()
        {
            Char c = '*';
            spec_symbols_array = c.ToString() + '?'.ToString();
        }
    }        
}
