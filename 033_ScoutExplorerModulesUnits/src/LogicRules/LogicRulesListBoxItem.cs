/*
 * Turns a double-click on a row into the edit command of the view model bound to the enclosing
 * LogicRulesListBox. That view model is found once by walking up the tree and is then cached on
 * the item.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Scout.Explorer.Modules.Units.LogicRules
{
    public sealed class LogicRulesListBoxItem : ListBoxItem
    {
        private LogicRulesViewModel _logicRulesViewModel;

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (e.ClickCount != 2)
                return;

            if (_logicRulesViewModel == null)
            {
                var logicRulesListBox = GetParentOfType<LogicRulesListBox>(this);
                _logicRulesViewModel = logicRulesListBox?.DataContext as LogicRulesViewModel;
            }

            _logicRulesViewModel?.EditSelectedLogicRuleCommand.Execute();
        }

        private static T GetParentOfType<T>(DependencyObject element) where T : DependencyObject
        {
            var type = typeof(T);

            if (element == null)
                return null;

            var parent = VisualTreeHelper.GetParent(element);
            // If the visual tree gives no parent, the logical parent is tried.
            if (parent == null && element is FrameworkElement e)
                parent = e.Parent;

            if (parent == null)
                return null;

            // The exact type or a subclass matches. Otherwise the search moves one level up until
            // a root with no parent returns null.
            if (parent.GetType() == type || parent.GetType().IsSubclassOf(type))
                return parent as T;

            return GetParentOfType<T>(parent);
        }
    }
}
