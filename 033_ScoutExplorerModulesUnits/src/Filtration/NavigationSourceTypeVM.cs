using Scout.Plugins.Core.NavigationValidation;

namespace Scout.Explorer.Modules.Units.Filtration
{
    /// <summary>
    /// The view model which represents a <see cref="NavigationSourceType"/> as model.
    /// </summary>
    public class NavigationSourceTypeVM
    {
        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>The type.</value>
        public NavigationSourceType Type { get; set; }

        /// <summary>
        /// Gets or sets the name of the <see cref="NavigationSourceType"/>.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; set; }
    }
}
