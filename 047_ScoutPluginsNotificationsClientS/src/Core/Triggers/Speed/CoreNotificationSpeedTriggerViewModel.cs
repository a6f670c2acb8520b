using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Scout.Plugins.Core.Notifications.Core;
using Scout.Infrastructure;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Controls;
using Scout.Infrastructure.Client.Converters;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Core.Triggers.Speed;
using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Common;
using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Common.TimeFilter;
using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Common.UnitFilter;
using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.UniSensor;
using Scout.Plugins.Notifications.Client.Studio.Properties;
using Scout.Plugins.Notifications.Client.Triggers;
using Scout.Plugins.Notifications.Client.Triggers;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Speed
{
    /// <summary>
    /// Defines a view model for a safe driving profile of a <see cref="CoreNotificationSpeedDefiancesSettingsViewModel"/>.
    /// </summary>
    public class CoreNotificationSafeDrivingProfileViewModel : ViewModelBase
    {
        /// <summary>
        /// Gets the id of the profile.
        /// </summary>
        public int Id { get; }

        /// <summary>
        /// Gets the unique name of the profile.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets a description of the profile.
        /// </summary>
        public string Description { get; }

        /// <summary>
        /// Creates a new instance of the <see cref="CoreNotificationSafeDrivingProfileViewModel"/>-class.
        /// </summary>
        /// <param name="id">The id of the profile.</param>
        /// <param name="name">The unique name of the profile.</param>
        /// <param name="description">A description of the profile.</param>
        public CoreNotificationSafeDrivingProfileViewModel(int id, string name, string description)
        {
            // The profile is immutable after construction, so id, name and description are set
            // only here and raise no change notifications.
            Id = id;
            Name = name;
            Description = description;
        }
    }

    /// <summary>
    /// Defines a view model for a speed profile of a <see cref="CoreNotificationSpeedDefiancesSettingsViewModel"/>.
    /// </summary>
    public class CoreNotificationSafeDrivingSpeedProfileViewModel : ViewModelBase
    {
        #region Private Fields

        /// <summary>
        /// Backing field for the selection state, which is the only mutable member of this view
        /// model.
        /// </summary>
        private bool _isSelected;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the id of the profile.
        /// </summary>
        public int Id { get; }

        /// <summary>
        /// Gets the unique name of the profile.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets a description of the profile.
        /// </summary>
        public string Description { get; }

        /// <summary>
        /// Gets the state that determines if the profile associated with this instance should be used for filtering, <see langword="false"/> otherwise.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                // The notification makes bound check boxes and any code that collects the selected
                // profiles see the new state.
                RaisePropertyChanged("IsSelected");
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Creates a new instance of the <see cref="CoreNotificationSafeDrivingSpeedProfileViewModel"/>-class.
        /// </summary>
        /// <param name="id">The id of the profile.</param>
        /// <param name="name">The unique name of the profile.</param>
        /// <param name="description">A description of the profile.</param>
        public CoreNotificationSafeDrivingSpeedProfileViewModel(int id, string name, string description)
        {
            // Id, name and description are fixed at construction, and only the selection state can
            // change afterwards.
            Id = id;
            Name = name;
            Description = description;
        }

        #endregion
    }
}
