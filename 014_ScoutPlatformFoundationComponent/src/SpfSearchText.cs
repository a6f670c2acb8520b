/*
 * Supports case-insensitive substring search by storing the text upper-cased together with a bit
 * mask of its character classes. TryFind first rejects a pattern whose mask has a bit the text
 * lacks, because every character of a substring must appear in the text. Only then does it scan
 * with an ordinal IndexOf.
 */
using System;

namespace Scout.Platform.Foundation.Components
{
    public sealed class SpfSearchText
    {
        public readonly string TextUpperCase;
        public readonly long TextHash;

        public SpfSearchText(string text)
        {
            TextUpperCase = text?.ToUpperInvariant() ?? "";
            TextHash = CalcNameHash(TextUpperCase);
        }

        public bool TryFind(SpfSearchText pattern)
        {
            if (pattern == null)
                return false;

            // For example, text "1234" hashes to 120 and pattern "XY" hashes to 2. Because 120 & 2
            // is 0, false is returned without scanning.
            if ((TextHash & pattern.TextHash) != pattern.TextHash)
                return false;

            return TextUpperCase.IndexOf(pattern.TextUpperCase, StringComparison.Ordinal) >= 0;
        }

        #region Static methods

        private static readonly string MainChars = "АБВГДЕЁЖЗИЙКЛМНОПРСТУФХЦЧШЩЪЫЬЭЮЯ1234567890 (),.-№_ACDEIMNOPRST";
        private static readonly string EngChars = "BFGHJKLQUVWXYZ";
        private static readonly int[] SearchHashArray = new int[65535];

        static SpfSearchText()
        {
            for (var i = 0; i < MainChars.Length; i++)
            {
                var character = MainChars[i];
                SearchHashArray[character] = i + 2;
            }

            foreach (var character in EngChars)
                SearchHashArray[character] = 1;
        }

        private static long CalcNameHash(string text)
        {
            // Empty text yields 0, so an empty pattern passes the mask check and IndexOf finds it
            // at position 0.
            if (string.IsNullOrEmpty(text))
                return 0;

            long hash = 0;
            foreach (var character in text)
            {
                // Characters in neither table read 0 and share the lowest bit. All letters of
                // EngChars share the next bit.
                var sdig = SearchHashArray[character];
                long ldig = 1 << sdig;
                hash |= ldig;
            }

            return hash;
        }

        #endregion
    }
}
