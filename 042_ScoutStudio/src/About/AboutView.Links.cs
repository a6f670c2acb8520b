
namespace Scout.Studio.About
{
    public partial class AboutView
    {
        // The addresses the three links open are resources of the part, beside the link texts.
        private static string MainSiteUri => Properties.Resources.About_SiteURL;
        private static string VideoCourseUri => Properties.Resources.About_Help_VideoCourseUri;
        private static string UserManualUri => Properties.Resources.About_Help_UserManualUri;
    }
}
