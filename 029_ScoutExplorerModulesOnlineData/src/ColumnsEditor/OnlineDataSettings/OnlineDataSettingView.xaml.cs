/*
 * Code-behind for the editor control; Model reads and writes its DataContext, so assigning a view
 * model is what binds the XAML to it.
 */
using System.Windows;
using System.Windows.Controls;
using Scout.Infrastructure.Client.Settings;

namespace Scout.Explorer.Modules.OnlineData.ColumnsEditor.OnlineDataSettings
{

    public partial class OnlineDataSettingView : UserControl
    {

        public OnlineDataSettingView()
        {
            InitializeComponent();
        }

        public OnlineDataSettingViewModel Model
        {
            get { return DataContext as OnlineDataSettingViewModel; }
            set { DataContext = value; }
        }

    }

}
