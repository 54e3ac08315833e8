/*
 * Garbage-free number and format appending for the HUD, frame counter and high score table, which
 * rebuild their text every frame: Concat appends an int's digits without making a string, and
 * ConcatFormat fills the {0}, {1} and {2} places of a format string with its arguments; an int's
 * place may give its least number of digits with zeros, as {0:00}.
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
            return sb.Concat(val, 1);
        }

        /// <summary>
        /// As Concat, padding with leading zeros to at least minDigits digits.
        /// </summary>
        public static StringBuilder Concat(this StringBuilder sb, int val, int minDigits)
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
            while (value > 0 || sb.Length - start < minDigits);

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
        /// Copies formatString, putting each argument where its {n} or {n:00} stands.
        /// </summary>
        public static StringBuilder ConcatFormat<A, B, C>(this StringBuilder sb, string formatString, A arg1, B arg2, C arg3)
        {
            for (int i = 0; i < formatString.Length; i++)
            {
                char c = formatString[i];
                int end = (c == '{') ? formatString.IndexOf('}', i) : -1;
                if (end < 0)
                {
                    sb.Append(c);
                    continue;
                }

                // The zeros after the colon give the least number of digits.
                int minDigits = Math.Max(end - i - 3, 1);
                switch (formatString[i + 1])
                {
                    case '0': ConcatArg(sb, arg1, minDigits); break;
                    case '1': ConcatArg(sb, arg2, minDigits); break;
                    case '2': ConcatArg(sb, arg3, minDigits); break;
                }
                i = end;
            }

            return sb;
        }

        static void ConcatArg<T>(StringBuilder sb, T arg, int minDigits)
        {
            if (arg is int)
                sb.Concat((int)(object)arg, minDigits);
            else
                sb.Append(arg);
        }
    }
}
