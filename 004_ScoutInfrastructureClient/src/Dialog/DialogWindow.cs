using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Scout.Infrastructure.Client.Dialog
{
    /// <summary>
    /// The window every dialog is shown in: the header as the title, the view in the middle and
    /// the footer buttons under a line. The dialog's Completed event closes it.
    /// </summary>
    internal class DialogWindow : Window
    {
        private readonly IDialog _dialog;
        private bool _isCompleted;

        public DialogWindow(FrameworkElement view, IDialog dialog)
        {
            _dialog = dialog;

            var settings = (view as IDialogView)?.ViewSettings ?? new DialogViewSetttings();
            var header = dialog?.HeaderSettings;

            Title = header?.Title ?? string.Empty;
            if (header?.Icon?.Uri != null)
            {
                Icon = new BitmapImage(header.Icon.Uri);
            }

            // A header that cannot close shows no minimize/maximize; its close button and Alt+F4
            // are refused in OnClosing.
            WindowStyle = header?.CanClose == false ? WindowStyle.ToolWindow : WindowStyle.SingleBorderWindow;
            ResizeMode = settings.CanResize ? ResizeMode.CanResize : ResizeMode.NoResize;
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ShowInTaskbar = false;

            var owner = GetOwner();
            if (owner != null)
            {
                Owner = owner;
            }
            else
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

            var root = new DockPanel { LastChildFill = true };

            var footer = CreateFooter(dialog?.FooterSettings, settings);
            DockPanel.SetDock(footer, Dock.Bottom);
            root.Children.Add(footer);

            if (settings.IsScoutLineVisible)
            {
                var line = new Border { Height = 1, Background = Brushes.Orange };
                DockPanel.SetDock(line, Dock.Bottom);
                root.Children.Add(line);
            }

            if (view != null)
            {
                if (view.DataContext == null)
                {
                    view.DataContext = dialog;
                }

                view.Margin = new Thickness(settings.ContentSidePadding, settings.ContentTopPadding, settings.ContentSidePadding, 0);
                root.Children.Add(view);
            }

            Content = root;

            if (dialog != null)
            {
                dialog.Completed += OnDialogCompleted;
            }
        }

        /// <summary>
        /// The active window, so that a dialog opened from another dialog stays above it; else
        /// the main window.
        /// </summary>
        internal static Window GetOwner()
        {
            var application = Application.Current;
            if (application == null)
            {
                return null;
            }

            var owner = application.Windows.OfType<Window>().FirstOrDefault(window => window.IsActive) ?? application.MainWindow;
            return owner != null && owner.IsVisible ? owner : null;
        }

        /// <summary>
        /// The answer of the dialog; null when the window was closed without one.
        /// </summary>
        public bool? Result { get; private set; }

        /// <summary>
        /// Escape runs the cancel button's command rather than WPF's IsCancel, which would close a
        /// modal window before the dialog had given its answer.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                var cancel = _dialog?.FooterSettings?.Buttons?.FirstOrDefault(item => item != null && item.IsCancel)?.Command;
                if (cancel != null && cancel.CanExecute(null))
                {
                    cancel.Execute(null);
                    e.Handled = true;
                }
            }

            base.OnPreviewKeyDown(e);
        }

        private static FrameworkElement CreateFooter(DialogFooterSettings footerSettings, DialogViewSetttings settings)
        {
            var panel = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Right,
                Margin = new Thickness(settings.ButtonsPadding),
            };

            foreach (var button in footerSettings?.Buttons ?? new DialogButton[0])
            {
                if (button == null)
                {
                    continue;
                }

                var content = new StackPanel { Orientation = Orientation.Horizontal };
                if (button.Icon?.Uri != null)
                {
                    content.Children.Add(new Image
                    {
                        Source = new BitmapImage(button.Icon.Uri),
                        Width = button.Icon.Width,
                        Height = button.Icon.Height,
                        Margin = new Thickness(0, 0, 4, 0),
                    });
                }

                content.Children.Add(new TextBlock { Text = button.Text, VerticalAlignment = VerticalAlignment.Center });

                panel.Children.Add(new Button
                {
                    Content = content,
                    Command = button.Command,
                    MinWidth = button.Width,
                    Height = button.Height,
                    IsDefault = button.IsDefault,
                    Margin = new Thickness(5, 0, 0, 0),
                });
            }

            return panel;
        }

        private void OnDialogCompleted(object sender, DialogResultEventArgs e)
        {
            // A dialog may complete from a background callback.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (_isCompleted)
                {
                    return;
                }

                _isCompleted = true;
                Result = e?.DialogResult;
                Close();
            }));
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            if (!_isCompleted && _dialog?.HeaderSettings?.CanClose == false)
            {
                e.Cancel = true;
                return;
            }

            base.OnClosing(e);
        }

        protected override void OnClosed(EventArgs e)
        {
            if (_dialog != null)
            {
                _dialog.Completed -= OnDialogCompleted;
            }

            base.OnClosed(e);
        }
    }
}
