/*
 * Code-behind for the logical sensor delete question; its constructor only loads the XAML layout.
 */
using System.Windows.Controls;
namespace Scout.Explorer.Modules.Units.Sensors.DeleteQuestions
{
    public partial class DeleteLogicalSensorQuestionView
    {
        public DeleteLogicalSensorQuestionView()
        {
            InitializeComponent();
        }
    }
}
