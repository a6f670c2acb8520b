namespace Scout.Explorer.Modules.Tracks
{
    /// <summary>
    /// Pack paths of this module's images, relative to the application.
    /// </summary>
    internal static class ResourceUri
    {
        public const string TracksIconUri = "/Scout.Explorer.Modules.Tracks;component/Resources/Images/tracks.png";
    }
}
