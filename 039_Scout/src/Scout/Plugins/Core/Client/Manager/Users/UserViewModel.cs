using System;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Accounts;
using System.Windows.Media.Imaging;
using Scout.Plugins.Core.Client.Manager.Properties;

namespace Scout.Plugins.Core.Client.Manager.Users
{
    /// <summary>
    /// Defines a user representation at the user list
    /// </summary>
    public class UserViewModel 
        : ViewModelBase
    {
        /// <summary>
        /// The user
        /// </summary>
        private readonly AccountExtraDataDto _User;

        /// <summary>
        /// User view that contains a user and role names information
        /// </summary>
        private readonly AccountExtraDataDtoView _UserView;

        /// <summary>
        /// The last time online
        /// </summary>
        private readonly DateTime? _LastTimeOnline;

        /// <summary>
        /// The is user online
        /// </summary>
        private readonly bool _IsOnline;

        /// <summary>
        /// The assigned positions
        /// </summary>
        private int[] _AssignedPositions;

        /// <summary>
        /// Gets or sets the extra data for views
        /// </summary>
        /// <value>
        /// The extra data for views.
        /// </value>
        private AccountExtraDataDto _ExtraData;

        /// <summary>
        /// The is selected flag
        /// </summary>
        private bool _isSelected;

        /// <summary>
        /// Initializes a new instance of the <see cref="UserViewModel" /> class.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="lastTimeOnline">The last time online.</param>
        /// <param name="isOnline">if set to <c>true</c> [is online].</param>
        public UserViewModel(AccountExtraDataDto user, DateTime? lastTimeOnline, bool isOnline)
        {
            // The raw DTO is kept alongside its view so GetUser can hand back the unconverted
            // object.
            _User = user;
            // Display properties read from this converted view, not from the raw DTO; the DTO must
            // be non-null here.
            _UserView = user.ToView();
            _LastTimeOnline = lastTimeOnline;
            _IsOnline = isOnline;

            // Raised once after all fields are set so bindings pick up every derived text from the
            // start.
            this.RaiseAllPropertiesChanged();
        }

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public int Id => _UserView.AccountId;

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name => _UserView.Name;

        /// <summary>
        /// Gets the login.
        /// </summary>
        /// <value>
        /// The login.
        /// </value>
        public string Login => _UserView.Login;

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public string Description => _UserView.Description;

        /// <summary>
        /// Gets the first column image.
        /// </summary>
        /// <value>
        /// The first column image.
        /// </value>
        public BitmapImage FirstColumnImage
        {
            get
            {
                // A new image object is built on every read, so each binding gets its own
                // instance.
                return new BitmapImage(new Uri(Resources.UserView_UserImageUrl, UriKind.Relative));
            }
        }

        /// <summary>
        /// Gets the company.
        /// </summary>
        /// <value>
        /// The company.
        /// </value>
        public int? CompanyItemId => _UserView.CompanyId;
             
        /// <summary>
        /// Gets the is enabled text.
        /// </summary>
        /// <value>
        /// The is enabled text.
        /// </value>
        public string IsEnabledText => _UserView.IsEnabled == true ? Resources.DispatcherItemViewModel_EnabledText : Resources.DispatcherItemViewModel_DisabledText;

        /// <summary>
        /// Gets the creation date.
        /// </summary>
        /// <value>
        /// The creation date.
        /// </value>
        public DateTime? CreationDate => _UserView.CreationDate;

        /// <summary>
        /// Gets the original user without any conversion
        /// </summary>
        /// <returns></returns>
        public AccountExtraDataDto GetUser()
        {
            // Returns the same instance passed to the constructor, so changes made through it
            // affect that object.
            return _User;
        }

        #region Online status
        public DateTime? LastTimeOnline => _LastTimeOnline;

        /// <summary>
        /// Gets a value indicating whether this instance is onlene.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is onlene; otherwise, <c>false</c>.
        /// </value>
        public bool IsOnline => _IsOnline;

        /// <summary>
        /// Gets or sets the assigned positions.
        /// </summary>
        /// <value>
        /// The assigned positions.
        /// </value>
        public int[] AssignedPositions
        {
            get
            {
                return _AssignedPositions;
            }
            set
            {
                // No change notification is raised, so bindings only see a value set before they
                // first read it.
                _AssignedPositions = value;
            }
        }

        #endregion

        /// <summary>
        /// Gets or sets the extra data for views
        /// </summary>
        public AccountExtraDataDto ExtraData
        {
            get
            {
                return _ExtraData;
            }
            set
            {
                // Like AssignedPositions, this setter raises no change notification.
                _ExtraData = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is selected.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is selected; otherwise, <c>false</c>.
        /// </value>
        public bool IsSelected
        {
            get { return _isSelected; }

            set
            {
                // Skipping equal values avoids raising change notifications for no-op assignments.
                if (_isSelected == value)
                {
                    return;
                }

                _isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Gets the last time online text.
        /// </summary>
        /// <value>
        /// The last time online text.
        /// </value>
        public string LastTimeOnlineText
        {
            get
            {
                // Being online wins over any stored last-online time.
                if (_IsOnline)
                {
                    return Resources.UserViewModel_UserOnlineNowText;
                }

                if (_LastTimeOnline != null)
                {
                    // Formatted with the UI culture so the date matches the language of the
                    // screens.
                    return _LastTimeOnline.Value.ToString(System.Threading.Thread.CurrentThread.CurrentUICulture);
                }

                // Reached only when the user is offline and no last-online time was supplied.
                return Resources.UserViewModel_WasNeverOnline;
            }
        }

        /// <summary>
        /// Gets the text telling whether the extended functionality mode is enabled.
        /// </summary>
        /// <value>
        /// The extended functionality mode text.
        /// </value>
        public string IsExtendedFunctionalityModeEnabledText => _UserView.IsExtendedFunctionalityModeEnabled == true ? Resources.DispatcherItemViewModel_EnabledText : Resources.DispatcherItemViewModel_DisabledText;
    }
}
