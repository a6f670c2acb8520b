/*
 * Tags a package file kind: none, or an application config file.
 */
namespace Scout.Infrastructure.Plugins.Packages
{
    public enum PackageFileType
    {
        None,
        AppConfig
    }
}
