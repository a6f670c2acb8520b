/*
 * Holds two bindable strings, GroupName and DriversCount, for a view to display; each setter
 * raises a change notification on every assignment with no equality check.
 */
using Scout.Infrastructure.Client;

namespace Scout.Plugins.Core.Client.Manager.Employees.DeleteQuestions
{
    public class DeleteEmployeesGroupQuestionViewModel : ViewModelBase
    {
        #region Model properties
        #region GroupName

        private string _groupName;

        /// <summary>
        /// Gets/sets GroupName
        /// </summary>
        public string GroupName
        {
            get { return _groupName; }
            set
            {
                _groupName = value;
                RaisePropertyChanged(() => GroupName);
            }
        }

        #endregion
        #region DriversCount

        /// <summary>
        /// The count is stored as text, so it is shown exactly as assigned; nothing here parses or
        /// formats it.
        /// </summary>
        private string _driversCount;
        /// <summary>
        /// Gets/sets DriversCount
        /// </summary>
        public string DriversCount
        {
            get { return _driversCount; }
            set
            {
                _driversCount = value;
                RaisePropertyChanged(() => DriversCount);
            }
        }
        #endregion
        #endregion
    }
}
