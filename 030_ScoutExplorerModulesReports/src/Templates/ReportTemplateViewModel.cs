/*
 * Presents one report settings template for editing, forwarding most properties straight to the
 * wrapped template object, so edits change that object in place. Name, ReportSettings and
 * ReportCulture raise a change notification after writing. IsQuickBuildDefault and ReportColumns
 * change without one. The template and IsDefault are fixed at construction, while the quick-build
 * flag starts false and can be set afterwards through its public setter.
 */
#region using

using System;
using System.Runtime.CompilerServices;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Reports.Settings;

#endregion

namespace Scout.Explorer.Modules.Reports.Templates
{
    public sealed class ReportTemplateViewModel : ViewModelBase
    {
        #region fields

        /// <summary>
        /// Set only in the constructor through the private setter, so it cannot change for the
        /// lifetime of the view model.
        /// </summary>
        private bool _isDefault;
        private bool _isQuickBuildDefault;
        private ReportSettingsTemplate _reportTemplate;
        #endregion

        #region constructors

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ReportTemplateViewModel(ReportSettingsTemplate template, bool isDefault)
        {
            ReportTemplate = template;
            IsDefault = isDefault;
            // Always starts false. Code that knows the quick-build default must set this after
            // construction.
            IsQuickBuildDefault = false;
        }

        #endregion

        #region properties
        public bool IsDefault
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _isDefault; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { _isDefault = value; }
        }

        public bool IsQuickBuildDefault
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _isQuickBuildDefault; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _isQuickBuildDefault = value; }
        }

        public ReportSettingsTemplate ReportTemplate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _reportTemplate; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { _reportTemplate = value; }
        }

        public ReportColumnCollection ReportColumns
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return ReportTemplate.ReportColumns; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set { ReportTemplate.ReportColumns = value; }
        }

        public Guid Id
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return ReportTemplate.Id; }
        }

        public string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return ReportTemplate.Name; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                ReportTemplate.Name = value;
                RaisePropertyChanged("Name");
            }
        }

        public IReportSettings ReportSettings
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return ReportTemplate.ReportSettings; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value == null)
                {
                    ReportTemplate.ReportSettings = null;
                }
                ReportTemplate.ReportSettings = value;
                RaisePropertyChanged("ReportSettings");
            }
        }

        public Guid ReportId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // This is the template's report type id, not the template's own Id, so several
                // templates can share one ReportId.
                return ReportTemplate.ReportTypeId;
            }
        }

        public string ReportCulture
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ReportTemplate.CustomCultureName;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // One culture name is written to both the format culture and the UI culture. The
                // getter returns only CustomCultureName, so if a loaded template had different
                // values, the first write makes them equal.
                ReportTemplate.CustomCultureName = value;
                ReportTemplate.CustomUiCultureName = value;
                RaisePropertyChanged("ReportCulture");
            }
        }
        #endregion
    }
}
