using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Scout.Explorer.Modules.Map.MapSettings;

namespace Scout.Explorer.Modules.Map.MapSettings
{
	public class MapsSettingView : UserControl, IComponentConnector
	{
		private bool _contentLoaded;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public MapsSettingView()
		{
			XI7o9RRkw1I6Plj98o.aiaawKLbNOQOxRpMCf.VhRB13rzVk2HF();
			InitializeComponent();
		}

		public MapsSettingViewModel Model
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return base.DataContext as MapsSettingViewModel;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				base.DataContext = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		public void InitializeComponent()
		{
			if (!_contentLoaded)
			{
				_contentLoaded = true;
				Uri resourceLocator = new Uri(fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(3450), UriKind.Relative);
				System.Windows.Application.LoadComponent(this, resourceLocator);
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerNonUserCode]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		void IComponentConnector.Connect(int connectionId, object target)
		{
			_contentLoaded = true;
		}
	}
}
