/*
 * Finds the first visual descendant of a given type, searching depth-first in child order.
 */
using System.Windows;
using System.Windows.Media;
#pragma warning disable 1584,1711,1572,1581

namespace Scout.Explorer.Modules.Units
{
    internal static class DependencyObjectExtension
    {
        public static T GetChildOfType<T>(this DependencyObject obj) where T : DependencyObject
        {
            if (obj == null) return null;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                var child = VisualTreeHelper.GetChild(obj, i);
                // A child of type T is returned before its subtree; otherwise its subtree is
                // searched before the next sibling.
                var result = (child as T) ?? GetChildOfType<T>(child);
                if (result != null) return result;
            }
            return null;
        }
    }
}
