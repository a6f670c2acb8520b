/*
 * View model for the about dialog. It exposes the product title, version, logo path and background
 * color, plus the installed packages that target the studio application. The package list is read
 * once, in the constructor, through the supplied delegate, so packages installed later do not
 * appear until a new instance is made. The OK command raises Completed with a null result. Header
 * and footer settings, also built once, give the dialog host its title and a single OK button.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Plugins.Packages;
using Scout.Studio.Properties;
using Scout.Infrastructure;

namespace Scout.Studio.About
{
    #region using

    using Action = System.Action;
    using EventHandler = System.EventHandler;
    using Guid = System.Guid;

    #endregion using

    public class AboutViewModel : IDialog
    {
        #region Fields

        private readonly Func<List<PackageInfo>> _getInstalledPackages;

        private readonly ObservableCollection<PackageInfo> _plugins;

        private readonly DelegateCommand _okCommand;

        private EventHandler<DialogResultEventArgs> _completed;

        private readonly DialogHeaderSettings _headerSettings;
        private readonly DialogFooterSettings _footerSettings;

        #endregion Fields

        public string ProductTitle
        {
            get { return Scout.Studio.Properties.Resources.Shell_ScoutExplorerTitle; }
        }

        public string Version
        {
            // Read again on each get, converting the current executable version to a string.
            get { return VersionHelper.CurrentExeVersion.ToString(); }
        }

        public string ImageSrc
        {
            get
            {
                return Scout.Studio.Properties.Resources.Shell_ScoutExplorerAboutLogoPath;
            }
        }

        public string ImageBackgroundColor
        {
            get
            {
                return StringLookup.StringResources.iAGT7PZUW(3624);
            }
        }

        public ObservableCollection<PackageInfo> Plugins
        {
            get
            {
                return _plugins;
            }
        }

        public DelegateCommand OkCommand
        {
            get
            {
                return _okCommand;
            }
        }

        /// <summary>
        /// Order matters here. The delegate field must be set before GetInstalledPluginsInfo calls
        /// it. _okCommand must exist before the footer reads OkCommand, otherwise the OK button
        /// would receive a null command.
        /// </summary>
        public AboutViewModel(Func<List<PackageInfo>> getInstalledPackages)
        {
            _getInstalledPackages = getInstalledPackages;
            _okCommand = new DelegateCommand(OnOk);
            _footerSettings = new DialogFooterSettings(new[] { DialogButton.CreateOkButton(OkCommand) });
            _headerSettings = new DialogHeaderSettings(Scout.Studio.Properties.Resources.About_Title);
            _plugins = GetInstalledPluginsInfo();
        }

        #region Methods

        /// <summary>
        /// Keeps only packages whose TargetApplication equals StudioId, in the delegate's order.
        /// For example, if three packages come back and two target the studio, Plugins holds those
        /// two. An empty list gives an empty collection, and a null list makes the foreach throw.
        /// </summary>
        private ObservableCollection<PackageInfo> GetInstalledPluginsInfo()
        {
            var pluginsInfo = new ObservableCollection<PackageInfo>();
            var packagesInfo = _getInstalledPackages();

            Guid studioId = ScoutApplicationId.StudioId;
            foreach (var packageInfo in packagesInfo)
            {
                if (packageInfo.TargetApplication == studioId)
                {
                    pluginsInfo.Add(packageInfo);
                }
            }

            return pluginsInfo;
        }

        #endregion Methods

        /// <summary>
        /// The handler is copied to a local first, so a subscriber removed between the null check
        /// and the call cannot cause a null invocation.
        /// </summary>
        private void OnOk()
        {
            var comleted = _completed;
            if (comleted != null)
                comleted(this, new DialogResultEventArgs(null));
        }

        #region IDialog

        public event EventHandler<DialogResultEventArgs> Completed
        {
            // Explicit accessors simply combine into and remove from the private _completed
            // delegate, which OnOk raises.
            add { _completed += value; }
            remove { _completed -= value; }
        }

        public DialogHeaderSettings HeaderSettings
        {
            get
            {
                return _headerSettings;
            }
        }

        public DialogFooterSettings FooterSettings
        {
            get
            {
                return _footerSettings;
            }
        }

        #endregion
    }
}
