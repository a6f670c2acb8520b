namespace Scout.Explorer.Modules.OnlineData
{
    /// <summary>
    /// Pack paths of this module's images, relative to the application.
    /// </summary>
    internal static class ResourceUri
    {
        public const string OnlineDataIconUri = "/Scout.Explorer.Modules.OnlineData;component/Resources/Images/online_data.png";
    }
}
