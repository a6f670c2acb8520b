/*
 * Exposes the view's DataContext as a typed model and moves the PropertyChanged subscription
 * whenever the model is replaced. When the model reports "Unit.IsOnline", the unit-name text box
 * re-applies its own binding.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.UnitInformation
{
    public partial class UnitInformationView
    {
        public UnitInformationView()
        {
            InitializeComponent();
        }

        public UnitInformationViewModel Model
        {
            get
            {
                // Yields null when DataContext is unset or of another type, so the setter's null
                // checks cover both cases.
                return DataContext as UnitInformationViewModel;
            }

            set
            {
                var oldModel = Model;

                if (oldModel != null)
                {
                    oldModel.PropertyChanged -= OnModelPropertyChanged;
                }

                DataContext = value;

                var newModel = Model;

                if (newModel != null)
                {
                    // Removing before adding leaves exactly one handler even when the same model
                    // is assigned twice.
                    newModel.PropertyChanged -= OnModelPropertyChanged;
                    newModel.PropertyChanged += OnModelPropertyChanged;
                }
            }
        }

        private void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "Unit.IsOnline") return;

            var bindingExpr = tbUnitName.GetBindingExpression(TextBox.TextProperty);

            if (bindingExpr == null) return;

            var binding = bindingExpr.ParentBinding;

            if (binding == null) return;

            // Setting the same Binding again builds a fresh binding expression, making the text
            // box re-read its source.
            tbUnitName.SetBinding(TextBox.TextProperty, binding);
        }
    }
}
