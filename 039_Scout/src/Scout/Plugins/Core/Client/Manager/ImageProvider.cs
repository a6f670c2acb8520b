/*
 * Exposes icons as static WPF image sources loaded from PNG files packed as resources in the
 * Scout.Plugins.Core.Client assembly. Each property getter builds a BitmapImage from an absolute
 * pack URI on its first read, stores it in its own backing field and returns that same instance on
 * every later read, so each field loads its image at most once. No set-up call is needed and the
 * properties can be read in any order. The cached images stay in static fields, which nothing in
 * this class resets.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Scout.Plugins.Core.Client.Manager
{
    /// <summary>
    /// Two properties can point at one resource file yet still load and cache separate BitmapImage
    /// objects, since each property has its own backing field.
    /// </summary>
    public static class ImageProvider
    {
        /// <summary>
        /// Each field stays null until its property is first read; a null field is the only signal
        /// that tells the getter to load the image.
        /// </summary>
        private static ImageSource _addIcon;
        private static ImageSource _addEmployeeIcon;
        private static ImageSource _addGroupIcon;
        private static ImageSource _addEmployeeGroupIcon;
        private static ImageSource _deleteIcon;
        private static ImageSource _editIcon;
        private static ImageSource _editManyIcon;
        private static ImageSource _shareIcon;
        private static ImageSource _moveIcon;
        private static ImageSource _assignmentIcon;
        private static ImageSource _openFileIcon;
        private static ImageSource _refreshIcon;
        private static ImageSource _recalculationIcon;
        private static ImageSource _exportToXlsIcon;
        private static ImageSource _exportOlapIcon;
        private static ImageSource _exportUsersIcon;
        private static ImageSource _userActionsIcon;
        private static ImageSource _importToDBIcon;
        private static ImageSource _exportFromDBIcon;
        private static ImageSource _cloneUserIcon;
        private static ImageSource _customReportsIcon;


        /// <summary>
        /// The pack URI names the assembly and the path of the file inside it; a file that is not
        /// built into that assembly as a resource cannot be loaded from this URI.
        /// </summary>
        public static ImageSource AddIcon
        {
            // The ?? operator returns the cached field when it is set; otherwise the assignment
            // stores the new image and, being an expression, also yields it as the return value.
            get { return _addIcon ?? (_addIcon = new BitmapImage(new Uri("pack://application:,,,/Scout.Plugins.Core.Client;component/Resources/addIcon.png", UriKind.Absolute))); }
        }
        public static ImageSource AddEmployeeIcon
        {
            get { return _addEmployeeIcon ?? (_addEmployeeIcon = new BitmapImage(new Uri("pack://application:,,,/Scout.Plugins.Core.Client;component/Resources/addEmployeeIcon.png", UriKind.Absolute))); }
        }
        public static ImageSource AddGroupIcon
        {
            get { return _addGroupIcon ?? (_addGroupIcon = new BitmapImage(new Uri("pack://application:,,,/Scout.Plugins.Core.Client;component/Resources/addGroupIcon.png", UriKind.Absolute))); }
        }
        public static ImageSource AddEmployeeGroupIcon
        {
            get { return _addEmployeeGroupIcon ?? (_addEmployeeGroupIcon = new BitmapImage(new Uri("pack://application:,,,/Scout.Plugins.Core.Client;component/Resources/addEmployeeGroupIcon.png", UriKind.Absolute))); }
        }
        public static ImageSource DeleteIcon
        {
            get { return _deleteIcon ?? (_deleteIcon = new BitmapImage(new Uri("pack://application:,,,/Scout.Plugins.Core.Client;component/Resources/deleteIcon.png", UriKind.Absolute))); }
        }
        public static ImageSource EditIcon
        {
            get { return _editIcon ?? (_editIcon = new BitmapImage(new Uri("pack://application:,,,/Scout.Plugins.Core.Client;component/Resources/editIcon.png", UriKind.Absolute))); }
        }
        public static ImageSource EditManyIcon
        {
            get { return _editManyIcon ?? (_editManyIcon = new BitmapImage(new Uri("pack://application:,,,/Scout.Plugins.Core.Client;component/Resources/editManyIcon.png", UriKind.Absolute))); }
        }
        public static ImageSource ShareIcon
        {
            get { return _shareIcon ?? (_shareIcon = new BitmapImage(new Uri("pack://application:,,,/Scout.Plugins.Core.Client;component/Resources/shareIcon.png", UriKind.Absolute))); }
        }
        public static ImageSource MoveIcon
        {
            get { return _moveIcon ?? (_moveIcon = new BitmapImage(new Uri("pack://application:,,,/Scout.Plugins.Core.Client;component/Resources/moveIcon.png", UriKind.Absolute))); }
        }
        public static ImageSource AssignmentIcon
        {
            get { return _assignmentIcon ?? (_assignmentIcon = new BitmapImage(new Uri("pack://application:,,,/Scout.Plugins.Core.Client;component/Resources/assignmentIcon.png", UriKind.Absolute))); }
        }
        public static ImageSource OpenFileIcon
        {
            get { return _openFileIcon ?? (_openFileIcon = new BitmapImage(new Uri("pack://application:,,,/Scout.Plugins.Core.Client;component/Resources/openFileIcon.png", UriKind.Absolute))); }
        }
        public static ImageSource RefreshIcon
        {
            get { return _refreshIcon ?? (_refreshIcon = new BitmapImage(new Uri("pack://application:,,,/Scout.Plugins.Core.Client;component/Resources/refreshIcon.png", UriKind.Absolute))); }
        }

        public static ImageSource RecalculationIcon
        {
            get { return _recalculationIcon ?? (_recalculationIcon = new BitmapImage(new Uri("pack://application:,,,/Scout.Plugins.Core.Client;component/Resources/recalculationIcon.png", UriKind.Absolute))); }
        }
        public static ImageSource ExportToXlsIcon
        {
            get { return _exportToXlsIcon ?? (_exportToXlsIcon = new BitmapImage(new Uri("pack://application:,,,/Scout.Plugins.Core.Client;component/Resources/exportToXlsIcon.png", UriKind.Absolute))); }
        }
        /// <summary>
        /// Its backing field is named _exportOlapIcon rather than after the property, while the
        /// file loaded is exportToOlapIcon.png.
        /// </summary>
        public static ImageSource ExportToOlapIcon
        {
            get { return _exportOlapIcon ?? (_exportOlapIcon = new BitmapImage(new Uri("pack://application:,,,/Scout.Plugins.Core.Client;component/Resources/exportToOlapIcon.png", UriKind.Absolute))); }
        }
        public static ImageSource ExportUsersIcon
        {
            get { return _exportUsersIcon ?? (_exportUsersIcon = new BitmapImage(new Uri("pack://application:,,,/Scout.Plugins.Core.Client;component/Resources/exportUsersIcon.png", UriKind.Absolute))); }
        }
        /// <summary>
        /// Loads userActions.png, the only file name in this class without the Icon suffix.
        /// </summary>
        public static ImageSource UserActionsIcon
        {
            get { return _userActionsIcon ?? (_userActionsIcon = new BitmapImage(new Uri("pack://application:,,,/Scout.Plugins.Core.Client;component/Resources/userActions.png", UriKind.Absolute))); }
        }
        /// <summary>
        /// Uses the same userActions.png file as UserActionsIcon but caches it in its own field,
        /// _importToDBIcon, so reading both properties gives two separate BitmapImage objects.
        /// </summary>
        public static ImageSource ImportToDatabaseIcon
        {
            get { return _importToDBIcon ?? (_importToDBIcon = new BitmapImage(new Uri("pack://application:,,,/Scout.Plugins.Core.Client;component/Resources/userActions.png", UriKind.Absolute))); }
        }
        /// <summary>
        /// Also loads userActions.png, into _exportFromDBIcon, giving a third cached instance of
        /// that file.
        /// </summary>
        public static ImageSource ExportFromDatabaseIcon
        {
            get { return _exportFromDBIcon ?? (_exportFromDBIcon = new BitmapImage(new Uri("pack://application:,,,/Scout.Plugins.Core.Client;component/Resources/userActions.png", UriKind.Absolute))); }
        }
        public static ImageSource CloneUserIcon
        {
            get { return _cloneUserIcon ?? (_cloneUserIcon = new BitmapImage(new Uri("pack://application:,,,/Scout.Plugins.Core.Client;component/Resources/cloneUserIcon.png", UriKind.Absolute))); }
        }
        /// <summary>
        /// Loads scoutIcon.png, a file that no other property in this class uses.
        /// </summary>
        public static ImageSource CustomReportsIcon
        {
            get { return _customReportsIcon ?? (_customReportsIcon = new BitmapImage(new Uri("pack://application:,,,/Scout.Plugins.Core.Client;component/Resources/scoutIcon.png", UriKind.Absolute))); }
        }
    }
}
