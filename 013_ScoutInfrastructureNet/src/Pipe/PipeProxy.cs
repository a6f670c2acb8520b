/*
 * Public named-pipe proxy for a service contract. The constructor builds a PipeChannelFactory for
 * the uri and a PipeServiceChannel over it, and every member forwards unchanged to that channel.
 */
using System;

namespace Scout.Infrastructure.Net.Pipe
{
    public class PipeProxy<T> : IServiceProxy<T>
        where T : class
    {
        #region Properties

        /// <summary>
        /// Null until a request runs its delegate, then true or false for the most recent such
        /// request.
        /// </summary>
        public Boolean? IsOk => _channel.IsOk;

        #endregion

        #region Fields

        private readonly PipeServiceChannel<T> _channel;

        #endregion

        public PipeProxy(Uri uri, TimeSpan? defaultOperationTimeout = null)
        {
            if (uri == null)
                throw new ArgumentNullException(nameof(uri));

            var channelFactory = new PipeChannelFactory<T>(uri);
            // The PipeServiceChannel constructor throws unless T is a public interface marked with
            // ServiceContract, so a bad contract fails here, at construction.
            _channel = new PipeServiceChannel<T>(channelFactory, defaultOperationTimeout);
        }

        #region IServiceProxy<T> Members

        public void Close()
        {
            // Each request already closes its own channel inside PipeServiceChannel, so this call
            // does not need to release open channels.
            _channel.Close();
        }

        public TOut Request<TOut>(Func<T, TOut> func, TimeSpan? requestTimeout = null)
        {
            return _channel.Request(func, requestTimeout);
        }

        public void Request(Action<T> action, TimeSpan? requestTimeout = null)
        {
            _channel.Request(action, requestTimeout);
        }

        public Boolean TryRequest<TOut>(Func<T, TOut> func, out TOut result, TimeSpan? requestTimeout = null)
        {
            return _channel.TryRequest(func, out result, requestTimeout);
        }

        public Boolean TryRequest(Action<T> action, TimeSpan? requestTimeout = null)
        {
            return _channel.TryRequest(action, requestTimeout);
        }

        #endregion
    }
}
