/*
 * String extension and helper methods: picking one of two format strings, stripping accents or
 * non-digits, trimming, bulk replacement, a loose HTML check and random digit strings.
 */
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace System
{
    public static class StringTools
    {
        /// <summary>
        /// Picks the format string by condition, then formats it with args. For one to three
        /// arguments, C# resolves to the fixed-arity overloads below instead of this params form.
        /// </summary>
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
        /// FormD splits accented letters into a base letter plus a combining mark, and the regex
        /// then drops the marks and any other character that is not an ASCII letter, digit, space
        /// or hyphen. For example, "  São Paulo! " becomes "Sao Paulo".
        /// </summary>
        public static string RemoverAcentos(this string texto)
        {
            var r = new Regex("[^a-zA-Z0-9 -]");
            return r.Replace(texto.Normalize(NormalizationForm.FormD).TrimEndStart(), "");
        }

        /// <summary>
        /// Keeps ASCII digits only, e.g. "(11) 9876-5432" gives "1198765432".
        /// </summary>
        public static string SomenteDigitos(this string texto)
        {
            return Regex.Replace(texto, "[^0-9]", "");
        }

        public static string TrimEndStart(this string texto)
        {
            return texto.TrimEnd().TrimStart();
        }

        public static string EmptyOrWhiteSpaceToNull(this string texto)
        {
            return string.IsNullOrWhiteSpace(texto) ? null : texto;
        }

        /// <summary>
        /// Replacements are applied in array order to the running result. For example, "a-b_c" with
        /// ["-", "_"] and " " gives "a b c".
        /// </summary>
        public static string MultiplesReplace(this string texto, string[] oldValues, string newValue)
        {
            foreach (var oldValue in oldValues)
            {
                texto = texto.Replace(oldValue, newValue);
            }
            return texto;
        }

        /// <summary>
        /// Any "&lt;" followed, after optional whitespace, by a word character or one of ( ) / ? +
        /// counts as a match. So "&lt;div&gt;" and "&lt;/p&gt;" match, and so does "x &lt;y".
        /// </summary>
        public static bool IsHtml(this string texto)
        {
            return Regex.IsMatch(texto, "<(\\s*[(\\/?)\\w+]+)");
        }

        /// <summary>
        /// Each of the tamanho characters is an independently chosen digit, so the result may start
        /// with "0". A tamanho of 0 gives an empty string, and a negative tamanho makes
        /// Enumerable.Repeat throw.
        /// </summary>
        public static string RandomNumSequence(int tamanho)
        {
            var random = new Random();
            return new string(Enumerable.Repeat("0123456789", tamanho)
                                        .Select(s => s[random.Next(s.Length)]).ToArray());
        }
    }
}
