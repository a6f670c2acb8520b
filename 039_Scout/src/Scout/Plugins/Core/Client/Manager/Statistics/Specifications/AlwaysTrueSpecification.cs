namespace Scout.Plugins.Core.Client.Manager.Statistics.Specifications
{
    /// <summary>
    /// Accepts every instance; used where no restriction applies.
    /// </summary>
    public class AlwaysTrueSpecification<T> : ISpecification<T>
    {
        public bool IsSatisfiedBy(T instance)
        {
            return true;
        }
    }
}
