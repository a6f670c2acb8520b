/*
 * Code-behind for the logic rule item selector view; it only loads the layout defined in XAML.
 */
namespace Scout.Explorer.Modules.Units.LogicRules.LogicRuleItemsSelection
{
    /// <summary>
    /// Interaction logic for LogicRuleItemsSelectorView.xaml
    /// </summary>
    public partial class LogicRuleItemsSelectorView
    {
        public LogicRuleItemsSelectorView()
        {
            InitializeComponent();
        }
    }
}
