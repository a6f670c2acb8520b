// Stands in for the public GetEnumerator of Telerik's DataItemCollection, the type of RadGridView.Items:
// the stand-in grid keeps WPF's ItemCollection, whose GetEnumerator is protected, so callers that walk
// grid.Items.GetEnumerator() (047's notification journal views) get the collection's own enumerator here.
using System.Collections;
using System.Windows.Controls;

namespace Telerik.Windows.Controls.GridView
{
    public static class GridViewItemsExtensions
    {
        public static IEnumerator GetEnumerator(this ItemCollection items)
        {
            return ((IEnumerable)items).GetEnumerator();
        }
    }
}
