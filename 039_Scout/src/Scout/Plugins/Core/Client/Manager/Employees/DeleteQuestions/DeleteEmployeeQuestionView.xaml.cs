/*
 * Code-behind for a WPF user control whose Model property reads and writes the control's
 * DataContext as a DeleteEmployeeQuestionViewModel.
 */
using System.Windows.Controls;

namespace Scout.Plugins.Core.Client.Manager.Employees.DeleteQuestions
{
    public partial class DeleteEmployeeQuestionView : UserControl
    {
        public DeleteEmployeeQuestionView()
        {
            InitializeComponent();
        }

        public DeleteEmployeeQuestionViewModel Model
        {
            get
            {
                // Yields null when DataContext is unset or holds another type.
                return DataContext as DeleteEmployeeQuestionViewModel;
            }
            set
            {
                DataContext = value;
            }
        }
    }
}
