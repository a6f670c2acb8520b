/*
 * Code-behind for the about dialog's view. Three clickable text blocks each open a fixed web
 * address through Process.Start. Mouse enter and leave switch the cursor to a hand and back. The
 * constructor stores the addresses before InitializeComponent. Model reads and writes the
 * DataContext as an AboutViewModel, and ViewSettings tells the dialog host how to lay out the
 * content.
 */
using System.Diagnostics;
using System.Windows.Input;
using Scout.Infrastructure.Client.Dialog;

namespace Scout.Studio.About
{
    #region using

    using Controls = System.Windows.Controls;

    #endregion using

    /// <summary>
    /// Interaction logic for AboutView.xaml
    /// </summary>
    public partial class AboutView : IDialogView
    {
        #region Fields

        private readonly string _mainUrl;
        private readonly string _videoCourseUrl;
        private readonly string _userManualUrl;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// The three addresses are copied into readonly fields once per instance, so every click
        /// handler reads the same value for the life of the view.
        /// </summary>
        public AboutView()
        {
            _mainUrl = MainSiteUri;
            _videoCourseUrl = VideoCourseUri;
            _userManualUrl = UserManualUri;

            InitializeComponent();
        }

        #endregion Constructors

        public AboutViewModel Model
        {
            // Yields null when no view model is set or the DataContext holds another type, since
            // the cast uses "as".
            get { return DataContext as AboutViewModel; }
            set { DataContext = value; }
        }

        #region Event Handlers

        private void MainSiteMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            OpenUrl(_mainUrl, e);
        }

        private void VideoCourseMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            OpenUrl(_videoCourseUrl, e);
        }

        private void UserManualMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            OpenUrl(_userManualUrl, e);
        }

        /// <summary>
        /// Shared by all three click handlers; marking the event handled stops the routed mouse
        /// event from bubbling on to parent elements after the address is opened.
        /// </summary>
        private void OpenUrl(string url, MouseButtonEventArgs e)
        {
            Process.Start(new ProcessStartInfo(url));
            e.Handled = true;
        }

        private void LinkMouseEnter(object sender, MouseEventArgs e)
        {
            // A sender that is not a TextBlock is ignored, leaving the cursor unchanged.
            var textBlock = sender as Controls.TextBlock;
            if (textBlock != null)
            {
                textBlock.Cursor = Cursors.Hand;
            }
        }

        private void LinkMouseLeave(object sender, MouseEventArgs e)
        {
            var textBlock = sender as Controls.TextBlock;
            if (textBlock != null)
            {
                textBlock.Cursor = Cursors.Arrow;
            }
        }

        #endregion Event Handlers

        #region IDialogView

        public DialogViewSetttings ViewSettings
        {
            // A new settings object is built on each read: no side or top padding and no Scout
            // line.
            get
            {
                return new DialogViewSetttings { ContentSidePadding = 0, ContentTopPadding = 0, IsScoutLineVisible = false };
            }
        }

        #endregion IDialogView
    }
}
