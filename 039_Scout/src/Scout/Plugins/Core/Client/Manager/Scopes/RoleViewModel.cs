/*
 * Pairs a PositionRole value with display text, exposing the role's integer value as RoleId.
 */
using Scout.Plugins.Core.Scopes;

namespace Scout.Plugins.Core.Client.Manager.Scopes
{
    public class RoleViewModel
    {
        public PositionRole Role { get; set; }

        public int RoleId
        {
            get { return  (int) Role; }
        }

        public string Name { get; set; }

        public string Description { get; set; }
    }
}
