/*
 * Abstract base for a selectable chart entry: each subclass supplies the title, and IsChecked
 * records whether the entry is selected.
 */
namespace Scout.Explorer.Modules.Charts.ChartsSelector.Charts
{
    using Scout.Infrastructure.Client;

    public abstract class ChartViewModel : ViewModelBase
    {
        public abstract string Title
        {
            get;
            protected set;
        }

        private bool _isChecked;
        public bool IsChecked
        {
            get { return _isChecked; }
            set { _isChecked = value; }
        }
    }
}
