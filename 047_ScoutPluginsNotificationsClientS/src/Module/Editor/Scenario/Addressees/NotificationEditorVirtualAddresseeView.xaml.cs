/*
 * Holds an immutable addressee record of id, name, email and phone, plus the code-behind of the
 * dialog control that edits one, whose typed ViewModel property is just its DataContext.
 */
using System;
using System.Windows.Controls;

namespace Scout.Plugins.Notifications.Client.Studio.Module.Editor.Scenario.Addressees
{
    public class NotificationEditorVirtualAddressee
    {
        public Guid Id { get; }
        public string Name { get; }
        public string Email { get; }
        public string PhoneNumber { get; }

        /// <summary>
        /// Values are stored exactly as given; nothing is checked here.
        /// </summary>
        public NotificationEditorVirtualAddressee(Guid id, string name, string email, string phoneNumber)
        {
            Id = id;
            Name = name;
            Email = email;
            PhoneNumber = phoneNumber;
        }
    }

    public partial class NotificationEditorVirtualAddresseeView : UserControl
    {
        public NotificationEditorVirtualAddresseeView()
        {
            InitializeComponent();
        }

        public NotificationEditorVirtualAddresseeViewModel ViewModel
        {
            get { return DataContext as NotificationEditorVirtualAddresseeViewModel; }
            set { DataContext = value; }
        }
    }
}
