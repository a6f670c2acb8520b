/*
 * Supplies the default grid profile: a fixed id from GridProfileIds, a name read from the
 * resources, and columns from GridProfilesDefColsProvider, all assembled anew on every
 * CreateProfile call.
 */
namespace Scout.Explorer.Modules.OnlineData.GridProfilesSettings
{
    public class DefaultProfileProvider : IProfileProvider
    {
        #region IProfileProvider members
        public GridProfile CreateProfile()
        {
            return new GridProfile(
                ProfileId, 
                DefaultName,
                GridProfilesDefColsProvider.CreateDefaultProfileColumns());
        }

        public System.Guid ProfileId
        {
            get
            {
               return GridProfileIds.DefaultProfileId;
            }
        }

        public string DefaultName
        {
            get
            {
                return Properties.Resources.GridColumnsEditor_DefaultProfileName;
            }
        }
        #endregion
    }
}
