namespace Transliteration
{
    /// <summary>
    /// One look-alike letter in its Russian and English spelling (TransliterationSearch's maps).
    /// </summary>
    internal sealed class LanguagePair<TRussian, TEnglish>
    {
        public LanguagePair(TRussian russian, TEnglish english)
        {
            Russian = russian;
            English = english;
        }

        public TRussian Russian { get; private set; }

        public TEnglish English { get; private set; }
    }
}
