using System;
using System.ComponentModel;

namespace Scout.Infrastructure.Client.Globalization
{
    /// <summary>
    /// Gives XAML a bindable instance of a part's Resources class. When the interface language
    /// changes, bindings to Resources are told to read their texts again.
    /// </summary>
    public class ResourceProviderBase<T> : INotifyPropertyChanged
        where T : class
    {
        private readonly Func<T> _factory;
        private T _resources;

        public ResourceProviderBase()
        {
            GlobalizationController.Instance.CurrentUiCultureChanged += OnCurrentUiCultureChanged;
        }

        public ResourceProviderBase(Func<T> factory)
            : this()
        {
            _factory = factory;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public T Resources => _resources ?? (_resources = _factory != null ? _factory() : CreateResources());

        /// <summary>
        /// The designer makes the Resources constructor internal, so by default it is reached by
        /// reflection.
        /// </summary>
        protected virtual T CreateResources()
        {
            return (T)Activator.CreateInstance(typeof(T), true);
        }

        private void OnCurrentUiCultureChanged(object sender, EventArgs e)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Resources)));
        }
    }
}
