using System;
using System.Windows.Controls;
using Telerik.Windows.Controls.Animation;

namespace Scout.Manager.MainMenu
{
    /// <summary>
    /// Interaction logic for MenuView.xaml
    /// </summary>
    public partial class MenuView : UserControl
    {
        public MenuView()
        {
            // Any exception while the menu is built or its animation is changed is swallowed, so
            // the view may come up only partly initialised.
            try
            {
                InitializeComponent();
                // A null selector removes the menu's animations.
                AnimationManager.SetAnimationSelector(mainMenu, null);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Gets the model of the view.
        /// </summary>
        public MenuViewModel Model
        {
            get { return (MenuViewModel)DataContext; }
            set { DataContext = value; }
        }
    }
}
