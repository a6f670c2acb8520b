/*
 * Named grid layout holding an id, a name and the ordered columns it shows, with a copy that
 * duplicates each column.
 */
using System;
using System.Linq;

namespace Scout.Plugins.Core.Client.Settings.GridProfilesSettings
{
    public class GridProfile
    {
        #region Properties

        public Guid Id { get; set; }

        public String Name { get; set; }

        public GridColumnOption[] SelectedColumns { get; set; }

        #endregion

        #region Construction

        public GridProfile(Guid id, String name, GridColumnOption[] selectedColumns)
        {
            Id = id;
            Name = name;
            // A null column array becomes empty, so Clone can enumerate it.
            SelectedColumns = selectedColumns ?? new GridColumnOption[0];
        }

        #endregion

        #region Methods

        public GridProfile Clone()
        {
            // Each column is cloned, so editing the copy's columns leaves the original's
            // untouched.
            var selectedColumns = SelectedColumns.Select(column => column.Clone()).ToArray();
            return new GridProfile(Id, Name, selectedColumns);
        }

        #endregion
    }
}
