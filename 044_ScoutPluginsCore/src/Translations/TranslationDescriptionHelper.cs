using System;

namespace Scout.Plugins.Core.Translations
{
    /// <summary>
    ///     Вспомогательный класс для получения составляющих полей Name / Description записи трансляции
    /// </summary>
    public static class TranslationDescriptionHelper
    {
        /// <summary>
        ///     Разделитель полей Name и Description для помещения их в единую ячейку
        /// </summary>
        private const string NameSplitter = "‼‼"; // '\x203C' - двойной восклицательный знак

        /// <summary>
        ///     Возвращает часть поля Name, без Description
        /// </summary>
        public static string GetNamePart(string name)
        {
            // A null name is treated as empty, so the result is never null.
            string tmpName = name ?? string.Empty;

            // The last separator is used, so any earlier separator stays in the name part; merged
            // values never hold more than one, because merging strips it from both halves.
            int descriptionSplitterPos = tmpName.LastIndexOf(NameSplitter, StringComparison.OrdinalIgnoreCase);
            if (descriptionSplitterPos < 0 || descriptionSplitterPos >= tmpName.Length)
            {
                return tmpName;
            }

            // With no separator the whole input comes back unchanged, so a value that was never
            // merged reads as pure name.
            return tmpName.Substring(0, descriptionSplitterPos);
        }

        /// <summary>
        ///     Возвращает часть поля Name, состоящую только из Description
        /// </summary>
        public static string GetDescriptionPart(string name)
        {
            string tmpName = name ?? string.Empty;

            int descriptionSplitterPos = tmpName.LastIndexOf(NameSplitter, StringComparison.OrdinalIgnoreCase);
            // With no separator the whole input is returned as the description too, so an unmerged
            // value reads the same through both getters.
            if (descriptionSplitterPos < 0 || descriptionSplitterPos > tmpName.Length - NameSplitter.Length)
            {
                return tmpName;
            }

            return tmpName.Substring(descriptionSplitterPos + NameSplitter.Length, (tmpName.Length - descriptionSplitterPos - NameSplitter.Length));
        }

        /// <summary>
        ///     Возвращает объединенное значение полей Name и Description для записи трансляции
        /// </summary>
        public static string MergeNameAndDescription(string name, string description)
        {
            // Separators are removed from both halves first so that splitting finds exactly the
            // boundary made here; for example ("a‼‼b", "c") becomes "ab‼‼c".
            return string.Join(NameSplitter, (name ?? string.Empty).Replace(NameSplitter, string.Empty), (description ?? string.Empty).Replace(NameSplitter, string.Empty));
        }
    }
}
