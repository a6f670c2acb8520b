/*
 * Adds an area-measuring tool to the map. Plug registers a drawing layer and Start adds a toggle
 * button to the map toolbar. Checking the button opens a non-modal window bound to a fresh view
 * model and hands that model to the layer. Unchecking the button or calling Stop clears the layer
 * and closes the window, and closing the window hides the layer, closes its drawers and unchecks
 * the button. Plug has to run first, because nearly every other path uses the layer it creates,
 * and a lock keeps window creation and reset apart.
 */
using System;
using Scout.Explorer.Modules.SquareMeasure.Layer;
using Scout.Infrastructure;
using Scout.Infrastructure.Plugins;
using Scout.Plugins.Map.Client;
using Scout.Plugins.Map.Client.MapToolbar;
using Telerik.Windows.Controls;

namespace Scout.Explorer.Modules.SquareMeasure
{
    public class SquareMeasureModule : IPlugin
    {
        /// <summary>
        /// The lock object exists before any button event can reach ShowSquareMeasure.
        /// </summary>
        public SquareMeasureModule()
        {
            _locker = new object();
        }

        #region Events Handling

        private void ToolbarButtonUnchecked(object sender, EventArgs e)
        {
            CloseSquareMeasure();
        }

        private void ToolbarButtonChecked(object sender, EventArgs e)
        {
            ShowSquareMeasure();
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// Returns early without locking when a window is open, then checks again under the lock in
        /// case another caller opened one meanwhile.
        /// </summary>
        private void ShowSquareMeasure()
        {
            if (_window != null)
                return;
            lock (_locker)
            {
                if (_window != null)
                    return;
                // Detaches the handlers of the previous view model before replacing it, so the old
                // model can no longer clear or redraw the layer.
                if (_model != null)
                {
                    _model.Cleared -= OnCleared;
                    _model.ActionCanceled -= OnActionCanceled;
                }
                _model = new SquareMeasureViewModel();
                _model.Cleared += OnCleared;
                _model.ActionCanceled += OnActionCanceled;

                SquareMeasureView view = new SquareMeasureView()
                {
                    Model = _model
                };
                _window = new RadWindow()
                {
                    Header = _model.Title,
                    Content = view,
                    CanClose = true,
                    ResizeMode = System.Windows.ResizeMode.NoResize,
                    WindowState = System.Windows.WindowState.Normal,
                    Owner = System.Windows.Application.Current.MainWindow,
                    WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen,
                    SizeToContent = true,
                    Padding = new System.Windows.Thickness(16, 10, 16, 10)
                };

                // The layer receives the new model and is made visible before the window appears.
                _layer.DoMeasure(_model);
                _layer.IsVisible = true;

                // OnWindowClosed later unsubscribes and resets _window, which lets the next check
                // open a new window.
                _window.Closed += OnWindowClosed;
                _window.Show();
            }
        }

        /// <summary>
        /// After an undo in the model, the layer is redrawn.
        /// </summary>
        private void OnActionCanceled(object sender, EventArgs eventArgs)
        {
            _layer.DrawLayer();
        }

        /// <summary>
        /// With no window open, only the layer is cleared.
        /// </summary>
        private void CloseSquareMeasure()
        {
            _layer.ClearLayer();
            _window?.Close();
        }

        #endregion

        #region Private Event Handlers

        /// <summary>
        /// Runs under the same lock as ShowSquareMeasure, so _window is not reset while a new
        /// window is being built. Unchecking the button keeps the toolbar in step when the window
        /// is closed by its own close button.
        /// </summary>
        private void OnWindowClosed(object sender, EventArgs e)
        {
            lock (_locker)
            {
                _layer.IsVisible = false;
                _layer.CloseDrawers();

                _toolbarButton.IsChecked = false;

                _window.Closed -= OnWindowClosed;
                _window = null;
            }
        }

        private void OnCleared(object sender, EventArgs e)
        {
            _layer.ClearLayer();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Creates the layer that the show, close and event paths rely on and registers it with the
        /// map.
        /// </summary>
        public void Plug()
        {
            _layer = new SquareMeasureLayer();
            MapsController.Instance.RegisterLayer(_layer);
        }

        /// <summary>
        /// Does nothing if Plug never ran.
        /// </summary>
        public void UnPlug()
        {
            if (_layer == null)
                return;
            MapsController.Instance.UnregisterLayer(_layer);
        }

        /// <summary>
        /// Registers the toggle whose Checked and Unchecked events open and close the measuring
        /// window.
        /// </summary>
        public void Start()
        {
            Uri imageUri = new Uri("/Scout.Explorer.Modules.SquareMeasure;component/Images/S.PNG", UriKind.Relative);
            _toolbarButton = new MapToolbarToggleButton(imageUri, 1, Properties.Resources.Module_Title);
            _toolbarButton.Checked += ToolbarButtonChecked;
            _toolbarButton.Unchecked += ToolbarButtonUnchecked;
            MapsController.Instance.RegisterToolbarItem(_toolbarButton);
        }

        /// <summary>
        /// Closes any open window and clears the layer, then detaches the button handlers and
        /// removes the button; the layer stays registered until UnPlug.
        /// </summary>
        public void Stop()
        {
            CloseSquareMeasure();

            if (_toolbarButton != null)
            {
                _toolbarButton.Checked -= ToolbarButtonChecked;
                _toolbarButton.Unchecked -= ToolbarButtonUnchecked;
                MapsController.Instance.UnRegisterToolbarItem(_toolbarButton);
            }
        }

        /// <summary>
        /// A fixed GUID paired with the running assembly's version identifies this plugin.
        /// </summary>
        public ScoutId GetId()
        {
            return new ScoutId(new Guid("{2CB08D9E-C90D-467A-B8CF-538D4BC0F4CA}"), VersionHelper.CurrentAssemblyVersion);
        }

        #endregion

        #region Private members

        private RadWindow _window;
        /// <summary>
        /// Guards creation and reset of _window between ShowSquareMeasure and OnWindowClosed.
        /// </summary>
        private volatile object _locker;
        private SquareMeasureViewModel _model;
        private SquareMeasureLayer _layer;
        private MapToolbarToggleButton _toolbarButton;

        #endregion
    }
}
