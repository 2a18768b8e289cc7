using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace System
{
    /// <summary>
    /// Helpers that pick a format string by a flag, plus string cleanup used on form input.
    /// </summary>
    public static class StringTools
    {
        public static string ConditionalFormat(bool condition, string formatIfTrue,
                                                string formatIfFalse, params object[] args)
        {
            return string.Format(condition ? formatIfTrue : formatIfFalse, args);
        }

        public static string ConditionalFormat(bool condition, string formatIfTrue,
                                                string formatIfFalse, object arg0)
        {
            return string.Format(condition ? formatIfTrue : formatIfFalse, arg0);
        }

        public static string ConditionalFormat(bool condition, string formatIfTrue,
                                                string formatIfFalse, object arg0, object arg1)
        {
            return string.Format(condition ? formatIfTrue : formatIfFalse, arg0, arg1);
        }

        public static string ConditionalFormat(bool condition, string formatIfTrue,
                                                string formatIfFalse, object arg0, object arg1, object arg2)
        {
            return string.Format(condition ? formatIfTrue : formatIfFalse, arg0, arg1, arg2);
        }

        /// <summary>
        /// FormD splits each accented letter into its base letter plus a mark, and the regex then
        /// drops the marks and anything else outside ASCII letters, digits, space and hyphen, e.g.
        /// "São Paulo!" -&gt; "Sao Paulo".
        /// </summary>
        public static string RemoverAcentos(this string arg0)
        {
            var r = new Regex("[^a-zA-Z0-9 -]");
            return r.Replace(arg0.Normalize(NormalizationForm.FormD).TrimEndStart(), "");
        }

        public static string SomenteDigitos(this string arg0)
        {
            // Keeps digits only, e.g. "123.456.789-09" -> "12345678909"; a null input throws.
            return Regex.Replace(arg0, "[^0-9]", "");
        }

        public static string TrimEndStart(this string arg0)
        {
            return arg0.TrimEnd().TrimStart();
        }

        public static string EmptyOrWhiteSpaceToNull(this string arg0)
        {
            return string.IsNullOrWhiteSpace(arg0) ? null : arg0;
        }

        public static string MultiplesReplace(this string arg0, string[] oldValues, string newValue)
        {
            foreach (var oldValue in oldValues)
            {
                // Replacements run in array order, so text produced by one replacement can be
                // matched by a later old value.
                arg0 = arg0.Replace(oldValue, newValue);
            }
            return arg0;
        }

        public static bool IsHtml(this string arg0)
        {
            return Regex.IsMatch(arg0, "<(\\s*[(\\/?)\\w+]+)");
        }

        /// <summary>
        /// Each digit is drawn independently, so leading zeros are possible; 0 gives an empty
        /// string and a negative length throws.
        /// </summary>
        public static string RandomNumSequence(int tamanho)
        {
            var random = new Random();
            return new string(Enumerable.Repeat("0123456789", tamanho)
                                        .Select(s => s[random.Next(s.Length)]).ToArray());
        }
    }
}
