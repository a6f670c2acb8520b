/*
 * View model pairing a ViewInfo with a title and id; only ViewInfo raises a change notification,
 * so bindings to Title or Id do not refresh when those are changed later.
 */
using System;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.View;

namespace Scout.Plugins.Core.Client.DomainObjectCustomData.View
{
    public class DomainObjectCustomViewInfo : ViewModelBase
    {
        private ViewInfo _viewInfo;

        public ViewInfo ViewInfo
        {
            get
            {
                return _viewInfo;
            }
            set
            {
                _viewInfo = value;
                RaisePropertyChanged("ViewInfo");
            }
        }

        public string Title { get; set; }

        public Guid Id { get; set; }
    }
}
