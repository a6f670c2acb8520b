/*
 * Code-behind for the physical sensor delete question, exposing its data context as a typed model.
 */
using System.Windows.Controls;
namespace Scout.Explorer.Modules.Units.Sensors.DeleteQuestions
{
    public partial class DeletePhysicalSensorQuestionView : UserControl
    {
        public DeletePhysicalSensorQuestionView()
        {
            InitializeComponent();
        }

        public DeletePhysicalSensorQuestionViewModel Model
        {
            get
            {
                return this.DataContext as DeletePhysicalSensorQuestionViewModel;
            }
            set
            {
                // A null assignment is ignored, so the previous data context stays in place.
                if (value == null)
                    return;
                this.DataContext = value;
            }
        }
    }
}
