/*
 * Hosts a Stimulsoft WPF viewer for a ReportViewModel. Assigning Model sets the DataContext and
 * rebuilds the viewer, after Close has disposed the previous report and stripped its toolbar
 * buttons. The toolbar gets the report editor's own buttons plus a JSON export button. Each is
 * bound to a DelegateCommand that builds a fresh ReportInteractionContext from the current Model
 * whenever it executes or checks whether it can. When the model allows template changes, an Edit
 * Design button opens the designer on the rendered report.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using Newtonsoft.Json;
using Scout.Explorer.Modules.Reports.Properties;
using Scout.Infrastructure;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Plugins.Core.Client.Reports;
using Scout.Plugins.Core.Reports.DataSourceReports;
using Scout.Plugins.Core;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Targets;
using Stimulsoft.Base;
using Stimulsoft.Report;
using Stimulsoft.Report.Events;
using Stimulsoft.Report.Viewer;
using Stimulsoft.Report.Wpf;
using Button = System.Windows.Controls.Button;

namespace Scout.Explorer.Modules.Reports.Report
{
    public partial class ReportView : UserControl
    {
        /// <summary>
        /// The viewer currently shown, also held in Content; the export handler reads it.
        /// </summary>
        private StiWpfViewerControl _viewer;

        public ReportView()
        {
            InitializeComponent();
        }

        public ReportViewModel Model
        {
            get { return DataContext as ReportViewModel; }
            // DataContext must be set before CreateViewer, because the custom buttons find their
            // editor through Model, which reads DataContext. The value must not be null, since
            // CreateViewer reads its RenderedReport.
            set { DataContext = value; CreateViewer(value); }
        }


        private void CreateViewer(ReportViewModel model)
        {
            // Tears down any previous viewer first, so its report is disposed and its export
            // handler detached.
            Close();

            var viewer = new StiWpfViewerControl
                         { ShowClose = false,
                             ShowPageDelete = false,
                             ShowPageDesign = false,
                             ShowPageNew = false,
                             ShowToolEditor = false,
                             ShowToolFind = false,
                             IsZoomPageWidthChecked = true,
                             Report = model.RenderedReport
                         };
            _viewer = viewer;
            viewer.InvokeZoomPageWidth();
            // Unsubscribed in Close before the report is disposed.
            viewer.Report.Exporting += OnReportExporting;

            ToolBar toolbar = viewer.MainToolBar;
            toolbar.Items.Add(new Separator());
            AddCustomButtons(toolbar);

            if (model.TemplateModificationAllowed)
            {
                var button = new Button
                             {
                                 Content = "Edit Design"
                             };
                // Reads Model at click time, so the designer opens whichever report is current;
                // any exception goes to the exception policy instead of escaping the click
                // handler.
                button.Click += (obj, args) =>
                                {
                                    try
                                    {
                                        StiReport report = Model.RenderedReport;
                                        report?.Design();
                                    }
                                    catch (Exception ex)
                                    {
                                        ExceptionPolicy.Instance.HandleException(ex);
                                    }
                                };
                toolbar.Items.Add(button);
            }

            Content = viewer;
        }

        private void OnReportExporting(object sender, StiExportEventArgs e)
        {
            StiWpfViewerControl viewer = _viewer;
            if (viewer != null)
            {
                // Zoom 1 means 100%, replacing the page-width zoom set when the viewer was built.
                viewer.Zoom = 1;
            }
        }

        public void Close()
        {
            // With no viewer shown, Close only clears Content and _viewer.
            var viewer = Content as StiWpfViewerControl;
            if (viewer != null)
            {
                StiReport report = viewer.Report;
                if (report != null)
                {
                    report.Exporting -= OnReportExporting;
                    report.Dispose();
                }

                viewer.Report = null;

                ToolBar toolbar = viewer.MainToolBar;
                if (toolbar?.Items != null)
                {
                    // Buttons are collected before the toolbar is cleared so their bindings can
                    // still be reset after removal.
                    var buttons = new List<Button>();
                    foreach (object item in toolbar.Items)
                    {
                        var button = item as Button;
                        if (button != null)
                        {
                            buttons.Add(button);
                        }
                    }

                    toolbar.Items.Clear();

                    foreach (Button button in buttons)
                    {
                        // prevent memory leak caused by STI
                        button.ClearValue(Button.CommandProperty);
                        button.ClearValue(Button.CommandParameterProperty);
                        button.ClearValue(ToolTipService.ToolTipProperty);
                        button.Content = null;
                    }
                }
            }

            Content = null;
            _viewer = null;
        }

        private void AddCustomButtons(ItemsControl toolbar)
        {
            // If no editor is registered for the report type, or it returns no button list, the
            // method returns early and the JSON export button is not added either.
            IReportEditor reportEditor = ReportViewController.Instance.GetEditor(Model.ReportTypeId);

            var buttons = reportEditor?.GetToolbarButtons();

            if (buttons == null)
            {
                return;
            }

            foreach (var button in buttons)
            {
                AddCustomButton(toolbar, button);
            }

            // Appended after the editor's buttons even when that list is empty, e.g. an editor
            // returning none, as RdmReportEditor does, yields a toolbar with only this export
            // button.
            AddCustomButton(toolbar, new ReportButton(new Uri("/Scout.Explorer.Modules.Reports;component/images/json32.png", UriKind.Relative),
                Properties.Resources.ReportView_AddCustomButtons_Export_to_json, ExportToJson));
        }

        private void ExportToJson(ReportInteractionContext reportInteractionContext)
        {
            // Only data-source reports with an IReportDataSource are exported; for any other
            // report the button does nothing.
            if (reportInteractionContext.Report is IDataSourceReport dataSourceReport && dataSourceReport.DataSource is IReportDataSource dataSource)
            {
                var saveFileDialog = new SaveFileDialog
                {
                    Filter = Properties.Resources.ReportView_AddCustomButtons_json_files___json____json,
                    DefaultExt = ".json"
                };

                // ShowDialog returns a nullable bool, so cancelling or closing the dialog skips
                // the save.
                if (saveFileDialog.ShowDialog() == true)
                {
                    var fileName = saveFileDialog.FileName;

                    if (File.Exists(fileName))
                    {
                        File.Delete(fileName);
                    }

                    // The whole data source is serialized by Json.NET with no explicit settings
                    // and written as UTF-8 without a byte-order mark.
                    var json = JsonConvert.SerializeObject(dataSource);
                    File.WriteAllBytes(fileName, Encoding.UTF8.GetBytes(json));
                    DialogHelper.ShowMessage(Properties.Resources.ReportView_AddCustomButtons_FileSaved);
                }
            }
        }

        private void AddCustomButton(ItemsControl toolbar, ReportButton reportButton)
        {
            if (toolbar == null)
            {
                return;
            }

            if (reportButton == null)
            {
                return;
            }

            var image = CreateImage(reportButton.ImageUri);
            // Both command delegates build the context on each call, so they see the Model current
            // at that moment rather than when the button was added.
            var button = new Button
                         {
                             Content = image,
                             Command = new DelegateCommand(() => OnCustomCommandExecute(reportButton, GetInteractionContext()), () => OnCustomCommandCanExecute(reportButton, GetInteractionContext()))
                         };
            ToolTipService.SetToolTip(button, reportButton.ToolTip);
            toolbar.Items.Add(button);
        }
        
        /// <summary>
        /// Returns null when no model is set, and callers pass that null on to the button's
        /// delegates.
        /// </summary>
        private ReportInteractionContext GetInteractionContext()
        {
            var model = Model;

            if (model == null)
            {
                return null;
            }

            return new ReportInteractionContext(model.ReportTypeId, model.ReportId, model.ReportRequest, model.Report);
        }

        private void OnCustomCommandExecute(ReportButton reportButton, ReportInteractionContext reportContext)
        {
            if (reportButton == null)
            {
                return;
            }

            var executeAction = reportButton.ExecuteMethod;

            if (executeAction == null)
            {
                return;
            }

            executeAction(reportContext);
        }

        /// <summary>
        /// A button without a CanExecuteMethod is always enabled; a null button is always disabled.
        /// </summary>
        private static bool OnCustomCommandCanExecute(ReportButton reportButton, ReportInteractionContext reportContext)
        {
            if (reportButton == null)
            {
                return false;
            }

            var executeFunc = reportButton.CanExecuteMethod;

            if (executeFunc == null)
            {
                return true;
            }

            return executeFunc(reportContext);
        }

        private static Image CreateImage(Uri imageUri)
        {
            // Stretch None keeps the image at its own size inside the toolbar button.
            return new Image
                   {
                       Source = new System.Windows.Media.Imaging.BitmapImage(imageUri),
                       Stretch = System.Windows.Media.Stretch.None
                   };
        }
    }
}
