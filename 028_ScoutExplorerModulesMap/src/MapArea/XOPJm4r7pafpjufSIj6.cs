using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using Scout.Explorer.Modules.Map.GeocodingSearch;
using Scout.Explorer.Modules.Map.MapArea;
using Scout.Explorer.Modules.Map.MapToolbar;

namespace Scout.Explorer.Modules.Map.MapArea
{
	public sealed class GeocodingSearchTextBox : TextBox
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			ScrollViewer scrollViewer = GetTemplateChild(fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(3718)) as ScrollViewer;
			if (scrollViewer != null)
			{
				scrollViewer.VerticalAlignment = VerticalAlignment.Center;
				scrollViewer.VerticalContentAlignment = VerticalAlignment.Center;
			}
			Border border = GetTemplateChild(fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(3750)) as Border;
			if (border != null)
			{
				border.BorderThickness = new Thickness(0.0);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public GeocodingSearchTextBox()
		{
			XI7o9RRkw1I6Plj98o.aiaawKLbNOQOxRpMCf.VhRB13rzVk2HF();
		}
	}

	public class MapAreaView : UserControl, IComponentConnector
	{
		internal Border GeocodingSearchBorder;

		internal GeocodingSearchTextBox GeocodingSearchBox;

		internal Scout.Explorer.Modules.Map.MapToolbar.MapToolbarView MapToolbar;

		private bool _contentLoaded;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public MapAreaView()
		{
			XI7o9RRkw1I6Plj98o.aiaawKLbNOQOxRpMCf.VhRB13rzVk2HF();
			InitializeComponent();
		}

		public MapAreaViewModel Model
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return base.DataContext as MapAreaViewModel;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (base.DataContext != value)
				{
					MapAreaViewModel oldModel = Model;
					if (oldModel != null)
					{
						oldModel.GeocodingSearchViewModel.OnGeocodingSearchBoxFocus -= FocusGeocodingSearchTextBox;
					}
					if (value != null)
					{
						value.GeocodingSearchViewModel.OnGeocodingSearchBoxFocus += FocusGeocodingSearchTextBox;
					}
					base.DataContext = value;
					if (MapToolbar != null)
					{
						MapToolbar.Model = Model?.MapToolbar;
					}
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Clear()
		{
			MapToolbar?.Clear();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GeocodingSearchTextBox_OnKeyDown(object sender, KeyEventArgs e)
		{
			if (e?.Key == Key.Return)
			{
				if (Model?.GeocodingSearchViewModel.SearchAddressCommand.CanExecute() ?? false)
				{
					Model?.GeocodingSearchViewModel.SearchAddressCommand.Execute();
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void FocusGeocodingSearchTextBox()
		{
			GeocodingSearchBox?.Focus();
			GeocodingSearchBox?.SelectAll();
		}

		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		[DebuggerNonUserCode]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void InitializeComponent()
		{
			if (_contentLoaded)
			{
				return;
			}
			_contentLoaded = true;
			Uri uriToLoad = new Uri(fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(3784), UriKind.Relative);
			Application.LoadComponent(this, uriToLoad);
		}

		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		[DebuggerNonUserCode]
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal Delegate _CreateDelegate(Type delegateType, string handler)
		{
			return Delegate.CreateDelegate(delegateType, this, handler);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		void IComponentConnector.Connect(int connectionId, object target)
		{
			switch (connectionId)
			{
			case 1:
				GeocodingSearchBorder = (Border)target;
				break;
			case 2:
				GeocodingSearchBox = (GeocodingSearchTextBox)target;
				break;
			case 3:
				MapToolbar = (Scout.Explorer.Modules.Map.MapToolbar.MapToolbarView)target;
				break;
			default:
				_contentLoaded = true;
				break;
			}
		}
	}
}
