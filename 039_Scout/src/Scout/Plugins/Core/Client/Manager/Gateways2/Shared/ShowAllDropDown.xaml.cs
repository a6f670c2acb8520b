/*
 * Code-behind for a drop-down that exposes a bindable ShowAll flag and an IsOpen pass-through. The
 * all-item handler sets ShowAll to true and the month-item handler sets it to false. Because the
 * property binds two-way by default, these choices flow back to the bound source without extra
 * binding settings.
 */
using System.Windows.Controls;

namespace Scout.Plugins.Core.Client.Manager.Gateways2.Shared
{
    /// <summary>
    /// Логика взаимодействия для ShowAllDropDown.xaml
    /// </summary>
    public partial class ShowAllDropDown
    {
        /// <summary>
        /// Defaults to true, so an unbound control starts in the show-all state.
        /// </summary>
        public static readonly System.Windows.DependencyProperty ShowAllProperty = System.Windows.DependencyProperty.Register(
            nameof(ShowAll),
            typeof(bool),
            typeof(ShowAllDropDown),
            new System.Windows.FrameworkPropertyMetadata(true, System.Windows.FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnShowAllChanged));
        public ShowAllDropDown()
        {
            InitializeComponent();
        }

        static void OnShowAllChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
        }


        private void OnAllItemSelected(object sender, System.Windows.RoutedEventArgs e)
        {
            ShowAll = true;
        }
        private void OnMonthItemSelected(object sender, System.Windows.RoutedEventArgs e)
        {
            ShowAll = false;
        }

        public bool ShowAll
        {
            set { SetValue(ShowAllProperty, value); }
            get { return (bool)GetValue(ShowAllProperty); }
        }

        /// <summary>
        /// Plain CLR wrapper over the inner DropDownButton, so it can be set from code but cannot
        /// be a binding target.
        /// </summary>
        public bool IsOpen
        {
            get => DropDownButton.IsOpen;
            set => DropDownButton.IsOpen = value;
        }
    }
}
