/*
 * WPF dialog view for editing a gateway translation: the constructor loads the XAML content and
 * builds one settings object with the Scout line hidden, which the dialog host can read through
 * ViewSettings. The view model is held only in DataContext.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Scout.Infrastructure.Client.Dialog;

namespace Scout.Plugins.Core.Client.Manager.Gateways2.Translations
{
    public partial class P2GatewayTranslationEditView : UserControl, IDialogView
    {
        private readonly DialogViewSetttings viewSettings;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public P2GatewayTranslationEditView()
        {
            InitializeComponent();
            // Built once per instance, so every ViewSettings read returns this same object.
            viewSettings = new DialogViewSetttings
            {
                IsScoutLineVisible = false
            };
        }

        public P2GatewayTranslationEditViewModel Model
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The as-cast returns null when DataContext is empty or holds another type.
                return DataContext as P2GatewayTranslationEditViewModel;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                base.DataContext = value;
            }
        }

        public DialogViewSetttings ViewSettings
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return viewSettings;
            }
        }
    }
}
