/*
 * Carries one chart display option to the view: a name fixed at construction, a visibility flag
 * and an opacity byte, with change notification for the two values that can change.
 */
using System.Runtime.CompilerServices;
using Scout.Infrastructure.Client;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelLevel.ExpertMode.Common
{
    internal sealed class ChartSettingViewModel : ViewModelBase
    {
        private bool _isVisible;
        /// <summary>
        /// A byte, so opacity ranges from 0 to 255.
        /// </summary>
        private byte _opacity;

        public string Name
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get;
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            private set;
        }

        public bool IsVisible
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get { return _isVisible; }

            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            set
            {
                _isVisible = value;
                RaisePropertyChanged("IsVisible");
            }
        }

        public byte Opacity
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get { return _opacity; }

            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            set
            {
                _opacity = value;
                RaisePropertyChanged("Opacity");
            }
        }

        /// <summary>
        /// The constructor writes the backing fields directly, so no PropertyChanged fires while
        /// building; after that, each setter raises it on every assignment, even when the value is
        /// unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ChartSettingViewModel(string name, bool isVisible, byte opacity)
        {
            Name = name;
            _isVisible = isVisible;
            _opacity = opacity;
        }
    }
}
