namespace Scout.Studio.About.ProductInfo
{
    /// <summary>
    /// Defines the status of a Scout product version.
    /// </summary>
    public enum ProductStatus : byte
    {
        /// <summary>
        /// Zero is the enum default, so an unset status is Undefined.
        /// </summary>
        Undefined = 0,
        NotActivated,
        Activated
    }
}
