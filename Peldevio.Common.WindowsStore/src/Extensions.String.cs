/*
 * String helpers for joining a sequence with an optional separator and for shortening text with a
 * trailing ellipsis.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Peldevio
{
    public static partial class Extensions
    {
        public static string Concat(this IEnumerable<String> items, string separator)
        {
            StringBuilder sb = new StringBuilder();

            if (separator == null || separator == "")
                items.ForEach(s => 
                {
                    sb.Append(s);
                });
            else
            {
                var first = true;
                items.ForEach(s => 
                {
                    // The separator goes before every item except the first, so a, b, c joined
                    // with "-" gives "a-b-c".
                    if (!first)
                        sb.Append(separator);

                    first = false;
                    sb.Append(s);
                });
            }

            return sb.ToString();
        }

        public static string Truncate(this string s, int maxLength)
        {
            if (s == null || s.Length <= maxLength)
                return s;

            // The three dots count toward maxLength; for example, "abcdefgh" with 6 gives
            // "abc...".
            return s.Substring(0, maxLength - 3) + "...";
        }
    }
}
