/*
 * Wraps a drivers collection as view models. The first constructor maps each non-null group to a
 * DriversGroupViewModel and gives an empty array when the collection or its Groups are null. Clone
 * passes cloned groups to the second constructor.
 */
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Drivers;
using Scout.Plugins.Core.Scopes;
using System.Collections.Generic;
using System.Linq;

namespace Scout.Plugins.Core.Client.Drivers
{
    public class DriversCollectionViewModel : ViewModelBase
    {
        #region public properties

        public bool CanAddGroups { get; private set; }
        public DriversGroupViewModel[] Groups { get; private set; }

        #endregion

        #region construction

        public DriversCollectionViewModel(DriversCollection collection)
        {
            CanAddGroups = (collection != null) && collection.CanAddGroups;

            Groups = collection?.Groups == null
                ? new DriversGroupViewModel[0]
                : collection.Groups
                    .Where(group => group != null)
                    .Select(group => new DriversGroupViewModel(group))
                    .ToArray();
        }

        public DriversCollectionViewModel(bool canAddGroups, IEnumerable<DriversGroupViewModel> groups)
        {
            CanAddGroups = canAddGroups;
            // groups must not be null. ToArray copies it once, so later changes to the source
            // sequence do not reach Groups.
            Groups = groups.ToArray();
        }

        #endregion

        #region public methods

        public DriversCollectionViewModel Clone()
        {
            return new DriversCollectionViewModel(CanAddGroups, Groups.Select(group => group.Clone()));
        }

        #endregion

    }
}
