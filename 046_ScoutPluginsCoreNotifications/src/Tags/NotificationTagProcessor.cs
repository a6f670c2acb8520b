/*
 * Converts notification text between three forms: raw tags such as <:tag|property> kept in
 * templates, display tags such as [:Tag|Property] built from display strings for editing, and
 * rendered text with values filled in. GetDisplayText and GetRawText walk every property of every
 * available tag and swap one form for the other with case-insensitive regex replacement,
 * InsertTagToDisplayText places one display tag at a cursor position, and Render replaces raw tags
 * with values from a data context. Raw forms always come from CreatePropertyRawText and display
 * forms from CreatePropertyDisplayText.
 */
using System.Text.RegularExpressions;
using Scout.Platform.Library;


namespace Scout.Plugins.Core.Notifications.Tags
{
    public static class NotificationTagProcessor
    {
        // tag+property format
        private const string RawTagFormat = "<:{0}|{1}>";
        /// <summary>
        /// A property whose id equals its tag id uses the short form, without the pipe and property
        /// part.
        /// </summary>
        private const string RawTagSimpleFormat = "<:{0}>";
        
        private const string DisplayTagFormat = "[:{0}|{1}]";
        private const string DisplayTagSimpleFormat = "[:{0}]";

        /// <summary>
        /// Converts text with raw syntax defined tags to text with display tags.
        /// </summary>
        public static string GetDisplayText(string rawText, NotificationTagContext tagContext)
        {
            var tags = tagContext?.AvailableTags;
            // Null or empty text and a missing or empty tag list return the input unchanged,
            // including null.
            if (string.IsNullOrEmpty(rawText) || tags == null || tags.Count == 0)
                return rawText;

            var resultText = rawText;

            foreach (var tag in tags)
            {
                if (tag?.Properties == null)
                    continue;

                foreach (var property in tag.Properties)
                {
                    if (property == null)
                        continue;

                    var rawPropertyFormat = CreatePropertyRawText(tag.TagId, property.PropertyId);
                    if (rawPropertyFormat == null)
                        continue;

                    var propertyDisplayText = CreatePropertyDisplayText(tag, property);
                    if (propertyDisplayText == null)
                        continue;

                    // Escaping is needed because the raw form contains a pipe, which a regex would
                    // read as alternation; IgnoreCase lets the lowercased pattern also match tags
                    // written in other cases.
                    rawPropertyFormat = Regex.Escape(rawPropertyFormat);
                    resultText = Regex.Replace(resultText, rawPropertyFormat, propertyDisplayText, RegexOptions.IgnoreCase);
                }
            }

            return resultText;
        }

        /// <summary>
        /// Converts text with display tags to text with raw syntax defined tags.
        /// </summary>
        public static string GetRawText(string displayText, NotificationTagContext tagContext)
        {
            var tags = tagContext?.AvailableTags;
            if (string.IsNullOrEmpty(displayText) || tags == null || tags.Count == 0)
                return displayText;

            var resultText = displayText;

            foreach (var tag in tags)
            {
                if (tag?.Properties == null)
                    continue;

                foreach (var property in tag.Properties)
                {
                    if (property == null)
                        continue;

                    var rawPropertyFormat = CreatePropertyRawText(tag.TagId, property.PropertyId);
                    if (rawPropertyFormat == null)
                        continue;

                    var propertyDisplayText = CreatePropertyDisplayText(tag, property);
                    if (propertyDisplayText == null)
                        continue;

                    // Display forms contain square brackets that would otherwise form a character
                    // class. For a tag with id Order shown as Order and a property with id Number
                    // shown as Number, [:Order|Number] becomes <:order|number>.
                    propertyDisplayText = Regex.Escape(propertyDisplayText);
                    resultText = Regex.Replace(resultText, propertyDisplayText, rawPropertyFormat, RegexOptions.IgnoreCase);
                }
            }

            return resultText;
        }

        /// <summary>
        /// Inserts spefic tag property to display text.
        /// </summary>
        public static string InsertTagToDisplayText(string displayText, NotificationTagContext tagContext, int positionIndex, NotificationTagPropertyIdentity tagProperty)
        {
            var tags = tagContext?.AvailableTags;
            if (tags == null || tags.Count == 0)
                return displayText;

            // A null display text is treated as empty, so valid positions run from 0 through the
            // text length; a position equal to the length appends the tag.
            var resultText = displayText ?? string.Empty;

            if (tagProperty == null || positionIndex < 0 || positionIndex > resultText.Length)
                return displayText;

            foreach (var tag in tags)
            {
                // Tag and property ids are compared with ordinal, case-sensitive equality here,
                // unlike the case-insensitive matching in the conversion methods.
                if (tag?.Properties == null || tag.TagId != tagProperty.TagId)
                    continue;

                foreach (var property in tag.Properties)
                {
                    if (property == null || property.PropertyId != tagProperty.PropertyId)
                        continue;

                    var propertyDisplayText = CreatePropertyDisplayText(tag, property);
                    if (propertyDisplayText == null)
                        continue;

                    return resultText.Length == positionIndex
                        ? resultText + propertyDisplayText
                        : resultText.Insert(positionIndex, propertyDisplayText);
                }
            }

            // When no tag property matches, the original text is returned, which may still be
            // null.
            return displayText;
        }

        /// <summary>
        /// Renders raw text with tags replasing tags by its values.
        /// </summary>
        public static string Render(string rawText, NotificationDataContext dataContext)
        {
            var tags = dataContext?.Tags;
            if (string.IsNullOrEmpty(rawText) || tags == null || tags.Count == 0)
                return rawText;

            var resultText = rawText;

            foreach (var tag in tags)
            {
                var properties = tag?.Properties;
                if (properties == null)
                    continue;

                foreach (var property in properties)
                {
                    if (property == null)
                        continue;

                    var rawPropertyFormat = CreatePropertyRawText(tag.TagId, property.PropertyId);
                    if (rawPropertyFormat == null)
                        continue;
                    
                    // string.Replace is ordinal and case-sensitive, and raw forms are lowercased,
                    // so only raw tags written in lowercase are replaced; a null value removes the
                    // tag from the text.
                    resultText = resultText.Replace(rawPropertyFormat, property.Value ?? string.Empty);
                }
            }

            return resultText;
        }

        /// <summary>
        /// Creates property raw text.
        /// </summary>
        private static string CreatePropertyRawText(string tagId, string propertyId)
        {
            if (tagId == null || propertyId == null)
                return null;

            // Example: tag Order with property Total gives <:order|total>, and tag Order with
            // property Order gives <:order>.
            return propertyId != tagId ? string.Format(RawTagFormat, tagId, propertyId).ToLower() : string.Format(RawTagSimpleFormat, tagId).ToLower();
        }

        /// <summary>
        /// Creates property display text.
        /// </summary>
        private static string CreatePropertyDisplayText(NotificationTagDescriptor tag, NotificationTagPropertyDescriptor property)
        {
            if (tag == null || property == null)
                return string.Empty;

            // Uses the descriptors' DisplayText delegates, so display tags follow the current
            // display strings; a tag shown as Order with a property shown as Total gives
            // [:Order|Total]. Null inputs yield an empty string, not null.
            return property.PropertyId != tag.TagId ? string.Format(DisplayTagFormat, tag.DisplayText, property.DisplayText) : string.Format(DisplayTagSimpleFormat, tag.DisplayText);
        }
    }
}
