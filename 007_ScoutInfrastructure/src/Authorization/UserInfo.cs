/*
 * Carries a user's sign-in credentials along with client details, culture choices and time zone
 * id. Cultures are held as CultureInfo objects but cross serialization boundaries only as names,
 * through CultureName and UiCultureName.
 */
using Scout.Infrastructure.TimeZone;
using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Threading;
using System.Xml.Serialization;

namespace Scout.Infrastructure.Authorization
{
    [DataContract]
    public class UserInfo
    {
        [DataMember(EmitDefaultValue = false)]
        public string Login { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public string Password { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public DateTime TimeStampUtc { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public ClientInfo ClientInfo { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public string TimeZoneOlsonId { get; set; }

        /// <summary>
        /// A null name clears Culture; any other name builds a new CultureInfo, whose constructor
        /// throws for a name it does not accept.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string CultureName
        {
            get
            {
                return Culture?.Name;
            }
            set
            {
                Culture = value != null ? new CultureInfo(value) : null;
            }
        }

        [DataMember(EmitDefaultValue = false)]
        public string UiCultureName
        {
            get
            {
                return UiCulture?.Name;
            }
            set
            {
                UiCulture = value != null ? new CultureInfo(value) : null;
            }
        }

        /// <summary>
        /// Marked XmlIgnore and not a data member, so serializers see the culture only through
        /// CultureName.
        /// </summary>
        [XmlIgnore]
        public CultureInfo Culture { get; set; }
        [XmlIgnore]
        public CultureInfo UiCulture { get; set; }

        /// <summary>
        /// Fills time zone and cultures from the global time zone controller and the calling
        /// thread; TimeZoneOlsonId stays null when no current time zone is returned.
        /// </summary>
        public UserInfo(string login, string password)
        {
            Login = login;
            Password = password;
            ScoutTimeZoneInfo currentTimeZone = TimeZoneController.Instance.GetCurrentTimeZone();
            TimeZoneOlsonId = currentTimeZone?.OlsonId;
            Culture = Thread.CurrentThread.CurrentCulture;
            UiCulture = Thread.CurrentThread.CurrentUICulture;
        }

        public UserInfo()
        {
        }

        /// <summary>
        /// ClientInfo is shared with the original, while both cultures are rebuilt from their
        /// names.
        /// </summary>
        public UserInfo Clone()
        {
            return new UserInfo { ClientInfo = ClientInfo, Login = Login, Password = Password, TimeStampUtc = TimeStampUtc, TimeZoneOlsonId = TimeZoneOlsonId, CultureName = CultureName, UiCultureName = UiCultureName };
        }
    }
}
