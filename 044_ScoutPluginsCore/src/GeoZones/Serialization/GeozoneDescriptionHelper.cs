/*
 * Packs a geozone comment and an optional address into one description string, with the comment's
 * length and a '^' in front, and unpacks such strings. The length prefix lets a '^' inside the
 * comment or address survive: only the first separator splits the text, and the comment is then
 * cut by count. GeoZonesReader calls TryUnpackCommentAndAddress for point-of-interest zones. Both
 * Try methods return false, with their outputs left null, whenever the text does not match this
 * format.
 */
using System;

namespace Scout.Plugins.Core.GeoZones.Serialization
{
    /// <summary>
    /// Класс, упаковывающий и распаковывающий описание геозоны в обертку, которая содержит описание (комментарий, адрес, ...)
    /// В результате упаковки получаем строку с описанием <c>[длина комментария(%Comment%)][разделитель][комментарий][адрес]</c>.
    /// </summary>
    public static class GeozoneDescriptionHelper
    {
        /// <summary>
        /// Представление разделителя комментария в случае отсутствия длины комментария. 
        /// В этом случае добавляется 0, чтобы избежать путаницы, когда комментарий "^".
        /// Пример: "0^" - комментарий null, "1^^" - комментарий "^"
        /// </summary>
        private const char Separator = '^';

        /// <summary>
        /// Формирует строку с описанием <c>[длина комментария(%Comment%)][разделитель][комментарий]</c>
        /// </summary>
        public static string PackComment(string comment)
        {
            // A blank or whitespace-only comment collapses to "0^", so its spaces are not kept.
            if (string.IsNullOrWhiteSpace(comment))
            {
                return "0" + Separator;
            }

            // For example, "Hello" packs to "5^Hello", and a comment of "^" packs to "1^^", which
            // unpacks back to "^".
            return string.Format(
                "{0}{1}{2}", 
                comment.Length, 
                Separator, 
                comment);
        }

        /// <summary>
        /// Формирует строку с описанием <c>[длина комментария(%Comment%)][разделитель][комментарий][адрес]</c>
        /// </summary>
        public static string PackCommentAndAddress(string comment, string address)
        {
            // Nulls become empty strings, so ("abc", "xyz") packs to "3^abcxyz" and (null, null)
            // to "0^"; unlike PackComment, a whitespace-only comment is kept together with its
            // length.
            if (comment == null)
                comment = string.Empty;

            if (address == null)
                address = string.Empty;
            return string.Format(
              "{0}{1}{2}{3}",
              comment.Length,
              Separator,
              comment,
              address);
        }

        /// <summary>
        /// Пытается распаковать описание геозоны
        /// </summary>
        public static bool TryUnpackComment(string description, out string comment)
        {
            // The comment is null on every false return.
            comment = null;
            if (string.IsNullOrEmpty(description))
            {
                return false;
            }

            // The split is limited to two parts, so "1^^" yields "1" and "^"; text with no '^'
            // gives one part and fails the count check below.
            var descriptionParts = SplitOnTwoPart(description);
            if (descriptionParts == null)
            {
                return false;
            }

            if (descriptionParts.Length != 2)
            {
                return false;
            }

            var commentLengthAsString = descriptionParts[0];
            var commentAndAddress = descriptionParts[1];

            int length;
            // The prefix must parse as an int, so "x^abc" fails here.
            if (!int.TryParse(commentLengthAsString, out length))
            {
                return false;
            }

            // An empty or blank remainder succeeds only when the declared length is zero, as in
            // "0^", and the comment then stays null.
            if (string.IsNullOrWhiteSpace(commentAndAddress))
            {
                return length == 0;
            }

            // A declared length longer than the remainder, as in "5^ab", is rejected.
            if (length > commentAndAddress.Length)
            {
                return false;
            }

            // For "3^abcxyz" this gives "abc"; the trailing "xyz" is dropped because this overload
            // returns no address.
            comment = commentAndAddress.Substring(0, length);
            return true;
        }

        /// <summary>
        /// Пытается распаковать описание геозоны
        /// </summary>
        public static bool TryUnpackCommentAndAddress(string description, out string comment, out string address)
        {
            // Both outputs are null on every false return, and a part that is absent stays null
            // even on success.
            comment = null;
            address = null;
            if (string.IsNullOrEmpty(description))
            {
                return false;
            }

            var descriptionParts = SplitOnTwoPart(description);
            if (descriptionParts == null)
            {
                return false;
            }

            if (descriptionParts.Length != 2)
            {
                return false;
            }

            var commentLengthAsString = descriptionParts[0];
            var commentAndAddress = descriptionParts[1];

            int length;
            if (!int.TryParse(commentLengthAsString, out length))
            {
                return false;
            }

            if (string.IsNullOrWhiteSpace(commentAndAddress))
            {
                return length == 0;
            }

            // A zero length means the whole remainder is the address: "0^xyz" gives a null comment
            // and the address "xyz".
            if (length == 0)
            {
                address = commentAndAddress;
                return true;
            }

            if (length > commentAndAddress.Length)
            {
                return false;
            }

            // The comment is the first length characters and any rest is the address, so "3^abc"
            // leaves the address null.
            comment = commentAndAddress.Substring(0, length);
            int commentLength = length;
            int addressLength = commentAndAddress.Length - commentLength;
            if (addressLength > 0)
            {
                address = commentAndAddress.Substring(commentLength, addressLength);
            }
            return true;
        }

        private static string[] SplitOnTwoPart(string text)
        {
            // Returns an empty array rather than null, so callers reject such text through the
            // part-count check.
            if (string.IsNullOrEmpty(text))
            {
                return new string[0];
            }

            return text.Split(new[] { Separator }, 2);
        }
    }
}
