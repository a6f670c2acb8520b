/*
 * Code-behind for a WPF control whose Model property reads and writes its DataContext, so the two
 * always refer to the same view model.
 */
namespace Scout.Explorer.Modules.Charts.Controller
{
    #region Using Directives

    using System.Windows.Controls;

    #endregion

    /// <summary>
    ///     Представление контроллера графиков.
    /// </summary>
    public partial class ChartsControllerView : UserControl
    {
        #region Constructors

        public ChartsControllerView()
        {
            InitializeComponent();
        }

        public ChartsControllerViewModel Model
        {
            get
            {
                // Yields null when the DataContext holds any other type, including one inherited
                // from a parent element.
                return DataContext as ChartsControllerViewModel;
            }
            set
            {
                DataContext = value;
            }
        }

        #endregion
    }
}
