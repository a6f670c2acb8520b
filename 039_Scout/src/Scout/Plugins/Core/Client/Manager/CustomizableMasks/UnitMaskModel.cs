/*
 * Holds one editable mask rule for a unit field: the mask text, its message, a selection flag, and
 * the field type from which a localized field name is derived.
 */
namespace Scout.Plugins.Core.Client.Manager.CustomizableMasks
{
    public class UnitMaskModel
    {
        /// <summary>
        /// Byte-backed, so casts can produce values 6 to 255 that have no name.
        /// </summary>
        public enum UnitFieldType : byte
        {
            Unknown = 0,
            Name = 1,
            GarageNumber = 2,
            StateNumber = 3,
            VinNumber = 4,
            Year = 5
        }

        public UnitMaskModel()
        {
            // Rules start selected until cleared.
            IsChecked = true;
        }

        public string Mask { get; set; }
        public string FieldName
        {
            get
            {
                // Recomputed on every read; for example, (UnitFieldType)4 gives the VIN caption,
                // while (UnitFieldType)6 falls to the default and gives an empty string.
                switch (FieldType)
                {
                    case UnitFieldType.Unknown:
                        return Plugins.Core.Client.Manager.Localization.Strings.MaskValidationFieldNameUnknown;
                    case UnitFieldType.Name:
                        return Plugins.Core.Client.Manager.Localization.Strings.MaskValidationFieldNameName;
                    case UnitFieldType.GarageNumber:
                        return Plugins.Core.Client.Manager.Localization.Strings.MaskValidationFieldNameGarageNumber;
                    case UnitFieldType.StateNumber:
                        return Plugins.Core.Client.Manager.Localization.Strings.MaskValidationFieldNameStateNumber;
                    case UnitFieldType.VinNumber:
                        return Plugins.Core.Client.Manager.Localization.Strings.MaskValidationFieldNameVinNumber;
                    case UnitFieldType.Year:
                        return Plugins.Core.Client.Manager.Localization.Strings.MaskValidationFieldNameYear;
                    default:
                        return "";
                }
            }
            private set { }
        }
        public string Message { get; set; }

        public bool IsChecked { get; set; }

        public UnitFieldType FieldType { get; set; }
    }
}
