namespace Scout.Studio.About.ProductInfo
{
    using System;

    using Scout.Studio.Properties;

    /// <summary>
    /// Provides information about the product.
    /// </summary>
    public class ProductInfo
    {
        #region Fields

        private string _name;
        /// <summary>
        /// A ProductInfo made with the parameterless constructor keeps the default value zero,
        /// which is Undefined.
        /// </summary>
        private ProductStatus _status;
        /// <summary>
        /// Null means the product never expires; the view model then shows the localized
        /// no-expiration text instead of a date.
        /// </summary>
        private DateTime? _expirationDate;

        #endregion
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ProductInfo"/> class.
        /// </summary>
        public ProductInfo()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProductInfo"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="status">The status.</param>
        /// <param name="expirationDate">The expirationDate.</param>
        public ProductInfo(string name, ProductStatus status, DateTime? expirationDate)
        {
            // No validation is done here, so the name may be null and any status or date is
            // accepted as given.
            this.Name = name;
            this.Status = status;
            this.ExpirationDate = expirationDate;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name
        {
            get { return this._name; }
            set { this._name = value; }
        }

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        public ProductStatus Status
        {
            get { return this._status; }
            set { this._status = value; }
        }

        /// <summary>
        /// Gets or sets the expiration date.
        /// </summary>
        public DateTime? ExpirationDate
        {
            get { return this._expirationDate; }
            set { this._expirationDate = value; }
        }

        #endregion
    }
}
