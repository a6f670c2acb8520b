/*
 * Code-behind for the unit infobox control, whose view model is held in DataContext.
 */
#region Using Directives

using System.Windows;
using System.Windows.Controls;

#endregion

namespace Scout.Explorer.Modules.Units.Layer
{
    #region Using Directives

    using System.Windows.Controls;

    #endregion





    public partial class UnitInfoBoxView : UserControl
    {
        #region Constructors

        public UnitInfoBoxView()
        {
            InitializeComponent();
        }

        #endregion





        /// <summary>
        /// Reading returns null when DataContext holds anything other than a UnitInfoboxViewModel.
        /// </summary>
        public UnitInfoboxViewModel Model
        {
            get { return DataContext as UnitInfoboxViewModel; }
            set { DataContext = value; }
        }
    }
}
