/*
 * Dialog control for the area measure. It loads its markup once, exposes its view model through
 * DataContext, and asks the dialog host to hide the line and pad the buttons by 20.
 */
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Windows.Controls;
using Scout.Infrastructure.Client.Dialog;

namespace Scout.Explorer.Modules.SquareMeasure
{
    public class SquareMeasureView : UserControl, IDialogView
    {
        private bool _contentLoaded;

        public SquareMeasureView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only the first call loads the XAML; _contentLoaded turns later calls into no-ops.
        /// </summary>
        [DebuggerNonUserCode, GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            System.Windows.Application.LoadComponent(this, new System.Uri("/Scout.Explorer.Modules.SquareMeasure;component/squaremeasureview.xaml", System.UriKind.Relative));
        }

        /// <summary>
        /// Reads back null when DataContext holds anything other than a SquareMeasureViewModel.
        /// </summary>
        public SquareMeasureViewModel Model
        {
            get { return DataContext as SquareMeasureViewModel; }
            set { DataContext = value; }
        }

        public DialogViewSetttings ViewSettings
        {
            get
            {
                return new DialogViewSetttings {
                    IsScoutLineVisible = false,
                    ButtonsPadding = 20
                };
            }
        }
    }
}
