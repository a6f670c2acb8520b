using System;
using Scout.Infrastructure.Authorization;
using Scout.Infrastructure.Client;

namespace Scout.Plugins.Core.Client.Manager.Administrators
{
    /// <summary>
    /// One administrator row. AdministratorsViewModel keeps one instance per account id and
    /// refills it from the account on every reload, so the selection and the cached additional
    /// data survive a refresh.
    /// </summary>
    public class UserViewModel : ViewModelBase
    {
        private int _id;
        private string _name;
        private string _login;
        private string _description;
        private bool _isEnabled;
        private DateTime _creationDateTime;
        private bool _isSelected;

        /// <summary>
        /// The account the row was last filled from; edits start from it.
        /// </summary>
        public AccountDto Account { get; set; }

        /// <summary>
        /// Fetched from the server on the first edit only, then reused.
        /// </summary>
        public AccountAdditionalInfoDto AdditionalData { get; set; }

        public string Name
        {
            get { return _name; }
            set { SetField(ref _name, value, "Name"); }
        }

        public string Login
        {
            get { return _login; }
            set { SetField(ref _login, value, "Login"); }
        }

        public string Description
        {
            get { return _description; }
            set { SetField(ref _description, value, "Description"); }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { SetField(ref _isEnabled, value, "IsEnabled"); }
        }

        public DateTime CreationDateTime
        {
            get { return _creationDateTime; }
            set { SetField(ref _creationDateTime, value, "CreationDateTime"); }
        }

        /// <summary>
        /// The screen listens for this property to refresh its commands.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetField(ref _isSelected, value, "IsSelected"); }
        }

        public int GetId()
        {
            return _id;
        }

        public void SetId(int id)
        {
            _id = id;
        }

        private void SetField<T>(ref T field, T value, string propertyName)
        {
            if (Equals(field, value)) return;
            field = value;
            RaisePropertyChanged(propertyName);
        }
    }
}
