using System.Collections.Generic;
using System.Linq;

namespace Transliteration
{
    // определяет какие варианты написания регистрационного номера покрывает заданная строка регистрационного номера
    internal class TransliterationSearch
    {
        /// <summary>
        /// Both maps cover only the eleven letters that look alike in the two alphabets; any other
        /// character, digits included, passes through unchanged.
        /// </summary>
        private static readonly Dictionary<char, char> RussianEnglishMap;
        private static readonly Dictionary<char, char> EnglishRussianMap;

        static TransliterationSearch()
        {
            var rus = new[] { 'А', 'В', 'С', 'Е', 'Н', 'К', 'М', 'О', 'Р', 'Т', 'Х' };
            var eng = new[] { 'A', 'B', 'C', 'E', 'H', 'K', 'M', 'O', 'P', 'T', 'X' };
            var iso = rus.Zip(eng, (r, e) => new LanguagePair<char, char>(r, e)).ToArray();
            RussianEnglishMap = iso.ToDictionary(x => x.Russian, x => x.English);
            EnglishRussianMap = iso.ToDictionary(x => x.English, x => x.Russian);
        }

        // по значениям строится справочник дубликатов, который затем возвращается наружу
        public IDictionary<string, IReadOnlyCollection<string>> GroupVariants(IEnumerable<string> sourceKeys, IEnumerable<string> sourceValues)
        {
            // Longer keys go first so they claim matching values before a shorter key that is
            // their substring can; each value lands in at most one group.
            var orderedKeys = sourceKeys.Distinct().OrderByDescending(v => v.Length);

            // Values are compared in uppercase without spaces, in both the all-Cyrillic and
            // all-Latin spellings, so "а 123" and "A123" give the same variants.
            var valueToVariousLanguages = sourceValues.Distinct().ToDictionary(v => v, v => GetTransliterations(Normalize(v)));

            return orderedKeys.Aggregate(
                new Dictionary<string, IReadOnlyCollection<string>>(),
                (m, t) =>
                {
                    var withoutSpaces = Convert(Normalize(t), EnglishRussianMap);
                    // The key loses its spaces and is spelled in uppercase Cyrillic, so the
                    // search finds it in the all-Cyrillic spelling of a value.
                    var matchingValues = valueToVariousLanguages.Where(
                        kvp => kvp.Value.Any(v => v.IndexOf(withoutSpaces, System.StringComparison.InvariantCultureIgnoreCase) != -1)).Select(kvp => kvp.Key).ToArray();
                    if (matchingValues.Any())
                    {
                        foreach (var v in matchingValues)
                        {
                            // Claimed values are removed so later, shorter keys cannot take them
                            // again.
                            valueToVariousLanguages.Remove(v);
                        }
                        // Keys matching no remaining value get no entry at all.
                        m.Add(t, matchingValues);
                    }
                    return m;
                });
        }

        // по строке регистрационного номера генерируются варианты регистрационного номера на разных раскладках
        public static IEnumerable<string> GetTransliterations(string registrationNumber)
        {
            // A value that is empty, or only whitespace, yields no variants and so never matches
            // any key.
            if (!registrationNumber.Any())
            {
                return Enumerable.Empty<string>();
            }

            // First variant turns look-alike Latin letters into Cyrillic, the second turns
            // Cyrillic into Latin.
            return new[] { EnglishRussianMap, RussianEnglishMap }.Select(m => Convert(registrationNumber, m));
        }

        // по строке регистрационного номера генерируются варианты регистрационного номера на указанной раскладке
        private static string Convert(string registrationNumber, IReadOnlyDictionary<char, char> charMap)
        {
            return registrationNumber.Aggregate(new System.Text.StringBuilder(registrationNumber.Length), (b, c) =>
            {
                char t;
                if (!charMap.TryGetValue(c, out t))
                {
                    t = c;
                }
                b.Append(t);
                return b;
            }).ToString();
        }

        // по строке регистрационного номера генерируется строка без пробельных символов в верхнем регистре
        private static string Normalize(string registrationNumber)
        {
            return RemoveSpaces(registrationNumber).ToUpperInvariant();
        }

        // по строке регистрационного номера генерируется строка, содержащая все символы, кроме пробельных
        private static string RemoveSpaces(string registrationNumber)
        {
            return new string(registrationNumber.Where(c => !char.IsWhiteSpace(c)).ToArray());
        }
    }
}
