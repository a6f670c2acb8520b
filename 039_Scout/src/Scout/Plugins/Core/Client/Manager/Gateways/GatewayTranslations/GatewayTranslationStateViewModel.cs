/*
 * Wraps a gateway translation state for display. The constructor hands the state and an optional
 * description to SetState, which picks the text and color, stores everything and raises change
 * notifications. Instances sort by numeric state value, except that Unknown is ranked as 100.
 */
using Scout.Infrastructure.Client;
using ColorConverter = Scout.Infrastructure.Client.Converters.ColorConverter;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.Translations;
using System;
using System.Windows.Media;

namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayTranslations
{
    // Instanced, just wraps states
    public class GatewayTranslationStateViewModel : ViewModelBase, IComparable<GatewayTranslationStateViewModel>, IComparable
    {
        /// <summary>
        /// Shared by all instances; SetState assigns each state one of these four colors.
        /// </summary>
        private static readonly Color ColorOk = ColorConverter.IntToColor(0x50d092ff);
        private static readonly Color ColorWarning = ColorConverter.IntToColor(0xffffff);
        private static readonly Color ColorError = ColorConverter.IntToColor(0xffff);
        private static readonly Color ColorUnknown = Colors.LightGray;


        public GatewayTranslationStateViewModel(GatewayTranslationState state, string stateDescription)
        {
            SetState(state, stateDescription);
        }

        /// <summary>
        /// A state without a description of its own, shown with the state's default text.
        /// </summary>
        public GatewayTranslationStateViewModel(GatewayTranslationState state)
            : this(state, null)
        {
        }

        public Color StateColor { get; private set; }
        public string StateText { get; private set; }
        public string StateDescription { get; private set; }
        public GatewayTranslationState State { get; private set; }


        private void SetState(GatewayTranslationState state, string stateDescription)
        {
            switch(state)
            {
                case GatewayTranslationState.OK:
                    // A null or whitespace description falls back to the state's resource text,
                    // e.g. OK with null shows Resources.GatewayTranslation_StateOk.
                    StateText = string.IsNullOrWhiteSpace(stateDescription) ? Resources.GatewayTranslation_StateOk : stateDescription;
                    StateColor = ColorOk;
                    break;
                case GatewayTranslationState.Warning:
                    StateText = string.IsNullOrWhiteSpace(stateDescription) ? Resources.GatewayTranslation_StateWarning : stateDescription;
                    StateColor = ColorWarning;
                    break;
                case GatewayTranslationState.Error:
                    StateText = string.IsNullOrWhiteSpace(stateDescription) ? Resources.GatewayTranslation_StateError : stateDescription;
                    StateColor = ColorError;
                    break;
                case GatewayTranslationState.Unknown:
                    StateText = string.IsNullOrWhiteSpace(stateDescription) ? Resources.GatewayTranslation_StateUnknown : stateDescription;
                    StateColor = ColorUnknown;
                    break;
                // Values outside the four named states display like Unknown, but State keeps the
                // actual value, so CompareTo ranks them by their own number rather than 100.
                default:
                    StateText = string.IsNullOrWhiteSpace(stateDescription) ? Resources.GatewayTranslation_StateUnknown : stateDescription;
                    StateColor = ColorUnknown;
                    break;
            }

            State = state;
            // Keeps the argument as given, possibly null, even when StateText shows the default
            // text.
            StateDescription = stateDescription;

            // Raised only after every property is assigned, so a binding reacting to any one
            // notification reads a consistent set.
            RaisePropertyChanged(nameof(StateColor));
            RaisePropertyChanged(nameof(StateText));
            RaisePropertyChanged(nameof(StateDescription));
            RaisePropertyChanged(nameof(State));
        }

        public int CompareTo(object obj)
        {
            // An object of another type becomes null here and so compares as smaller than this
            // instance.
            return CompareTo(obj as GatewayTranslationStateViewModel);
        }

        public int CompareTo(GatewayTranslationStateViewModel other)
        {
            if (other == null)
                return 1;

            // Ranking Unknown as 100 puts it after any state whose numeric value is below 100.
            int localState = this.State == GatewayTranslationState.Unknown ? 100 : (int)this.State;
            int otherState = other.State == GatewayTranslationState.Unknown ? 100 : (int)other.State;

            return localState.CompareTo(otherState);

        }
    }
}
