/*
 * Image formats for saving the map; Jpg is an alias equal to Jpeg.
 */
namespace Scout.Plugins.Map.Client.Drawing
{
    public enum PictureFormats
    {
        Jpeg = 1,
        Bmp = 2,
        Jpg = Jpeg,
    }
}
