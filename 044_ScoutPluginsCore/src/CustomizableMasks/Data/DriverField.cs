/*
 * Driver fields numbered from 1, leaving 0 unused, so Email ends up as 5.
 */
namespace Scout.Plugins.Core.CustomizableMasks.Data
{
    public enum DriverField : byte
    {
        LastName = 1,
        FirstName,
        PatronymicName,
        PhoneNumber,
        Email
    }
}
