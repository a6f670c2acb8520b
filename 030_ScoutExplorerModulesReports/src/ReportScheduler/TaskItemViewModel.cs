/*
 * Wraps one scheduled report task for display, with an error flag, its inverse, the error text and
 * a brush picked from the error flag, so a list item can show how the task ended. The task can be
 * replaced later, which raises change notifications for every property. The error fields and the
 * brush are set only in the constructor.
 */
using System.Windows.Media;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Reports.Scheduling;

namespace Scout.Explorer.Modules.Reports.ReportScheduler
{
	public class TaskItemViewModel : ViewModelBase
	{
		private static readonly SolidColorBrush ProcessColor = new SolidColorBrush(Color.FromArgb(0xFF, 0x00, 0x00, 0x00));
		private static readonly SolidColorBrush ErrorColor = new SolidColorBrush(Color.FromArgb(0xFF, 0xDA, 0x25, 0x1D));
		private static readonly SolidColorBrush SucceedColor = new SolidColorBrush(Color.FromArgb(0xFF, 0x57, 0x99, 0x00));

		private ScheduledReportTaskDtoV2 _reportTask;
		
        public ScheduledReportTaskDtoV2 ReportTask
        {
            get { return _reportTask; }
            set 
            { 
            	_reportTask = value; 
            	// Title reads straight from the task, so replacing the task must notify all
            	// properties for bound views to pick up the new name.
            	RaiseAllPropertiesChanged();
            }
        }
		
		public TaskItemViewModel(ScheduledReportTaskDtoV2 task, bool hasError = false, string errorText = null)
		{
            this._reportTask = task;
		    HasError = hasError;
		    HasNoError = !hasError;
		    ErrorText = errorText;
		    if (hasError)
		    {
		        TaskStateColor = ErrorColor;
            }
            else
            {
                TaskStateColor = SucceedColor;   
            }
		}

	    public string Title { get { return ReportTask.Name; } }

	    public bool HasError { get; set; }

	    public bool HasNoError { get; set; }

	    public string ErrorText { get; set; }

	    public SolidColorBrush TaskStateColor { get; set; }
	}
}
