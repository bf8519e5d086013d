using System;

namespace Elnerex.Shell
{
    /// <summary>
    /// Shell string helpers. StrCmpLogicalW is done in managed code (the shell's rule: runs of digits
    /// compare by value, the rest without case), so it works the same under Mono.
    /// </summary>
    public static class WinShellApi
    {
        public static int StrCmpLogicalW(string psz1, string psz2)
        {
            if (ReferenceEquals(psz1, psz2)) return 0;
            if (psz1 == null) return -1;
            if (psz2 == null) return 1;

            int i1 = 0, i2 = 0;
            while (i1 < psz1.Length && i2 < psz2.Length)
            {
                if (char.IsDigit(psz1[i1]) && char.IsDigit(psz2[i2]))
                {
                    int s1 = i1, s2 = i2;
                    while (i1 < psz1.Length && char.IsDigit(psz1[i1])) i1++;
                    while (i2 < psz2.Length && char.IsDigit(psz2[i2])) i2++;
                    string d1 = psz1.Substring(s1, i1 - s1).TrimStart('0');
                    string d2 = psz2.Substring(s2, i2 - s2).TrimStart('0');
                    if (d1.Length != d2.Length) return d1.Length < d2.Length ? -1 : 1;
                    int c = string.CompareOrdinal(d1, d2);
                    if (c != 0) return c < 0 ? -1 : 1;
                }
                else
                {
                    int c = string.Compare(psz1, i1, psz2, i2, 1, StringComparison.CurrentCultureIgnoreCase);
                    if (c != 0) return c < 0 ? -1 : 1;
                    i1++;
                    i2++;
                }
            }
            if (i1 < psz1.Length) return 1;
            if (i2 < psz2.Length) return -1;
            return 0;
        }
    }
}
