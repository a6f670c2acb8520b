/*
 * Keeps an editable list of report columns, each wrapped in a ReportColumnViewModel that works on
 * its own copy of the column. SetColumns builds the wrappers and subscribes to each one's
 * IsCheckedChanged. Each check change makes the model recompute IsValid and then raise
 * ColumnCheckedChanged. GetColumns turns the wrappers back into new ReportColumn objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Client.Reports;
using Scout.Plugins.Core.Reports.Settings;

namespace Scout.Explorer.Modules.Reports.ColumnsEditor
{
    public class ReportColumnsViewModel : ViewModelBase
    {
        /// <summary>
        /// Event signalled when the user checks or unchecks a column
        /// </summary>
        public event EventHandler ColumnCheckedChanged;


        /// <summary>
        /// Gets the columns to be displayed in the view
        /// </summary>
        public ReportColumnViewModel[] Columns{ get; private set; }


        /// <summary>
        /// Constructor
        /// </summary>
        public ReportColumnsViewModel(IEnumerable<ReportColumn> reportColumns = null)
        {
            // Going through SetColumns means Columns is never null after construction, even when
            // the argument is null.
            SetColumns(reportColumns);
        }

        
        /// <summary>
        /// Gets the view's report columns as report column settings objects
        /// </summary>
        public ReportColumn[] GetColumns()
        {
            if (Columns == null)
            {
                return new ReportColumn[0];
            }
            else
            {
                var reportColumns = new List<ReportColumn>();

                foreach (var column in Columns)
                {
                    if (column != null)
                    {
                        // A column comes back visible only if it is both shown in the UI and
                        // checked; a checked column with IsVisible false comes back hidden. New
                        // objects are returned, so callers can't change the wrappers' columns.
                        reportColumns.Add(new ReportColumn(column.Name, column.Title, column.IsVisible && column.IsChecked));
                    }
                }

                return reportColumns.ToArray();
            }
        }


        /// <summary>
        /// Gets if the view model has report columns
        /// </summary>
        public bool HasColumns
        {
            // Depends on Columns having been set, which the constructor does.
            get { return Columns.Length > 0; }
        }
        

        /// <summary>
        /// Sets the report columns to be displayed in the view
        /// </summary>
        public void SetColumns(IEnumerable<ReportColumn> reportColumns)
        {
            // Detaching the old wrappers stops replaced models from still triggering validation
            // and the event here.
            if (Columns != null)
            {
                foreach (var column in Columns)
                {
                    if (column != null)
                    {
                        column.IsCheckedChanged -= OnColumnCheckedChanged;
                    }
                }
            }
            
            var hasCheckedColumn = false;
            var columns = new List<ReportColumnViewModel>();
            
            foreach (var column in reportColumns ?? new ReportColumn[0])
            {
                if (column != null)
                {
                    // The copy means checking a box changes only the wrapper's column, not the
                    // caller's object.
                    var columnModel = new ReportColumnViewModel(new ReportColumn(column.Name, column.Title, column.IsVisible), isEnabled: true, isVisible: true);

                    if (column.IsVisible)
                    {
                        hasCheckedColumn = true;
                    }

                    columnModel.IsCheckedChanged += OnColumnCheckedChanged;
                    columns.Add(columnModel);
                }
            }

            Columns = columns.ToArray();
            // The model is valid when it has no columns or at least one column starts visible; two
            // hidden columns give false.
            IsValid = columns.Count == 0 || hasCheckedColumn;

            RaisePropertyChanged("Columns");
        }

        
        /// <summary>
        /// Handles a change in a column's checked state
        /// </summary>
        private void OnColumnCheckedChanged(object sender, EventArgs e)
        {
            var hasVisibleColumn = false;
            var hasCheckedColumn = false;

            foreach (var column in Columns ?? new ReportColumnViewModel[0])
            {
                if (column != null)
                {
                    // Null entries are skipped in SetColumns, so this is true whenever the list is
                    // non-empty.
                    hasVisibleColumn = true;

                    if (column.IsChecked)
                    {
                        hasCheckedColumn = true;
                        // One checked column is enough, so the scan stops here.
                        break;
                    }
                }
            }

            // This is the same rule as in SetColumns: unchecking the last checked of three columns
            // makes IsValid false. IsValid is set before the event, so listeners read the new
            // value.
            IsValid = !hasVisibleColumn || hasCheckedColumn;

            RaiseColumnCheckedChanged();
        }


        /// <summary>
        /// Raises the ColumnCheckedChanged event
        /// </summary>
        private void RaiseColumnCheckedChanged()
        {
            if (ColumnCheckedChanged != null)
            {
                ColumnCheckedChanged(this, EventArgs.Empty);
            }
        }
    }
}
