/*
 * Base for editor sub-tabs that use the module's selected background and text brushes in every
 * state, and that show their title in bold only while selected.
 */
using System.Windows;
using System.Windows.Media;

namespace Scout.Plugins.Notifications.Client.Studio.Module.Editor
{
    public abstract class NotificationEditorSubTabViewModel : NotificationEditorTabViewModel
    {
        public override Brush Brush
        {
            get
            {
                return NotificationModuleColors.SelectedBrush;
            }
        }

        public override Brush TextBrush
        {
            get
            {
                return NotificationModuleColors.SelectedTextBrush;
            }
        }

        public override FontWeight TextWeight
        {
            get
            {
                // The weight is computed from IsSelected on each read. The brushes do not depend
                // on selection.
                if (!IsSelected)
                {
                    return FontWeights.Normal;
                }

                return FontWeights.Bold;
            }
        }

        protected NotificationEditorSubTabViewModel(string title)
            : base(title)
        { }
    }
}
