/*
 * Garbage-free number and format appending for the HUD, frame counter and high score table, which
 * rebuild their text every frame: Concat appends an int's digits without making a string, and
 * ConcatFormat fills the {0}, {1} and {2} places of a format string with its arguments.
 */
namespace System.Text
{
    public static class StringBuilderFormat
    {
        /// <summary>
        /// Appends the decimal digits of val, with a leading '-' when it is negative.
        /// </summary>
        public static StringBuilder Concat(this StringBuilder sb, int val)
        {
            long value = val;
            if (value < 0)
            {
                sb.Append('-');
                value = -value;
            }

            int start = sb.Length;
            do
            {
                sb.Append((char)('0' + value % 10));
                value /= 10;
            }
            while (value > 0);

            // The digits went in lowest first, so they are turned round in place.
            for (int i = start, j = sb.Length - 1; i < j; i++, j--)
            {
                char c = sb[i];
                sb[i] = sb[j];
                sb[j] = c;
            }

            return sb;
        }

        public static StringBuilder ConcatFormat<A>(this StringBuilder sb, string formatString, A arg1)
        {
            return ConcatFormat<A, int, int>(sb, formatString, arg1, 0, 0);
        }

        public static StringBuilder ConcatFormat<A, B>(this StringBuilder sb, string formatString, A arg1, B arg2)
        {
            return ConcatFormat<A, B, int>(sb, formatString, arg1, arg2, 0);
        }

        /// <summary>
        /// Copies formatString, putting each argument where its {n} stands.
        /// </summary>
        public static StringBuilder ConcatFormat<A, B, C>(this StringBuilder sb, string formatString, A arg1, B arg2, C arg3)
        {
            for (int i = 0; i < formatString.Length; i++)
            {
                char c = formatString[i];
                if (c == '{' && i + 2 < formatString.Length && formatString[i + 2] == '}')
                {
                    switch (formatString[i + 1])
                    {
                        case '0': ConcatArg(sb, arg1); i += 2; continue;
                        case '1': ConcatArg(sb, arg2); i += 2; continue;
                        case '2': ConcatArg(sb, arg3); i += 2; continue;
                    }
                }
                sb.Append(c);
            }

            return sb;
        }

        static void ConcatArg<T>(StringBuilder sb, T arg)
        {
            if (arg is int)
                sb.Concat((int)(object)arg);
            else
                sb.Append(arg);
        }
    }
}
