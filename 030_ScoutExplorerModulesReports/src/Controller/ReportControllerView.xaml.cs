/*
 * Keeps this control's list of item views in step with the Reports collection of its view model,
 * wrapping each report view model in its own item view. Setting Model moves the event
 * subscriptions from the old data context to the new one and adds views for the reports already
 * present. Later collection changes remove matching views and insert new ones at the top. A
 * private list mirrors the items control so that each view can be found by its model and given an
 * alternating flag by position.
 */
namespace Scout.Explorer.Modules.Reports.Controller
{
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ReportControllerView.xaml
    /// </summary>
    public partial class ReportControllerView : UserControl
    {
        #region Fields

        /// <summary>
        /// Holds the same views as _itemsControl in the same order, so index i here matches index i
        /// on screen, and views can be found by their model with typed access.
        /// </summary>
        private readonly List<ReportControllerItemView> _controllerItems;

        #endregion

        #region Constructors and Destructors

        public ReportControllerView()
        {
            this._controllerItems = new List<ReportControllerItemView>();

            this.InitializeComponent();
        }

        #endregion

        #region Public Properties

        public ReportControllerViewModel Model
        {
            get
            {
                return this.DataContext as ReportControllerViewModel;
            }

            set
            {
                // Unhooks from the previous data context first, otherwise the replaced model would
                // keep calling these handlers.
                if (this.Model != null)
                {
                    this.Model.PropertyChanged -= this.OnModelPropertyChanged;
                    if (this.Model.Reports != null)
                    {
                        this.Model.Reports.CollectionChanged -= this.OnReportsCollectionChanged;
                    }
                }

                this.DataContext = value;

                if (this.Model != null)
                {
                    this.Model.PropertyChanged += this.OnModelPropertyChanged;
                    if (this.Model.Reports != null)
                    {
                        foreach (var reportItem in this.Model.Reports)
                        {
                            // fill initial items
                            var reportControllerItemView = new ReportControllerItemView { Model = reportItem };

                            this._controllerItems.Add(reportControllerItemView);
                            this._itemsControl.Items.Add(reportControllerItemView);
                        }

                        // Subscribed only after the initial fill, so the existing reports are
                        // added once by the loop and not again by an event.
                        this.Model.Reports.CollectionChanged += this.OnReportsCollectionChanged;
                    }
                }
            }
        }

        #endregion

        #region Methods

        private void OnReportsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (var removeItem in e.OldItems)
                {
                    var reportModel = removeItem as ReportControllerItemViewModel;
                    if (reportModel != null)
                    {
                        // Matches by reference to the model and removes only the first view found,
                        // so each old item removes at most one view.
                        var itemView = this._controllerItems.FirstOrDefault(v => v.Model == reportModel);
                        if (itemView != null)
                        {
                            this._controllerItems.Remove(itemView);
                            this._itemsControl.Items.Remove(itemView);
                        }
                    }
                }
            }

            if (e.NewItems != null)
            {
                foreach (var newItem in e.NewItems)
                {
                    var newReportModel = newItem as ReportControllerItemViewModel;
                    if (newReportModel != null)
                    {
                        // Each new view goes to index 0 of both lists, so items from one event end
                        // up reversed: adding A then B in one event leaves B above A.
                        var newItemView = new ReportControllerItemView { Model = newReportModel };

                        // insert new items at the top
                        this._controllerItems.Insert(0, newItemView);
                        this._itemsControl.Items.Insert(0, newItemView);
                    }
                }
            }

            // Runs after every change, because removals and top inserts shift the index, and so
            // the parity, of every later view.
            this.RefreshBackgroundColors();
        }

        private void OnModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Reports")
            {
                if (this.Model.Reports != null)
                {
                    // Subscribes the collection now held by Reports when the model reports that
                    // property as changed.
                    this.Model.Reports.CollectionChanged += this.OnReportsCollectionChanged;
                }
            }
        }

        private void RefreshBackgroundColors()
        {
            for (var i = 0; i < this._controllerItems.Count; i++)
            {
                // Even positions get true: with three items, indexes 0 and 2 are alternated and
                // index 1 is not.
                this._controllerItems[i].IsAlternated = (i % 2) == 0;
            }
        }
        #endregion
    }
}
