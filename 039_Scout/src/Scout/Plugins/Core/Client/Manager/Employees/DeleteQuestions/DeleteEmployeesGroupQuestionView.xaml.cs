/*
 * Code-behind for a WPF user control whose Model property reads and writes the control's
 * DataContext as a DeleteEmployeesGroupQuestionViewModel.
 */
using System.Windows.Controls;

namespace Scout.Plugins.Core.Client.Manager.Employees.DeleteQuestions
{
    public partial class DeleteEmployeesGroupQuestionView : UserControl
    {
        public DeleteEmployeesGroupQuestionView()
        {
            InitializeComponent();
        }

        public DeleteEmployeesGroupQuestionViewModel Model
        {
            get
            {
                // Yields null when DataContext is unset or holds another type.
                return DataContext as DeleteEmployeesGroupQuestionViewModel;
            }
            set
            {
                DataContext = value;
            }
        }
    }
}
