/*
 * Code-behind for the unit-groups editor, whose view model is its DataContext. Pressing Return in
 * the new-group box runs the create-group command when it can execute, and a right click in the
 * tree records the item under the pointer as the context item.
 */
using System.Windows.Controls;
using System.Windows.Input;
using Scout.Infrastructure.Client.Controls.CheckableTree;

namespace Scout.Explorer.Modules.Units.UnitGroups
{
    public partial class UnitGroupsSettingView : UserControl
    {
        #region ctor

        public UnitGroupsSettingView()
        {
            InitializeComponent();
        }

        #endregion

        #region properties

        public UnitGroupsSettingViewModel Model
        {
            get { return DataContext as UnitGroupsSettingViewModel; }
            set { DataContext = value; }
        }

        #endregion

        #region methods

        private void TbNewGroupNameKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
                return;
            if (Model.CreateGroupCommand.CanExecute())
                Model.CreateGroupCommand.Execute();
        }

        private void CheckableTree_OnMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            var source = e.OriginalSource as System.Windows.FrameworkElement;
            if (source == null)
                return;

            // An element not bound to a CheckableTreeItem yields null here, which clears the
            // context item.
            var item = source.DataContext as CheckableTreeItem;
            if (Model == null)
                return;
            Model.SelectedContextItem = item;
        }

        #endregion
    }
}
