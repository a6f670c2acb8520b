/*
 * A view and its model for the confirmation shown before drivers are deleted. The model holds a
 * plain message and a bold part, and each raises a change notification when set. The view exposes
 * its data context as that model.
 */
using System.Windows.Controls;
using Scout.Infrastructure.Client;

namespace Scout.Plugins.Core.Client.Explorer.Drivers.Questions
{
    public class DriversDeleteQuestionsViewModel : ViewModelBase
    {
        private string _messageText;
        private string _messageBoldText;

        public string MessageText
        {
            get => _messageText;
            set
            {
                _messageText = value;
                RaisePropertyChanged(nameof(MessageText));
            }
        }

        public string MessageBoldText
        {
            get => _messageBoldText;
            set
            {
                _messageBoldText = value;
                RaisePropertyChanged(nameof(MessageBoldText));
            }
        }
    }

    public partial class DriversDeleteQuestionsView : UserControl
    {
        public DriversDeleteQuestionsView()
        {
            InitializeComponent();
        }

        public DriversDeleteQuestionsViewModel Model
        {
            // Returns null when the data context is not this model type.
            get { return DataContext as DriversDeleteQuestionsViewModel; }
            set { DataContext = value; }
        }
    }
}
