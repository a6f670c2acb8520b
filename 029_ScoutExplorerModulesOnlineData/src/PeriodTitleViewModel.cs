/*
 * Holds one title string for binding. Setting Title always raises a change notification, even when
 * the new value equals the old one.
 */
using Scout.Infrastructure.Client;

namespace Scout.Explorer.Modules.OnlineData
{
    public class PeriodTitleViewModel : ViewModelBase
    {
        private string _title;
        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                RaisePropertyChanged(nameof(Title));
            }
        }
    }
}
