/*
 * Wraps a ValidationObject value fixed at construction and exposes its localized display name.
 */
using System;

namespace Scout.Plugins.Core.Client.Manager.CustomizableMasks
{
    public class FieldValidationObject
    {
        public FieldValidationObject(ValidationObject validationObject)
        {
            ValidationObject = validationObject;
        }

        public ValidationObject ValidationObject { get; private set; }

        public string Name
        {
            get
            {
                // Only Units and Drivers have a caption; any other value makes every read of Name
                // throw ArgumentOutOfRangeException, so a bad value surfaces on display rather
                // than at construction.
                switch (ValidationObject)
                {
                    case ValidationObject.Units:
                        return Plugins.Core.Client.Manager.Localization.Strings.MaskValidationObjectUnit;
                    case ValidationObject.Drivers:
                        return Plugins.Core.Client.Manager.Localization.Strings.MaskValidationObjectDriver;
                    default:
                        throw new ArgumentOutOfRangeException("ValidationObject");
                }
            }
        }
    }
}
