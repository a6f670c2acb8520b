using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Documents;

namespace Scout.Plugins.Core.Client.Manager.Users
{
    /// <summary>
    ///     Класс расширяет класс Hyperlink новым свойством IsClicked, которое становится истинным, когда гиперссылка была
    ///     нажата.
    /// </summary>
    public sealed class ScoutHyperlink : Hyperlink
    {
        /// <summary>
        /// Только для чтения свойство зависмости, представляющее "IsClicked"
        /// </summary>
        public static readonly DependencyProperty IsClickedProperty;

        /// <summary>
        /// Only the class holds this key, so IsClicked can be set from inside ScoutHyperlink alone;
        /// bindings and outside code can read it but not write it.
        /// </summary>
        private static readonly DependencyPropertyKey IsClickedPropertyKey;

        static ScoutHyperlink()
        {
            IsClickedPropertyKey = DependencyProperty.RegisterReadOnly("IsClicked", typeof(bool), typeof(ScoutHyperlink),
                new UIPropertyMetadata(false));
            IsClickedProperty = IsClickedPropertyKey.DependencyProperty;
        }

        public bool IsClicked
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)GetValue(IsClickedProperty); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ScoutHyperlink()
        {
            // When the link leaves the visual tree the flag goes back to false, so a reloaded link
            // never shows as already clicked.
            Unloaded += OnUnloaded;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            SetValue(IsClickedPropertyKey, false);
        }

        /// <summary>
        ///     При нажатии на гиперссылку устанавливается свойство IsClicked.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnClick()
        {
            // The flag is set before base.OnClick, so Click handlers and the command already see
            // IsClicked as true.
            SetValue(IsClickedPropertyKey, true);
            base.OnClick();
        }
    }
}
