/*
 * Creates WCF channels over named pipes for a service contract and maps exceptions thrown by them
 * to ServiceProxyException codes. The constructor builds one ChannelFactory from a
 * NetNamedPipeBinding with large size limits and reader quotas at Int32.MaxValue, and each
 * CreateChannel call draws a new channel from it. WrapException puts the more specific exception
 * types ahead of the general CommunicationException branch, because they derive from it.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml;

namespace Scout.Infrastructure.Net.Pipe
{
    internal class PipeChannelFactory<TChannel> : IChannelFactory<TChannel>
        where TChannel : class
    {
        #region Fields

        private readonly ChannelFactory<TChannel> _factory;

        #endregion

        /// <summary>Initializes a new instance of the PipeChannelFactory class.</summary>
        /// <param name="uri">The uri<see cref="Uri" />.</param>
        public PipeChannelFactory(Uri uri)
        {
            if (uri == null)
                throw new ArgumentNullException(nameof(uri));

            _factory = CreateChannelFactory(uri);
        }

        #region IChannelFactory

        /// <summary>The CreateChannel.</summary>
        /// <returns>The <see cref="TChannel" />.</returns>
        public TChannel CreateChannel()
        {
            return _factory.CreateChannel();
        }

        /// <summary>The WrapException.</summary>
        /// <param name="ex">The exception.</param>
        /// <returns>The <see cref="ServiceProxyException" />.</returns>
        public ServiceProxyException WrapException(Exception ex)
        {
            if (ex is ObjectDisposedException)
                return new ServiceProxyException(ex, ServiceProxyErrorCode.ChannelFaulted);
            
            // EndpointNotFoundException and ActionNotSupportedException both derive from
            // CommunicationException, so they must be tested before the branch below to keep their
            // own codes.
            if (ex is EndpointNotFoundException)
                return new ServiceProxyException(ex, ServiceProxyErrorCode.NetworkProblems);
            
            if (ex is ActionNotSupportedException)
                return new ServiceProxyException(ex, ServiceProxyErrorCode.OperationNotFound);

            if (ex is CommunicationException)
            {
                // When the chain is IOException, then CommunicationException, then PipeException,
                // the innermost PipeException is wrapped instead of the outer exception, so
                // callers see the pipe error directly.
                if (ex.InnerException is IOException &&
                    ex.InnerException.InnerException is CommunicationException &&
                    ex.InnerException.InnerException.InnerException is PipeException)
                    return new ServiceProxyException(ex.InnerException.InnerException.InnerException, ServiceProxyErrorCode.CommunicationException);
                
                // Any other communication failure is treated as a faulted channel.
                return new ServiceProxyException(ex, ServiceProxyErrorCode.ChannelFaulted);
            }

            // Timeouts share the code used for pipe errors.
            if (ex is TimeoutException)
                return new ServiceProxyException(ex, ServiceProxyErrorCode.CommunicationException);

            return new ServiceProxyException(ex);
        }

        #endregion

        #region Private Methods

        /// <summary>The GetBinding.</summary>
        /// <returns>The <see cref="Binding" />.</returns>
        private static Binding GetBinding()
        {
            // MaxBufferSize matches MaxReceivedMessageSize, which WCF requires for buffered
            // transfer. Every reader quota is raised to Int32.MaxValue, so large or deeply nested
            // messages are not rejected by XML limits.
            return new NetNamedPipeBinding
            {
                MaxReceivedMessageSize = 1000000000,
                MaxConnections = 100000,
                MaxBufferSize = 1000000000,
                MaxBufferPoolSize = 1000000000,
                ReaderQuotas = new XmlDictionaryReaderQuotas
                {
                    MaxArrayLength = Int32.MaxValue,
                    MaxBytesPerRead = Int32.MaxValue,
                    MaxDepth = Int32.MaxValue,
                    MaxNameTableCharCount = Int32.MaxValue,
                    MaxStringContentLength = Int32.MaxValue,
                }
            };
        }

        /// <summary>
        /// The uri is wrapped in an EndpointAddress. The factory is created here, once per
        /// PipeChannelFactory instance.
        /// </summary>
        private static ChannelFactory<TChannel> CreateChannelFactory(Uri uri)
        {

            var binding = GetBinding();
            var address = new EndpointAddress(uri);

            return new ChannelFactory<TChannel>(binding, address);
        }

        #endregion
    }
}
