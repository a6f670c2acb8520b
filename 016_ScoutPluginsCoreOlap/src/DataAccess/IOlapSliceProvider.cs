using System.Threading.Tasks;
using Scout.Infrastructure.Repositories;

namespace Scout.Plugins.Core.Olap.DataAccess
{
    /// <summary>
    /// Each query comes in both sync and async forms. The OrFirst and OrLast variants fall back to
    /// the nearest earlier or later slice when none exists at the requested moment.
    /// </summary>
    public interface IOlapSliceProvider : IRepository
    {
        /// <summary>
        /// Получить слепки тех, кто есть на данный момент
        /// </summary>
        OlapSliceResponse GetSlices(OlapSliceRequest request, OlapSliceContext context);

        /// <summary>
        /// Получить слепки тех, кто есть на данный момент или первые перед ними, если их нет
        /// </summary>
        OlapSliceResponse GetSlicesOrFirst(OlapSliceRequest request, OlapSliceContext context);

        /// <summary>
        /// Получить слепки тех, кто есть на данный момент или последние после них, если их нет
        /// </summary>
        OlapSliceResponse GetSlicesOrLast(OlapSliceRequest request, OlapSliceContext context);


        /// <summary>
        /// Получить слепки тех, кто есть на данный момент
        /// </summary>
        Task<OlapSliceResponse> GetSlicesAsync(OlapSliceRequest request, OlapSliceContext context);

        /// <summary>
        /// Получить слепки тех, кто есть на данный момент или первые перед ними, если их нет
        /// </summary>
        Task<OlapSliceResponse> GetSlicesOrFirstAsync(OlapSliceRequest request, OlapSliceContext context);

        /// <summary>
        /// Получить слепки тех, кто есть на данный момент или последние после них, если их нет
        /// </summary>
        Task<OlapSliceResponse> GetSlicesOrLastAsync(OlapSliceRequest request, OlapSliceContext context);
    }
}
