using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;

namespace Scout.Infrastructure.Client.Wizards
{
    /// <summary>
    /// The wizard window: the current page's title and view, with Back, Next, Finish and Cancel
    /// following what the workflow allows.
    /// </summary>
    public class Wizard : Window
    {
        private readonly WizardSimpleWorkflow _workflow;
        private readonly TextBlock _pageTitle = new TextBlock { FontSize = 14, FontWeight = FontWeights.Bold, Margin = new Thickness(10) };
        private readonly ContentControl _pageHost = new ContentControl { Margin = new Thickness(10, 0, 10, 10) };
        private readonly DelegateCommand _backCommand;
        private readonly DelegateCommand _nextCommand;
        private readonly DelegateCommand _finishCommand;
        private readonly DelegateCommand _cancelCommand;
        private bool? _result;
        private bool _isClosing;

        private Wizard(WizardSimpleWorkflow workflow, string title)
        {
            _workflow = workflow;

            Title = title ?? string.Empty;
            SizeToContent = SizeToContent.WidthAndHeight;
            ShowInTaskbar = false;

            var owner = DialogWindow.GetOwner();
            if (owner != null)
            {
                Owner = owner;
                WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

            _backCommand = new DelegateCommand(() => _workflow.NavigatePrevious(), () => _workflow.CanNavigatePrevious);
            _nextCommand = new DelegateCommand(() => _workflow.NavigateNext(), () => _workflow.CanNavigateNext);
            _finishCommand = new DelegateCommand(() => _workflow.Finish(), () => _workflow.CanFinish);
            _cancelCommand = new DelegateCommand(() => _workflow.Cancel(), () => _workflow.CanCancel);

            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(10) };
            buttons.Children.Add(CreateButton(Properties.Resources.Wizard_Back, _backCommand));
            buttons.Children.Add(CreateButton(Properties.Resources.Wizard_Next, _nextCommand, true));
            buttons.Children.Add(CreateButton(Properties.Resources.Wizard_Finish, _finishCommand));
            buttons.Children.Add(CreateButton(Properties.Resources.DialogButton_Cancel, _cancelCommand));

            var root = new DockPanel();
            DockPanel.SetDock(_pageTitle, Dock.Top);
            root.Children.Add(_pageTitle);
            DockPanel.SetDock(buttons, Dock.Bottom);
            root.Children.Add(buttons);
            var line = new Border { Height = 1, Background = Brushes.Orange };
            DockPanel.SetDock(line, Dock.Bottom);
            root.Children.Add(line);
            root.Children.Add(_pageHost);
            Content = root;

            _workflow.Navigated += OnNavigated;
            _workflow.StateChanged += OnStateChanged;
            _workflow.Finished += OnFinished;
            _workflow.Cancelled += OnCancelled;

            ShowCurrentPage();
        }

        /// <summary>
        /// Opens the wizard on the workflow's current page. The callback gets true when it was
        /// finished and false when it was cancelled or closed. A modal wizard blocks the window
        /// under it.
        /// </summary>
        public static void Show(WizardSimpleWorkflow workflow, string title, Action<bool?> callback, bool isModal)
        {
            if (workflow == null)
            {
                return;
            }

            ThreadExtensions.BeginInvokeInUiThread(() =>
            {
                var wizard = new Wizard(workflow, title);
                wizard.Closed += (s, e) => callback?.Invoke(wizard._result);

                if (isModal)
                {
                    wizard.ShowDialog();
                }
                else
                {
                    wizard.Show();
                }
            });
        }

        public static void Show(WizardSimpleWorkflow workflow, string title, bool isModal)
        {
            Show(workflow, title, null, isModal);
        }

        private static Button CreateButton(string text, DelegateCommand command, bool isDefault = false)
        {
            return new Button { Content = text, Command = command, MinWidth = 90, Height = 26, Margin = new Thickness(5, 0, 0, 0), IsDefault = isDefault };
        }

        private void ShowCurrentPage()
        {
            var page = _workflow.CurrentPage;
            _pageTitle.Text = page?.Title ?? string.Empty;
            _pageHost.Content = page?.View;
            if (page?.View != null && page.View.DataContext == null)
            {
                page.View.DataContext = page.ViewModel;
            }

            InvalidateCommands();
        }

        private void InvalidateCommands()
        {
            _backCommand.RaiseCanExecuteChanged();
            _nextCommand.RaiseCanExecuteChanged();
            _finishCommand.RaiseCanExecuteChanged();
            _cancelCommand.RaiseCanExecuteChanged();
        }

        private void OnNavigated(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(ShowCurrentPage));
        }

        private void OnStateChanged(object sender, EventArgs e)
        {
            // The commands pass a call from a background callback to the UI thread themselves.
            InvalidateCommands();
        }

        private void OnFinished(object sender, EventArgs e)
        {
            CloseWith(true);
        }

        private void OnCancelled(object sender, EventArgs e)
        {
            CloseWith(false);
        }

        private void CloseWith(bool result)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (_isClosing)
                {
                    return;
                }

                _result = result;
                _isClosing = true;
                Close();
            }));
        }

        /// <summary>
        /// Closing the window is a cancel, which a page may forbid.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (!_isClosing)
            {
                if (!_workflow.CanCancel)
                {
                    e.Cancel = true;
                    return;
                }

                _isClosing = true;
                _result = false;
                _workflow.Cancel();
            }

            base.OnClosing(e);
        }

        protected override void OnClosed(EventArgs e)
        {
            _workflow.Navigated -= OnNavigated;
            _workflow.StateChanged -= OnStateChanged;
            _workflow.Finished -= OnFinished;
            _workflow.Cancelled -= OnCancelled;

            base.OnClosed(e);
        }
    }
}
