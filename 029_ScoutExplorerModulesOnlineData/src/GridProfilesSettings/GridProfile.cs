using System;
using System.Linq;

namespace Scout.Explorer.Modules.OnlineData.GridProfilesSettings
{
    public class GridProfile
    {
        /// <summary>
        /// Profile Id
        /// </summary>
        public Guid Id { get; set; }
        /// <summary>
        /// Profile name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Selected columns
        /// </summary>
        public ColumnOption[] SelectedColumns { get; set; }

        public GridProfile(Guid id, string name, ColumnOption[] selectedColumns)
        {
            Id = id;
            Name = name;
            // A null column list becomes empty, so after construction SelectedColumns can be
            // enumerated without a null check.
            SelectedColumns = selectedColumns ?? new ColumnOption[] { };
        }

        /// <summary>
        /// Create clone of the current profile
        /// </summary>
        /// <returns></returns>
        public GridProfile Clone()
        {
            // Each column is cloned, so edits to the copy leave the columns of this profile
            // unchanged.
            ColumnOption[] columns = SelectedColumns.Select(column => column.Clone()).ToArray();
            return new GridProfile(Id, Name, columns);
        }
    }

}
