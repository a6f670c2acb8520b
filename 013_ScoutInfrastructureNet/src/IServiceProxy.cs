/*
 * Client contract implemented by HttpProxy: Request returns a result or throws, TryRequest returns
 * false on failure, IsOk holds the last outcome, and Close ends the proxy.
 */
using System;

namespace Scout.Infrastructure.Net
{
    public interface IServiceProxy<T> where T : class
    {
        bool? IsOk { get; }

        void Close();

        TOut Request<TOut>(Func<T, TOut> func, TimeSpan? requestTimeout = null);

        void Request(Action<T> action, TimeSpan? requestTimeout = null);


        bool TryRequest<TOut>(Func<T, TOut> func, out TOut result, TimeSpan? requestTimeout = null);

        bool TryRequest(Action<T> action, TimeSpan? requestTimeout = null);
    }
}
