namespace Scout.Explorer.Maps.IngitMap.Settings
{
	public class FileMapItem : BaseMapItem
	{
		public string FileName { get; set; }

        /// <summary>
        /// The object overload compares FileName, as the typed overload and GetHashCode do; null
        /// or any other type is unequal.
        /// </summary>
        public override bool Equals(object obj) {
            var other = obj as FileMapItem;
            if (other == null) {
                return false;
            }
            return Equals(other);
        }

        /// <summary>
        /// This typed overload compares FileName and is chosen only when the argument's static type
        /// is FileMapItem.
        /// </summary>
        public bool Equals(FileMapItem other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            return Equals(other.FileName, FileName);
        }

        public override int GetHashCode()
        {
            return FileName == null ? 0 : FileName.GetHashCode();
        }
    }
}
