/*
 * Holds two nullable notification switches in a PropertyContainer, stored under
 * olap_notifications_enabled and studio_notification_journal_enabled. NotificationMetadataEditor
 * reads and writes them through a PropertyContainerEditor, while NotificationMetadataView only
 * reads them from its Properties field. ToView wraps the editor's ToContainer result, and ToEditor
 * passes the view's Properties into a new editor, so both forms work with the same keys.
 */
using Scout.Platform.Library;
using System.Collections.Generic;

namespace Scout.Platform.Metadata.Notifications
{
    public sealed class NotificationMetadataEditor
    {
        public NotificationMetadataEditor(PropertyContainer properties = null)
        {
            _editor = new PropertyContainerEditor(properties);
        }
        /// <summary>
        /// Returns whatever GetBoolean yields, null included; the editor chooses no default.
        /// </summary>
        public bool? OlapNotificationsEnabled
        {
            get { return _editor.GetBoolean(NotificationMetadataView.OlapNotificationsEnabledKey); }
            set { _editor.SetBoolean(NotificationMetadataView.OlapNotificationsEnabledKey, value); }
        }

        public bool? StudioNotificationJournalEnabled
        {
            get { return _editor.GetBoolean(NotificationMetadataView.StudioNotificationJournalEnabledKey); }
            set { _editor.SetBoolean(NotificationMetadataView.StudioNotificationJournalEnabledKey, value); }
        }

        public NotificationMetadataView ToView()
        {
            return new NotificationMetadataView(_editor.ToContainer());
        }

        public PropertyContainer ToContainer()
        {
            return _editor.ToContainer();
        }

        private readonly PropertyContainerEditor _editor;
    }

    public sealed class NotificationMetadataView
    {
        public readonly PropertyContainer Properties;

        public NotificationMetadataView(PropertyContainer properties)
        {
            // Null input is replaced with an empty container, so the getters below never
            // dereference null.
            Properties = properties ?? new PropertyContainer(null);
        }

        public bool? OlapNotificationsEnabled { get { return Properties.GetBoolean(OlapNotificationsEnabledKey); } }
        public bool? StudioNotificationJournalEnabled { get { return Properties.GetBoolean(StudioNotificationJournalEnabledKey); } }

        public NotificationMetadataEditor ToEditor()
        {
            return new NotificationMetadataEditor(Properties);
        }

        public static readonly string Key = "notifications";

        /// <summary>
        /// These keys are shared by the editor and the view, so renaming a string changes what both
        /// sides read and write.
        /// </summary>
        internal static readonly string OlapNotificationsEnabledKey = "olap_notifications_enabled";
        internal static readonly string StudioNotificationJournalEnabledKey = "studio_notification_journal_enabled";
    }
}
