namespace Scout.Infrastructure.Repositories
{
    /// <summary>
    /// Marks a repository contract that RepositoryController can register and hand out.
    /// </summary>
    public interface IRepository
    {
    }
}
