// Stands in for Telerik UI for WPF: Telerik.Windows.Data, the filter, sort and group descriptors
// and the collection view. Descriptors only hold what is set on them.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Data;

namespace Telerik.Windows.Data
{
    public interface IFilterDescriptor
    {
    }

    public interface ISortDescriptor
    {
    }

    public interface IGroupDescriptor
    {
    }

    public enum FilterOperator
    {
        IsLessThan,
        IsLessThanOrEqualTo,
        IsEqualTo,
        IsNotEqualTo,
        IsGreaterThanOrEqualTo,
        IsGreaterThan,
        StartsWith,
        EndsWith,
        Contains,
        DoesNotContain,
        IsContainedIn,
        IsNotContainedIn,
        IsNull,
        IsNotNull,
        IsEmpty,
        IsNotEmpty
    }

    public enum FilterCompositionLogicalOperator
    {
        And,
        Or
    }

    public class FilterDescriptor : IFilterDescriptor
    {
        public FilterDescriptor()
        {
        }

        public FilterDescriptor(string member, FilterOperator filterOperator, object filterValue)
            : this(member, filterOperator, filterValue, false)
        {
        }

        public FilterDescriptor(string member, FilterOperator filterOperator, object filterValue, bool isCaseSensitive)
        {
            Member = member;
            Operator = filterOperator;
            Value = filterValue;
            IsCaseSensitive = isCaseSensitive;
        }

        public string Member { get; set; }

        public FilterOperator Operator { get; set; }

        public object Value { get; set; }

        public bool IsCaseSensitive { get; set; }
    }

    public class FilterDescriptorCollection : ObservableCollection<IFilterDescriptor>
    {
        public void AddRange(IEnumerable<IFilterDescriptor> items)
        {
            foreach (var item in items)
            {
                Add(item);
            }
        }

        public void Reset()
        {
            Clear();
        }
    }

    public class CompositeFilterDescriptor : IFilterDescriptor
    {
        public CompositeFilterDescriptor()
        {
            FilterDescriptors = new FilterDescriptorCollection();
        }

        public FilterCompositionLogicalOperator LogicalOperator { get; set; }

        public FilterDescriptorCollection FilterDescriptors { get; private set; }
    }

    public class SortDescriptorCollection : ObservableCollection<ISortDescriptor>
    {
        public void AddRange(IEnumerable<ISortDescriptor> items)
        {
            foreach (var item in items)
            {
                Add(item);
            }
        }
    }

    public class GroupDescriptorCollection : ObservableCollection<IGroupDescriptor>
    {
    }

    /// <summary>A view over a source collection; what the callers need of it is the view itself.</summary>
    public class QueryableCollectionView : ListCollectionView
    {
        public QueryableCollectionView(IEnumerable sourceCollection)
            : base(sourceCollection as IList ?? new List<object>(sourceCollection.Cast()))
        {
            FilterDescriptors = new FilterDescriptorCollection();
        }

        public FilterDescriptorCollection FilterDescriptors { get; private set; }
    }

    internal static class EnumerableExtensions
    {
        public static IEnumerable<object> Cast(this IEnumerable source)
        {
            foreach (var item in source)
            {
                yield return item;
            }
        }
    }
}
