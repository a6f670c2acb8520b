using Scout.Infrastructure.Client.Dialog;
using System.Windows.Controls;

namespace Scout.Explorer.Modules.OnlineData.ColumnsEditor
{
    /// <summary>
    /// Interaction logic for GridColumnsEditorView.xaml.
    /// </summary>
    public partial class GridColumnsEditorView : UserControl, IDialogView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GridColumnsEditorView"/> class.
        /// </summary>
        public GridColumnsEditorView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the view model that the view is bound to.
        /// </summary>
        public GridColumnsEditorViewModel Model
        {
            get
            {
                // Reads null when the DataContext is unset or holds a different type, rather than
                // throwing.
                return DataContext as GridColumnsEditorViewModel;
            }

            set
            {
                // Setting Model replaces the DataContext, so every binding in the view re-resolves
                // against the new view model.
                DataContext = value;
            }
        }

        /// <summary>
        /// Gets dialog view settings
        /// </summary>
        /// <returns>Dialog view settings</returns>
        public DialogViewSetttings ViewSettings
        {
            get
            {
                // A new settings object is built on each read, so a caller that changes the
                // returned instance does not affect later reads.
                return new DialogViewSetttings
                {
                    ContentSidePadding = 0,
                    ContentTopPadding = 0,
                    ButtonsPadding = 20,
                    IsScoutLineVisible = false
                };
            }
        }
    }
}
