/*
 * Builds a read-only display row for one retranslation's runtime status, from a status record and
 * an optional preview record. The constructor picks a status colour and copies the name, protocol
 * title, description and message counters. Every property is set once in the constructor, so a
 * changed status needs a new instance. The status record must not be null, because it is read
 * without a null check.
 */
using System;
using System.Windows.Media;
using Scout.Infrastructure.Client.Converters;
using Scout.Plugins.Core.Client.TerminalGateway.Translations;
using Scout.Plugins.Core.Retranslations;
using ColorConverter = Scout.Infrastructure.Client.Converters.ColorConverter;

namespace Scout.Plugins.Core.Client.Manager.RetranslationsModule.Retranslators
{
    public sealed class RetranslationStatusViewModel : Scout.Infrastructure.Client.ViewModelBase
    {
        #region Colors
        /// <summary>
        /// Built through the shared ColorConverter helper rather than a named WPF colour.
        /// </summary>
        private static readonly Color Color_StartedWorking = ColorConverter.IntToColor( unchecked(0x50_D0_92_FF) );
        private static readonly Color Color_Stopped = Colors.LightGray;
        private static readonly Color Color_Error = Colors.Red;
        private static readonly Color Color_Warning = Colors.Yellow;
        private static readonly Color Color_SevereError = Colors.Black;
        #endregion Colors

        #region Public properties
        public Color StateColor { get; }

        public string RetranslationName { get; }

        public string ProtocolTypeText { get; }

        public string Description { get; }

        public ulong RetranslatedMessagesCount { get; }

        public ulong EnqueuedMessagesCount { get; }
        #endregion Public properties

        public RetranslationStatusViewModel( RetranslationStatusDto retranslationStatusDto, RetranslationPreviewDto retranslationDto )
        {
            // An empty string is used when there is no preview; the result is null when the
            // protocol model instance is null.
            var protocolTitle = ( retranslationDto != null ) ? TranslationProtocolTypeModel.Instance?.GetProtocolTitle( retranslationDto.ProtocolTypeGuid ) : string.Empty;

            // Checks run in this order: a stopped retranslation is grey whatever its state. If it
            // is started with state Ok, it gets the started colour. A description containing
            // "Exception" gives red, or black when it also contains "ServiceUnavailableException".
            // Anything else, including a null description, gives yellow. For example, started, not
            // Ok, with description "ServiceUnavailableException: timeout" gives black.
            if( !retranslationStatusDto.IsStarted )
                this.StateColor = Color_Stopped;
            else if( retranslationStatusDto.State == RetranslationState.Ok )
                this.StateColor = Color_StartedWorking;
            else if( retranslationStatusDto.Description?.Contains( nameof(Exception) ) == true )
                if( retranslationStatusDto.Description?.Contains( nameof(Scout.Infrastructure.ServiceUnavailableException) ) == true )
                    this.StateColor = Color_SevereError;
                else
                    this.StateColor = Color_Error;
            else
                this.StateColor = Color_Warning;

            // A missing preview gives an empty name, so the row still renders when the
            // retranslation is unknown to the preview list.
            this.RetranslationName = retranslationDto?.Name ?? string.Empty;
            this.ProtocolTypeText = protocolTitle;
            this.Description = retranslationStatusDto.Description;
            this.RetranslatedMessagesCount = retranslationStatusDto.RetranslatedMessagesCount;
            this.EnqueuedMessagesCount = retranslationStatusDto.EnqueuedMessagesCount;
        }
    }
}
