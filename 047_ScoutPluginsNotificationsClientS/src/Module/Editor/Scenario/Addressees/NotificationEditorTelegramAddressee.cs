/*
 * Immutable record of a Telegram channel addressee, holding a name, a description, a numeric id
 * and a hash, all set once by the constructor.
 */
#region

using System;

#endregion

namespace Scout.Plugins.Notifications.Client.Studio.Module.Editor.Scenario.Addressees
{
	public class NotificationEditorTelegramAddressee
	{
        #region Properties

        /// <summary>
        /// The setters are private, and only the constructor assigns them.
        /// </summary>
        public string ChannelName { get; private set; }
        public string ChannelDescription { get; private set; }
        public Int64 ChannelId { get; private set; }
        public Int64 ChannelHash { get; private set; }

        #endregion

        #region Constructors

        public NotificationEditorTelegramAddressee(string channelName, string channelDescription, Int64 channelId, Int64 channelHash)
        {
	        ChannelName = channelName;
	        ChannelDescription = channelDescription;
	        ChannelId = channelId;
	        ChannelHash = channelHash;
        }

        #endregion
	}
}
