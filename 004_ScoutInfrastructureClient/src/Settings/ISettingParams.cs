namespace Scout.Infrastructure.Client.Settings
{
    /// <summary>
    /// What the caller of ShowSettings passes to one settings editor (e.g. the group to open).
    /// </summary>
    public interface ISettingParams
    {
    }
}
