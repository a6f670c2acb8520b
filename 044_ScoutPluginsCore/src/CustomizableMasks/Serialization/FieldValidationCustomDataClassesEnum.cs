/*
 * Internal byte tags for field validation kinds: Unknown is 0, then 1, 2 and 3 in declared order.
 */
namespace Scout.Plugins.Core.CustomizableMasks.Serialization
{
    enum FieldValidationCustomDataClassesEnum : byte
    {
        Unknown  = 0,
        FieldValidation = 1,
        UnitFieldValidation,
        DriverFieldValidation
    }
}
