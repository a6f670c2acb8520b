/*
 * Holds one bindable string, EmployeeName, for a view to display.
 */
using Scout.Infrastructure.Client;

namespace Scout.Plugins.Core.Client.Manager.Employees.DeleteQuestions
{
    public class DeleteEmployeeQuestionViewModel : ViewModelBase
    {
        #region Model properties
        #region EmployeeName

        private string _employeeName;
        /// <summary>
        /// Gets/sets EmployeeName
        /// </summary>
        public string EmployeeName
        {
            get { return _employeeName; }
            set
            {
                _employeeName = value;
                // Raises the change notification on every assignment, even when the new value
                // equals the old one.
                RaisePropertyChanged(() => EmployeeName);
            }
        }
        #endregion
        #endregion
    }
}
