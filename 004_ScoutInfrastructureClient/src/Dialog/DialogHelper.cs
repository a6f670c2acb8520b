using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Dialog.Alert;
using Scout.Infrastructure.Client.Dialog.Message;
using Scout.Infrastructure.Logging;

namespace Scout.Infrastructure.Client.Dialog
{
    /// <summary>
    /// Shows dialogs and message boxes. Each call returns at once; the answer comes to the
    /// callback on the UI thread once the window has closed.
    /// </summary>
    public static class DialogHelper
    {
        #region Windows

        /// <summary>
        /// Shows the view in a modal dialog window. The dialog's Completed closes it and its
        /// result goes to the callback; closing the window otherwise answers null. The window is
        /// queued, so the caller's handler finishes before it opens.
        /// </summary>
        public static void ShowWindow(FrameworkElement view, IDialog dialog, Action<bool?> callback = null)
        {
            ThreadExtensions.BeginInvokeInUiThread(() =>
            {
                var window = new DialogWindow(view, dialog);
                window.ShowDialog();
                callback?.Invoke(window.Result);
            });
        }

        #endregion

        #region Messages

        public static void ShowMessage(string message)
        {
            ShowMessage(message, MessageButtons.OK);
        }

        public static void ShowMessage(string message, MessageButtons buttons, Action<bool?> callback = null)
        {
            ShowMessage(message, Properties.Resources.DialogHelper_MessageTitle, buttons, callback);
        }

        public static void ShowMessage(string message, string title, MessageButtons buttons, Action<bool?> callback = null)
        {
            InUiThread(() =>
            {
                var viewModel = new MessageViewModel(title, message, buttons);
                ShowWindow(CreateText(viewModel.Message), viewModel, callback);
            });
        }

        /// <summary>
        /// A question, Yes/No unless other buttons are given: Yes answers true, No false.
        /// </summary>
        public static void ShowQuestion(string message, Action<bool?> callback, MessageButtons buttons = MessageButtons.YesNo, string title = null)
        {
            ShowMessage(message, title ?? Properties.Resources.DialogHelper_QuestionTitle, buttons, callback);
        }

        /// <summary>
        /// A message box whose body is the caller's own view.
        /// </summary>
        public static void ShowCustomMessage(string title, MessageButtons buttons, FrameworkElement view, Action<bool?> callback = null)
        {
            InUiThread(() => ShowWindow(view, new MessageViewModel(title, null, buttons), callback));
        }

        /// <summary>
        /// Asks for a line of text, starting from the given text; the callback gets null when the
        /// user cancels.
        /// </summary>
        public static void ShowPrompt(string title, Action<string> callback, string message = null, string text = null)
        {
            InUiThread(() =>
            {
                var viewModel = new PromptViewModel(title) { Text = text };
                var textBox = new TextBox { MinWidth = 300 };
                textBox.SetBinding(TextBox.TextProperty, new System.Windows.Data.Binding(nameof(PromptViewModel.Text))
                {
                    Source = viewModel,
                    UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged,
                });
                textBox.Loaded += (s, e) =>
                {
                    textBox.Focus();
                    textBox.SelectAll();
                };

                var view = new StackPanel();
                if (!string.IsNullOrEmpty(message))
                {
                    var label = CreateText(message);
                    label.Margin = new Thickness(0, 0, 0, 5);
                    view.Children.Add(label);
                }

                view.Children.Add(textBox);

                ShowWindow(view, viewModel, result => callback?.Invoke(result == true ? viewModel.Text : null));
            });
        }

        #endregion

        #region Alerts

        public static void ShowAlertMessage(string message, Action<bool?> callback = null)
        {
            ShowAlertMessage(ErrorLevel.Error, message, null, callback);
        }

        /// <summary>
        /// Shows an error. With an exception the user can mail or copy the details, or shut the
        /// application down, which is what a false answer (Shutdown) does here.
        /// </summary>
        public static void ShowAlertMessage(ErrorLevel errorLevel, string message, Exception exception = null, Action<bool?> callback = null)
        {
            if (exception != null)
            {
                LogManager.ExceptionLog?.ErrorException(exception);
            }

            InUiThread(() =>
            {
                var viewModel = new AlertViewModel(Properties.Resources.Alert_Title, message, errorLevel, exception);

                var view = new StackPanel { MaxWidth = 600 };
                view.Children.Add(CreateText(message));
                if (viewModel.ShowDebugText)
                {
                    view.Children.Add(new TextBox
                    {
                        Text = viewModel.FormattedMessage,
                        IsReadOnly = true,
                        Height = 200,
                        Margin = new Thickness(0, 10, 0, 0),
                        VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                        HorizontalScrollBarVisibility = ScrollBarVisibility.Auto,
                    });
                }

                ShowWindow(view, viewModel, result =>
                {
                    callback?.Invoke(result);

                    if (result == false)
                    {
                        Application.Current?.Shutdown();
                    }
                });
            });
        }

        #endregion

        #region Files

        /// <summary>
        /// Lets the user pick a file and hands its bytes to the callback. A file over the size
        /// limit, or not an image where one is required, is refused with a message and the
        /// callback is not called; neither is it when the user cancels.
        /// </summary>
        public static void ShowLoadFileDialog(LoadFileSettings settings, Action<byte[]> callback)
        {
            settings = settings ?? new LoadFileSettings();

            InUiThread(() =>
            {
                var dialog = new OpenFileDialog { Filter = settings.Filter ?? string.Empty, Multiselect = false };
                if (dialog.ShowDialog(Application.Current?.MainWindow) != true)
                {
                    return;
                }

                byte[] bytes;
                try
                {
                    if (new FileInfo(dialog.FileName).Length > settings.MaxFileSize)
                    {
                        ShowAlertMessage(ErrorLevel.Warning, settings.TooHugeFileMessage);
                        return;
                    }

                    bytes = File.ReadAllBytes(dialog.FileName);
                }
                catch (Exception ex)
                {
                    ShowAlertMessage(ErrorLevel.Error, ex.Message, ex);
                    return;
                }

                if (settings.MustBeImage && !IsImage(bytes))
                {
                    ShowAlertMessage(ErrorLevel.Warning, Properties.Russian.LoadFileSettings_FileIsNotImage);
                    return;
                }

                callback?.Invoke(bytes);
            });
        }

        private static bool IsImage(byte[] bytes)
        {
            try
            {
                using (var stream = new MemoryStream(bytes))
                {
                    return BitmapDecoder.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad).Frames.Count > 0;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion

        private static FrameworkElement CreateText(string text)
        {
            return new TextBlock { Text = text ?? string.Empty, TextWrapping = TextWrapping.Wrap, MaxWidth = 500, MinWidth = 250 };
        }

        /// <summary>
        /// Dialogs may be asked for from background callbacks; windows are made on the UI thread.
        /// </summary>
        private static void InUiThread(Action action)
        {
            var dispatcher = ThreadExtensions.GetUiDispatcher();
            if (dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                dispatcher.BeginInvoke(action);
            }
        }
    }
}
