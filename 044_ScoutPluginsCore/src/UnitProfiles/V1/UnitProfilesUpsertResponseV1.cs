/*
 * Reports whether an upsert succeeded, encoded as a single bool.
 */
namespace Scout.Plugins.Core.UnitProfiles.V1
{
    public sealed class UnitProfilesUpsertResponseV1
    {
        public readonly bool IsSuccess;

        public UnitProfilesUpsertResponseV1(bool isSuccess)
        {
            this.IsSuccess = isSuccess;
        }
    }
}
