/*
 * Wraps one unit icon set for display and editing: its id, name, default flag and four icon slots
 * for moving, moving-selected, stopped and stopped-selected states. Each constructor fills the
 * slots in that fixed order. A set can be built from a built-in set's position, from a stored
 * setting's icon indices, or as a copy of another view model used as a template. Icons are taken
 * from one shared array that GetIcon splits into default and custom icons. A UnitIconSet settings
 * object is kept alongside and exposed through UnitIconSet.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Client.Properties;
using Scout.Plugins.Core.Client.Settings;
using IconSettings = Scout.Plugins.Core.Client.Settings.IconSettings;

namespace Scout.Explorer.Modules.Units.UnitInformation.Icons
{
    public class UnitIconSetViewModel : ViewModelBase
    {
        private Guid _id;
        private string _name;
        private bool _isDefault;
        private ObservableCollection<IconContainerViewModel> _icons;
        private int _selectedIndex;
        /// <summary>
        /// Depending on the constructor, this is the given set, a new set carrying only id, name
        /// and default flag, or a clone of the template's set.
        /// </summary>
        private readonly IconSettings.UnitIconSet _iconSet;

        /// <summary>
        /// Unlike Name and IsDefault, setting Id raises no change notification.
        /// </summary>
        public Guid Id 
        { 
            get
            {
                return _id;
            }

            set
            {
                _id = value;
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                _name = value;

                RaisePropertyChanged(() => Name);
            }
        }

        public bool IsDefault
        {
            get
            {
                return _isDefault;
            }

            set
            {
                _isDefault = value;

                RaisePropertyChanged(() => IsDefault);
            }
        }

        public ObservableCollection<IconContainerViewModel> Icons
        {
            get
            {
                return _icons;
            }

            private set
            {
                _icons = value;
                // Every new collection resets the selection to the first slot.
                SelectedIndex = 0;

                RaisePropertyChanged(() => Icons);
            }
        }

        public IconContainerViewModel MovingIconContainer
        {
            get
            {
                // Yields null when no slot has this type.
                return Icons.FirstOrDefault(i => i.IconType == IconType.MovingIcon);
            }
        }

        public IconContainerViewModel MovingSelectedIconContainer
        {
            get
            {
                return Icons.FirstOrDefault(i => i.IconType == IconType.MovingSelectedIcon);
            }
        }

        public IconContainerViewModel StoppedIconContainer
        {
            get
            {
                return Icons.FirstOrDefault(i => i.IconType == IconType.StoppedIcon);
            }
        }

        public IconContainerViewModel StoppedSelectedIconContainer
        {
            get
            {
                return Icons.FirstOrDefault(i => i.IconType == IconType.StoppedSelectedIcon);
            }
        }

        public IconViewModel MovingIcon
        {
            get
            {
                // Reads by position and relies on the constructors' fixed slot order; indexing
                // throws if Icons holds fewer items.
                return Icons[0].Icon;
            }
        }

        public IconViewModel MovingSelectedIcon
        {
            get
            {
                return Icons[1].Icon;
            }
        }

        public IconViewModel StoppedIcon
        {
            get
            {
                return Icons[2].Icon;
            }
        }

        public IconViewModel StoppedSelectedIcon
        {
            get
            {
                return Icons[3].Icon;
            }
        }

        public int SelectedIndex
        {
            get
            {
                return _selectedIndex;
            }
            set
            {
                _selectedIndex = value;

                RaisePropertyChanged(() => SelectedIndex);
            }
        }

        public IconSettings.UnitIconSet UnitIconSet
        {
            get
            {
                return _iconSet;
            }
        }

        /// <summary>
        /// Builds a built-in set: iconSetIndex picks its block of four default icons.
        /// </summary>
        public UnitIconSetViewModel(IconSettings.UnitIconSet iconSet, int iconSetIndex, IconViewModel[] allIcons, bool isDefault)
        {
            _iconSet = iconSet;
            Id = iconSet.Id;
            Name = iconSet.Name;
            IsDefault = isDefault;

            var icons = new List<IconContainerViewModel>
            {
                new IconContainerViewModel
                {
                    // With iconSetIndex 2 the four indices are -9, -10, -11 and -12, which GetIcon
                    // maps to default icons 8 through 11 (zero-based), so each set uses its own
                    // block of four.
                    Icon = GetIcon(allIcons, -((iconSetIndex * 4) + 1)),
                    IconType = IconType.MovingIcon
                },
                new IconContainerViewModel
                {
                    Icon = GetIcon(allIcons, -((iconSetIndex * 4) + 2)),
                    IconType = IconType.MovingSelectedIcon
                },
                new IconContainerViewModel
                {
                    Icon = GetIcon(allIcons, -((iconSetIndex * 4) + 3)),
                    IconType = IconType.StoppedIcon
                },
                new IconContainerViewModel
                {
                    Icon = GetIcon(allIcons, -((iconSetIndex * 4) + 4)),
                    IconType = IconType.StoppedSelectedIcon
                }
            };

            Icons = new ObservableCollection<IconContainerViewModel>(icons);
        }

        /// <summary>
        /// Builds a set from a stored setting. Its four icon fields go to GetIcon unchanged, so
        /// negative values pick default icons and zero or more pick custom ones.
        /// </summary>
        public UnitIconSetViewModel(IconSettings.UnitIconSetSetting iconSet, IconViewModel[] allIcons, bool isDefault)
        {
            Id = iconSet.Id;
            Name = iconSet.Name;
            IsDefault = isDefault;

            var icons = new List<IconContainerViewModel>
            {
                new IconContainerViewModel
                {
                    Icon = GetIcon(allIcons, iconSet.MovingIcon),
                    IconType = IconType.MovingIcon
                },
                new IconContainerViewModel
                {
                    Icon = GetIcon(allIcons, iconSet.MovingSelectedIcon),
                    IconType = IconType.MovingSelectedIcon
                },
                new IconContainerViewModel
                {
                    Icon = GetIcon(allIcons, iconSet.StoppedIcon),
                    IconType = IconType.StoppedIcon
                },
                new IconContainerViewModel
                {
                    Icon = GetIcon(allIcons, iconSet.StoppedSelectedIcon),
                    IconType = IconType.StoppedSelectedIcon
                }
            };

            Icons = new ObservableCollection<IconContainerViewModel>(icons);

            // The setting's icon indices are not carried into this object; only id, name and
            // default flag are.
            _iconSet = new IconSettings.UnitIconSet
            {
                Id = Id,
                Name = Name,
                IsDefault = IsDefault
            };
        }

        /// <summary>
        /// A negative index n selects default icon -(n + 1): -1 gives the first default icon and -4
        /// the fourth. Zero or more counts among the non-default icons. ElementAt throws
        /// ArgumentOutOfRangeException when either subset is too short.
        /// </summary>
        private static IconViewModel GetIcon(IconViewModel[] allIcons, int index)
        {
            // Default icons use negative index
            if (index < 0)
            {
                return allIcons.Where(icon => icon.IsDefault).ElementAt(-(index + 1));
            }
            return allIcons.Where(icon => !icon.IsDefault).ElementAt(index);
        }

        /// <summary>
        /// Creates an editable copy of a template under a fresh Guid and the given name, always
        /// marked as not default.
        /// </summary>
        public UnitIconSetViewModel(string name, UnitIconSetViewModel template)
        {
            Id = Guid.NewGuid();
            Name = name;
            IsDefault = false;
            // The slot containers are new, but each points at the template's IconViewModel, so
            // changing which icon a slot holds here leaves the template's slots unchanged.
            Icons = new ObservableCollection<IconContainerViewModel>(template.Icons.Select(icon => new IconContainerViewModel { Icon = icon.Icon, IconType = icon.IconType }).ToList());
            // The cloned settings then take this copy's id, name and non-default flag, so they
            // match the view model's own values.
            _iconSet = template.UnitIconSet.Clone();
            _iconSet.Id = Id;
            _iconSet.IsDefault = IsDefault;
            _iconSet.Name = Name;
        }
    }
}
