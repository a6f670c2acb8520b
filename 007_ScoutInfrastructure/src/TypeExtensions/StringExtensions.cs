using System.Globalization;
using System.Text;

namespace Scout.Infrastructure.TypeExtensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Removes all non printable characters (format and control characters) and produces a new string.
        /// 
        /// !!! DOES NOT yet support surrogate characters !!! that is characters that have a preceding char in
        /// the range of high ( or low ) surrogate chars that doesnt check out as a valid UTF8 codepoint.
        /// </summary>
        public static string FilterNonPrintableCharacters(this string source)
        {
            // Null, empty and whitespace-only input comes back unchanged; whitespace is neither a
            // format nor a control character, so filtering would not alter it anyway.
            if (string.IsNullOrWhiteSpace(source))
            {
                return source;
            }

            var stringBuilder = new StringBuilder();
            foreach (var character in source)
            {
                // Each UTF-16 code unit is judged alone, so a surrogate pair is kept or dropped
                // unit by unit rather than as one code point.
                var unicodeCategory = char.GetUnicodeCategory(character);
                if ( unicodeCategory != UnicodeCategory.Format
                     && unicodeCategory != UnicodeCategory.Control )
                {
                    stringBuilder.Append(character);
                }
            }

            return stringBuilder.ToString();
        }
    }
}
