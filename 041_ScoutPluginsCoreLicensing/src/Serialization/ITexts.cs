namespace Scout.Plugins.Core.Licensing.Serialization
{
    /// <summary>
    /// Messages of the licence serializers.
    /// </summary>
    internal static class ITexts
    {
        public const string cannotFindSerializer = "Не найден сериализатор конфигурации лицензии.";
    }
}
