/*
 * Holds a driver's name parts, an identification flag and a token, and turns them into the text
 * shown for that driver. DisplayText uses the full name built by FullName when IsDriverCorrect is
 * true. Otherwise it shows the token or, when there is none, a resource message, in both cases
 * prefixed with "TOKEN". FullName and DisplayText are computed on each read and raise no change
 * events of their own, so changing a name, the flag or the token does not notify bindings on them.
 */
using Scout.Explorer.Modules.OnlineData.Properties;
using Scout.Infrastructure.Client;
using System;

namespace Scout.Explorer.Modules.OnlineData
{
    public class OnlineDataDriverViewModel : ViewModelBase
    {
        private string _firstName;
        private string _lastName;
        private string _patronimicName;

        private bool _isDriverCorrect;
        private string _token;
        private Guid? _tokenSystemId;

        public string FirstName
        {
            get { return _firstName; }
            set
            {
                _firstName = value; 
                RaisePropertyChanged("FirstName");
            }
        }

        public string LastName
        {
            get { return _lastName; }
            set
            {
                _lastName = value;
                RaisePropertyChanged("LastName");
            }
        }

        public string PatronimicName
        {
            get { return _patronimicName; }
            set
            {
                _patronimicName = value;
                RaisePropertyChanged("PatronimicName");
            }
        }

        public bool IsDriverCorrect
        {
            get { return _isDriverCorrect; }
            set
            {
                _isDriverCorrect = value;
                RaisePropertyChanged("IsDriverCorrect");
            }
        }

        public string Token
        {
            get { return _token; }
            set
            {
                _token = value;
                RaisePropertyChanged("Token");
            }
        }

        public string FullName
        {
            get
            {
                // Order is last, first, then patronymic: "L", "F" and a blank patronymic give "L
                // F", while "P" gives "L F P". A null part formats as an empty string.
                if (string.IsNullOrWhiteSpace(this.PatronimicName))
                {
                    return string.Format("{0} {1}", this.LastName, this.FirstName);
                }

                return string.Format("{0} {1} {2}", this.LastName, this.FirstName, this.PatronimicName);
            }
        }

        public string DisplayText
        {
            get
            {
                // The flag alone decides this, even if the name parts are empty.
                if (this.IsDriverCorrect)
                {
                    return this.FullName;
                }

                // A token "abc" gives "TOKEN abc". A null or empty token falls through to the
                // resource message below.
                if (this.Token != null && !string.IsNullOrEmpty(this.Token))
                {
                    return string.Format("TOKEN {0}", this.Token);
                }

                return string.Format("TOKEN {0}", Resources.OnlineData_DriverUnindentifiedWithoutTokenMessage);
            }
        }
    }
}
