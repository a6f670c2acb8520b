/*
 * Byte-sized error codes for OLAP data access.
 */
namespace Scout.Plugins.Core.Olap.DataAccess
{
    public enum OlapErrorCode : byte
    {
        Unknown,
        BadRequest,
        TransportError,
        NoDataAccess,
        Timeout,
        NotAvailable,
        NotLicensed,
        ProcessingError,
        NoData,
        NotFound,
        /// <summary>
        /// Custom takes the top byte value, set apart from the sequential codes.
        /// </summary>
        Custom = 255
    }
}
