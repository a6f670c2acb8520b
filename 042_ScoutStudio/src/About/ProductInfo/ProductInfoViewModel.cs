namespace Scout.Studio.About.ProductInfo
{
    using Scout.Studio.Properties;
    using System.Threading;

    /// <summary>
    /// Defines the view model for the <see cref="ProductInfo"/> class.
    /// </summary>
    public class ProductInfoViewModel
    {
        #region Fields

        private readonly ProductInfo _productInfo;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ProductInfoViewModel" /> class.
        /// </summary>
        /// <param name="productInfo">The product info.</param>
        public ProductInfoViewModel(ProductInfo productInfo)
        {
            // A null product info is allowed; each property below checks for it instead of
            // failing.
            this._productInfo = productInfo;
        }

        #endregion
        #region Public Properties

        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name
        {
            get
            {
                if (this._productInfo == null)
                {
                    return null;
                }

                return this._productInfo.Name;
            }
        }

        /// <summary>
        /// Gets the status.
        /// </summary>
        public string Status
        {
            get
            {
                if (this._productInfo == null)
                {
                    return null;
                }

                switch (this._productInfo.Status)
                {
                    case ProductStatus.NotActivated :
                        return Resources.ProductStatus_NotActivated;
                    case ProductStatus.Activated :
                        return Resources.ProductStatus_Activated;
                    // Undefined, or any other byte value cast to the enum, gives null, so no
                    // status text is shown.
                    default :
                        return null;
                }
            }
        }

        /// <summary>
        /// Gets the expiration date.
        /// </summary>
        public string ExpirationDate
        {
            get
            {
                // A missing product info counts as having no expiration date, whereas Name and
                // Status return null in that case.
                if (this._productInfo == null || !this._productInfo.ExpirationDate.HasValue)
                {
                    return Resources.About_NoExpirationDate;
                }

                // This uses the UI culture, the same one that picks the resource strings, so the
                // date matches the language of the screen. The parameterless DateTime.ToString
                // format includes the time as well.
                return this._productInfo.ExpirationDate.Value.ToString(Thread.CurrentThread.CurrentUICulture);
            }
        }

        #endregion
    }
}
