namespace Scout.Explorer.Maps.CityGuideMap.Settings.Items
{
    using System;


    public class FileMapItem : BaseMapItem
    {
          #region Public Properties

        /// <summary>
        /// Gets or sets the name of the file.
        /// </summary>
        public string FileName { get; set; }

          #endregion

        #region Public Methods and Operators

        /// <summary>
        /// This override compares by FileName, the same rule used by Equals(FileMapItem) and GetHashCode.
        /// </summary>
        public override bool Equals(Object obj)
        {
            var item = obj as FileMapItem;
            if (item == null)
            {
                return false;
            }

            return Equals(item);
        }

        /// <summary>
        /// The equals.
        /// </summary>
        /// <param name="other">
        /// The other.
        /// </param>
        /// <returns>
        /// True if equal.
        /// </returns>
        public bool Equals(FileMapItem other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // The static object.Equals handles null file names, so two items both without a
            // FileName compare equal.
            return Equals(other.FileName, FileName);
        }

        /// <summary>
        ///   Returns a hash code based on the file name.
        /// </summary>
        public override int GetHashCode()
        {
            // A null FileName hashes to 0 to avoid a NullReferenceException.
            if (FileName == null)
            {
                return 0;
            }

            return FileName.GetHashCode();
        }

          #endregion
    }
}
