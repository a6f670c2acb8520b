/*
 * Maps a typed configuration class to and from an ISpfConfiguration source, with results wrapped
 * in SpfResult types; GetDefault needs no source.
 */
namespace Scout.Platform.Foundation.Components.Configuration
{
    public interface ISpfConfigurator<TConfiguration> where TConfiguration : class
    {
        TConfiguration GetDefault();
        SpfDataResult<TConfiguration> Export(ISpfConfiguration configSource);
        SpfResult Import(TConfiguration configuration, ISpfConfiguration configSource);
    }
}
