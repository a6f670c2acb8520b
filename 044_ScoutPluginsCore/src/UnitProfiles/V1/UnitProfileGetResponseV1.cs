/*
 * Carries the single profile returned for a get request; the writer emits nothing for it when it
 * is null.
 */
namespace Scout.Plugins.Core.UnitProfiles.V1
{
    public sealed class UnitProfileGetResponseV1
    {
        public readonly UnitProfileDtoV1 UnitProfileDto;

        public UnitProfileGetResponseV1(UnitProfileDtoV1 unitProfileDto)
        {
            this.UnitProfileDto = unitProfileDto;
        }
    }
}
