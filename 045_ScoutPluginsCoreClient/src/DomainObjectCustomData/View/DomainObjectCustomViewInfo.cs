/*
 * View model holding a ViewInfo, a title and an id; only ViewInfo raises a change notification,
 * while Title and Id do not. SavingCustomDataResult carries an error message.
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

	public class SavingCustomDataResult
	{
		public string Error { get; set; }
	}
}
