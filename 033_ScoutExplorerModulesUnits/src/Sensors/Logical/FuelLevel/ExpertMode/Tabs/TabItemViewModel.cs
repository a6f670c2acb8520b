/*
 * View model for one tab page: a title, an optional icon, a content element, and state flags
 * (enabled, visible, touched, selected, valid) from which it computes its background, text and
 * status brushes. Each flag setter passes its own name to RaisePropertyChanged and then calls
 * RefreshBrushes, so bindings re-read the computed brushes. Selecting a page also marks it touched
 * and then raises IsSelectedChanged.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Media;
using Scout.Infrastructure.Client.Dialog;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelLevel.ExpertMode.Tabs
{
    class TabItemViewModel : Scout.Infrastructure.Client.ViewModelBase
    {        
        
        private FrameworkElement _content;
        public FrameworkElement Content { get { return _content; } set { _content = value; RaisePropertyChanged("Content"); } }

        private string _title;
        public string Title { get { return _title; } set { _title = value; RaisePropertyChanged("Title"); } }

        private Scout.Infrastructure.Client.Dialog.DialogIcon _icon;
        public Scout.Infrastructure.Client.Dialog.DialogIcon Icon { get { return _icon; } private set { _icon = value; } }
        /// <summary>
        /// Icon is written only in the constructor, so HasIcon is fixed once the page is built.
        /// </summary>
        public bool HasIcon { get { return Icon != null; } }

        private bool _isEnabled;
        public bool IsEnabled { get { return _isEnabled; } set { if (_isEnabled == value) return; _isEnabled = value; RaisePropertyChanged("IsEnabled"); RefreshBrushes(); } }
        private bool _isVisible;
        public bool IsVisible { get { return _isVisible; } set { if (_isVisible == value) return; _isVisible = value; RaisePropertyChanged("IsVisible"); RefreshBrushes(); } }
        private bool _isTouched;
        /// <summary>
        /// The flag only moves from false to true. Assigning false while it is true changes nothing
        /// but still raises the notifications. OnTouched therefore runs at most once, on the first
        /// touch.
        /// </summary>
        public bool IsTouched { get { return _isTouched; } set { if (_isTouched == value) return; if (value) { _isTouched = true; OnTouched(); } RaisePropertyChanged("IsTouched"); RefreshBrushes(); } }
        private bool _isSelected;
        /// <summary>
        /// IsTouched is set before the IsSelected notification and the event, so handlers already
        /// see the page as touched.
        /// </summary>
        public bool IsSelected { get { return _isSelected; } set { if (_isSelected == value) return; _isSelected = value; if (value) IsTouched = true; RaisePropertyChanged("IsSelected"); RefreshBrushes(); if (IsSelectedChanged != null) IsSelectedChanged(this, EventArgs.Empty); } }

        /// <summary>
        /// Writes go through the base property and then refresh the brushes. Being sealed, this
        /// property cannot be overridden further by derived classes.
        /// </summary>
        public sealed override bool IsValid { get { return base.IsValid; } protected set { base.IsValid = value; RefreshBrushes(); } }

        public static readonly Brush SelectedBrush = Brushes.Transparent;
        public static readonly Brush SelectedTextBrush = Brushes.Black;
        public static readonly Brush UnselectedBrush = new SolidColorBrush(Color.FromRgb(206,220,237));
        public static readonly Brush UnselectedTextBrush = new SolidColorBrush(Color.FromRgb(100, 128, 163));
        public static readonly Brush NeutralBrush = new SolidColorBrush(Color.FromRgb(179, 179, 179));
        public static readonly Brush ValidBrush = new SolidColorBrush(Color.FromRgb(111, 196, 51));
        public static readonly Brush InvalidBrush = new SolidColorBrush(Color.FromRgb(176, 7, 7));

        public event EventHandler IsSelectedChanged;

        /// <summary>
        /// A disabled or untouched page shows NeutralBrush even when invalid. For example, an
        /// enabled, untouched, invalid page gets NeutralBrush until it is first selected.
        /// </summary>
        public Brush StatusBrush { get { if (!IsEnabled || !IsTouched) return NeutralBrush; if (!IsValid) return InvalidBrush; return ValidBrush; } }
        public Brush Brush { get { if (!IsSelected) return UnselectedBrush; return SelectedBrush; } }
        public Brush TextBrush { get { if (!IsSelected) return UnselectedTextBrush; return SelectedTextBrush; } }
        /// <summary>
        /// A new brush is created on every read.
        /// </summary>
        public Brush BorderBrush { get { return new SolidColorBrush(Color.FromRgb(143, 163, 191)); } }

        /// <summary>
        /// Icon may be null, which makes HasIcon false. IsTouched and IsSelected stay false, so the
        /// status starts neutral.
        /// </summary>
        public TabItemViewModel(string title, DialogIcon icon)
        {
            Icon = icon;
            Title = title;
            IsVisible = true;
            IsEnabled = true;
            IsValid = true;
        }

        /// <summary>
        /// Hook for derived classes, called from the IsTouched setter before its notification.
        /// </summary>
        protected virtual void OnTouched()
        {
        }

        /// <summary>
        /// BorderBrush is not refreshed because it depends on no state.
        /// </summary>
        private void RefreshBrushes()
        {
            RaisePropertyChanged("StatusBrush");
            RaisePropertyChanged("Brush");
            RaisePropertyChanged("TextBrush");
        }


    }
}
