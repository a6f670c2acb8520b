/*
 * Wraps a time zone for display. TimeZoneId gives its OlsonId and Title its ToString text; when no
 * time zone was given, the id is null and the title is a resource label.
 */
namespace Scout.Plugins.Core.Client.TimeZone
{
	using Scout.Infrastructure.Client;
	using Scout.Infrastructure.TimeZone;
	using Scout.Plugins.Core.Client;
	using Scout.Plugins.Core.Client.Properties;


	public class OlsonTimeZoneViewModel : ViewModelBase
	{
		public string TimeZoneId {
			get {
				return TimeZone != null ? TimeZone.OlsonId : null;
			}
		}

		public ScoutTimeZoneInfo TimeZone { get; private set; }
		
		public OlsonTimeZoneViewModel(ScoutTimeZoneInfo timeZone) {
			TimeZone = timeZone;
		}
		
		public string Title {
			get {				
				return TimeZone != null ?
					TimeZone.ToString() : Resources.EmptyTimeZoneLable;				
			}
		}		
	}
}
