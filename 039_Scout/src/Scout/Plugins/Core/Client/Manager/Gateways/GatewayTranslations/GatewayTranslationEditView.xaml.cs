using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Scout.Infrastructure.Client.Dialog;

namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayTranslations
{
    public class GatewayTranslationEditView : UserControl, IDialogView, IComponentConnector
    {
        private readonly DialogViewSetttings _viewSetttings;

        private bool _contentLoaded;

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="GatewayTranslationEditView"/>-Klasse.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GatewayTranslationEditView()
        {
            InitializeComponent();

            _viewSetttings = new DialogViewSetttings
            {
                IsScoutLineVisible = false
            };
        }

        /// <summary>
        /// Ruft das Model ab oder legt es fest.
        /// </summary>
        /// <value>Das Model.</value>
        public GatewayTranslationEditViewModel Model
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return DataContext as GatewayTranslationEditViewModel; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set { DataContext = value; }
        }

		/// <summary>
		/// Ruft die Einstellungen der View ab.
		/// </summary>
		public DialogViewSetttings ViewSettings
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _viewSetttings; }
        }

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [DebuggerNonUserCode]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            var resourceLocater = new System.Uri("/Scout.Plugins.Core.Client.Manager;v2.0.11.79;component/gateways/gatewaytranslations/gatewaytranslationeditview.xaml", System.UriKind.Relative);

            System.Windows.Application.LoadComponent(this, resourceLocater);
        }
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerNonUserCode]
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IComponentConnector.Connect(int connectionId, object target)
        {
            _contentLoaded = true;
        }
    }
}
