/*
 * Holds one editable mask rule for a driver field: the mask text, its message, whether it is
 * selected, and which field it applies to, with a localized field name derived from that field
 * type.
 */
namespace Scout.Plugins.Core.Client.Manager.CustomizableMasks
{
    public class DriverMaskModel
    {
        /// <summary>
        /// Backed by byte, so any value from 0 to 255 can be cast in, but only 0 to 5 are named.
        /// </summary>
        public enum DriverFieldType : byte
        {
            Unknown = 0,
            LastName = 1,
            FirstName = 2,
            PatronymicName = 3,
            PhoneNumber = 4,
            Email = 5
        }

        public DriverMaskModel()
        {
            // New rules start selected until a user clears them.
            IsChecked = true;
        }

        public string Mask { get; set; }
        public string FieldName
        {
            get
            {
                // Each read maps FieldType to a localized caption; for example, FieldType =
                // (DriverFieldType)9 matches no case and yields an empty string.
                switch (FieldType)
                {
                    case DriverFieldType.Unknown:
                        return Plugins.Core.Client.Manager.Localization.Strings.MaskValidationFieldNameUnknown;
                    case DriverFieldType.LastName:
                        return Plugins.Core.Client.Manager.Localization.Strings.MaskValidationFieldNameLastName;
                    case DriverFieldType.FirstName:
                        return Plugins.Core.Client.Manager.Localization.Strings.MaskValidationFieldNameFirstName;
                    case DriverFieldType.PatronymicName:
                        return Plugins.Core.Client.Manager.Localization.Strings.MaskValidationFieldNamePatronymicName;
                    case DriverFieldType.PhoneNumber:
                        return Plugins.Core.Client.Manager.Localization.Strings.MaskValidationFieldNamePhone;
                    case DriverFieldType.Email:
                        return Plugins.Core.Client.Manager.Localization.Strings.MaskValidationFieldNameEmail;
                    default:
                        return "";
                }
            }
            private set { }
        }
        public string Message { get; set; }

        public bool IsChecked { get; set; }

        public DriverFieldType FieldType { get; set; }
    }
}
