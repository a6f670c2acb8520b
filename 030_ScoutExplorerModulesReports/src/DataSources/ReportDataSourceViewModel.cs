using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Scout.Plugins.Core.Reports;

namespace Scout.Explorer.Modules.Reports.DataSources
{
    public class ReportDataSourceViewModel
    {
        public ReportDataSourceType DataSourceType { get; private set; }
        public string Title { get; private set; }

        private ImageSource _icon24;
        /// <summary>
        /// Created lazily on first access and cached; only ComputedData gets the computed icon, every
        /// other kind gets the green one.
        /// </summary>
        public ImageSource Icon24
        {
            get
            {
                if (_icon24 != null)
                    return _icon24;
                // The 24 pixel icon uses a full pack URI; the 16 pixel one uses a short relative
                // path.
                _icon24 = new BitmapImage(DataSourceType == ReportDataSourceType.ComputedData
                ? new Uri("pack://application:,,,/Scout.Explorer.Modules;component/Images/bw-daten-computed-24.png", UriKind.Absolute)
                : new Uri("pack://application:,,,/Scout.Explorer.Modules;component/Images/bw-green-daten-24.png", UriKind.Absolute));
                return _icon24;
            }
        }

        private ImageSource _icon16;
        public ImageSource Icon16
        {
            get
            {
                if (_icon16 != null)
                    return _icon16;
                _icon16 = new BitmapImage(DataSourceType == ReportDataSourceType.ComputedData
                ? new Uri("/Scout.Explorer.Modules;component/Images/bw-daten-computed-16.png", UriKind.Relative)
                : new Uri("/Scout.Explorer.Modules;component/Images/bw-green-daten-16.png", UriKind.Relative));
                return _icon16;
            }
        }


        /// <summary>
        /// Title is set only for RawData and ComputedData; for any other kind it stays null.
        /// </summary>
        public ReportDataSourceViewModel(ReportDataSourceType dataSourceType)
        {
            DataSourceType = dataSourceType;

            if (dataSourceType == ReportDataSourceType.RawData)
                Title = Properties.Resources.ReportDataSourceType_RawData_Title;
            if (dataSourceType == ReportDataSourceType.ComputedData)
                Title = Properties.Resources.ReportDataSourceType_ComputedData_Title;

        }
    }
}
