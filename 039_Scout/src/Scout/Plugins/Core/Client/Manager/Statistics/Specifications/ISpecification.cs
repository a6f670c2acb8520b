/*
 * Single-predicate contract where T is contravariant, so a specification for a base type also
 * serves derived types.
 */
namespace Scout.Plugins.Core.Client.Manager.Statistics.Specifications
{
    public interface ISpecification<in T>
    {
        bool IsSatisfiedBy(T instance);
    }
}
