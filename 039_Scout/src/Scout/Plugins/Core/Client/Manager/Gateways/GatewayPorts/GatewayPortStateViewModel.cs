/*
 * Turns a gateway port state and an optional description into the text, color and state value that
 * a view binds to, and defines a sort order over these objects. The constructor is the only shown
 * caller of SetStateVisuals, which fills all four properties and then raises change notifications
 * for them; the property setters themselves raise nothing. Comparison places Unknown after the
 * other states.
 */
using System;
using System.Windows.Media;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Converters;
using ColorConverter = Scout.Infrastructure.Client.Converters.ColorConverter;
using Scout.Plugins.Core.TerminalGateway.Ports;

namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayPorts
{
    public class GatewayPortStateViewModel : ViewModelBase, IComparable<GatewayPortStateViewModel>, IComparable
    {
        /// <summary>
        /// Each named state maps to one fixed color; Unknown and any unlisted state share
        /// LightGray.
        /// </summary>
        private static readonly Color StateOkColor = ColorConverter.IntToColor(0x50D092FF);
        private static readonly Color StateWarningColor = ColorConverter.IntToColor(0x00FFFFFF);
        private static readonly Color StateErrorColor = ColorConverter.IntToColor(0x0000FFFF);
        private static readonly Color StateUnknownColor = Colors.LightGray;

        private Color _stateColor;
        private string _stateText;
        private string _stateDescription;
        private GatewayPortState _state;

        public GatewayPortStateViewModel(GatewayPortState state, string stateDescription)
        {
            SetStateVisuals(state, stateDescription);
        }

        #region Properties

        public Color StateColor
        {
            get { return _stateColor; }
            private set { _stateColor = value; }
        }

        public string StateText
        {
            get { return _stateText; }
            private set { _stateText = value; }
        }

        public string StateDescription
        {
            get { return _stateDescription; }
            private set { _stateDescription = value; }
        }

        public GatewayPortState State
        {
            get { return _state; }
            private set { _state = value; }
        }

        #endregion Properties

        private void SetStateVisuals(GatewayPortState state, string description)
        {
            StateDescription = description;

            // In every branch a non-blank description replaces the default resource text, while
            // the color always follows the state; for example, Error with the description
            // "Timeout" shows "Timeout" in the error color.
            switch (state)
            {
                case GatewayPortState.OK:
                    StateText = string.IsNullOrWhiteSpace(StateDescription) ? Properties.Resources.GatewayPort_StateOk : StateDescription;
                    StateColor = StateOkColor;
                    break;
                case GatewayPortState.Warning:
                    StateText = string.IsNullOrWhiteSpace(StateDescription) ? Properties.Resources.GatewayPort_StateWarning : StateDescription;
                    StateColor = StateWarningColor;
                    break;
                case GatewayPortState.Error:
                    StateText = string.IsNullOrWhiteSpace(StateDescription) ? Properties.Resources.GatewayPort_StateError : StateDescription;
                    StateColor = StateErrorColor;
                    break;
                case GatewayPortState.Unknown:
                    StateText = string.IsNullOrWhiteSpace(StateDescription) ? Properties.Resources.GatewayPort_StateUnknown : StateDescription;
                    StateColor = StateUnknownColor;
                    break;
                // Values outside the four named states are shown exactly like Unknown.
                default:
                    StateText = string.IsNullOrWhiteSpace(StateDescription) ? Properties.Resources.GatewayPort_StateUnknown : StateDescription;
                    StateColor = StateUnknownColor;
                    break;
            }

            // State is assigned after the visuals, so all four values are in place before any of
            // the notifications below are raised.
            State = state;

            RaisePropertyChanged("StateColor");
            RaisePropertyChanged("State");
            RaisePropertyChanged("StateText");
            RaisePropertyChanged("StateDescription");
        }

        public int CompareTo(object obj)
        {
            // A non-null object of another type becomes null through the as cast, so it is treated
            // like a null argument and the result is 1.
            return CompareTo(obj as GatewayPortStateViewModel);
        }

        public int CompareTo(GatewayPortStateViewModel other)
        {
            if (other == null)
            {
                // Null sorts before any instance.
                return 1;
            }

            // unknown states sort last, because the unknown state comes from unassigned ports that cannot
            // gather state
            var state = State == GatewayPortState.Unknown ? 100 : (int)State;
            // Unknown is mapped to 100, so it sorts after any state whose numeric value is below
            // 100. For example, comparing Unknown with Error compares 100 with (int)Error and
            // returns a positive result.
            var otherState = other.State == GatewayPortState.Unknown ? 100 : (int)other.State;

            return state.CompareTo(otherState);
        }
    }
}
