/*
 * Builds WCF web channels for a service contract over HTTP, with or without transport security,
 * and turns exceptions thrown by those channels into ServiceProxyException values that carry an
 * error code. The constructor stores the optional size limit and then builds one
 * WebChannelFactory, which every CreateChannel call reuses. The chosen WebHttpBinding caps
 * received messages at the caller's limit or one billion bytes. It also makes every response body
 * be read as JSON through a nested content type mapper. WrapException tests exception types in a
 * fixed order and looks into nested inner exceptions to separate socket errors, authentication
 * failures and server faults.
 */
using System;
using System.Net.Sockets;
using System.Security.Authentication;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Security;
using System.ServiceModel.Web;

namespace Scout.Infrastructure.Net.Http
{
    /// <summary>The HttpChannelFactory.</summary>
    /// <typeparam name="TChannel">.</typeparam>
    internal class HttpChannelFactory<TChannel> : IChannelFactory<TChannel>
        where TChannel : class
    {
        #region Fields

        /// <summary>
        /// Built once in the constructor, so binding settings cannot change for channels created
        /// later.
        /// </summary>
        private readonly WebChannelFactory<TChannel> _factory;
        /// <summary>
        /// Null makes both binding builders fall back to one billion bytes.
        /// </summary>
        private Int32? _customMaxSizeLimit;

        #endregion

        /// <summary>Initializes a new instance of the HttpChannelFactory class.</summary>
        /// <param name="uri">The uri<see cref="Uri" />.</param>
        /// <param name="isSecure">Whether transport security is used.</param>
        /// <param name="customMaxSizeLimit">The customMaxSizeLimit<see cref="Nullable{int}" />.</param>
        public HttpChannelFactory(Uri uri, Boolean isSecure, Int32? customMaxSizeLimit = null)
        {
            if (uri == null) throw new ArgumentNullException(nameof(uri));

            // Must be stored before the factory is built on the next line, because the binding
            // builders read this field.
            _customMaxSizeLimit = customMaxSizeLimit;

            _factory = CreateChannelFactory(uri, isSecure);
        }

        #region IChannelFactory

        public TChannel CreateChannel()
        {
            return _factory?.CreateChannel();
        }

        public ServiceProxyException WrapException(Exception ex)
        {
            // Tested first, so a call on a disposed channel is always reported as a faulted
            // channel.
            if (ex is ObjectDisposedException)
                return new ServiceProxyException(ex, ServiceProxyErrorCode.ChannelFaulted);

            // Only a SocketException exactly two levels down is examined. Other shapes, and socket
            // codes not listed in the switch, fall through to the later checks.
            // EndpointNotFoundException is itself a CommunicationException, so those cases end in
            // the branch at the bottom.
            if (ex is EndpointNotFoundException &&
                ex.InnerException != null &&
                ex.InnerException.InnerException != null &&
                ex.InnerException.InnerException is SocketException)
            {
                switch ((ex.InnerException.InnerException as SocketException).SocketErrorCode)
                {
                    case SocketError.TimedOut:
                        // A timed-out socket is reported with the security code for an address
                        // outside the IP safety list, not with a timeout code.
                        return new ServiceProxyException(ex, ServiceProxySecurityErrorCode.IPNotInIPSafetyList);
                    case SocketError.ConnectionRefused:
                        return new ServiceProxyException(ex, ServiceProxyErrorCode.EndpointNotFound);
                    case SocketError.NetworkUnreachable:
                    case SocketError.HostUnreachable:
                        return new ServiceProxyException(ex, ServiceProxyErrorCode.NetworkProblems);
                }
            }

            // An AuthenticationException two levels down gets its own security code. Any other
            // negotiation failure counts as a failed connection.
            if (ex is SecurityNegotiationException)
            {
                if (ex.InnerException != null && ex.InnerException.InnerException != null && ex.InnerException.InnerException is AuthenticationException)
                    return new ServiceProxyException(ex, ServiceProxySecurityErrorCode.AuthenticationException);

                return new ServiceProxyException(ex, ServiceProxyErrorCode.ConnectionFailed);
            }

            // WebFaultException derives from FaultException and so from CommunicationException, so
            // it has to be tested before the general branch below or it would be reported as
            // ConnectionFailed.
            if (ex is WebFaultException)
            {
                return new ServiceProxyException(ex, ServiceProxyErrorCode.ExceptionOnServer);
            }

            // Catch-all for the remaining WCF communication errors. A connection reset three inner
            // levels deep is treated as refused authentication, and anything else as a failed
            // connection.
            if (ex is CommunicationException)
            {
                if (ex.InnerException != null &&
                    ex.InnerException.InnerException != null &&
                    ex.InnerException.InnerException.InnerException != null &&
                    ex.InnerException.InnerException.InnerException is SocketException &&
                    (ex.InnerException.InnerException.InnerException as SocketException).SocketErrorCode == SocketError.ConnectionReset) // 10054
                {
                    return new ServiceProxyException(ex, ServiceProxySecurityErrorCode.AuthenticationRefused);
                }

                return new ServiceProxyException(ex, ServiceProxyErrorCode.ConnectionFailed);
            }

            // Exceptions matching none of the tests above are wrapped without an error code.
            return new ServiceProxyException(ex);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The uri is passed unchanged as the endpoint address, and isSecure alone decides which
        /// binding is used.
        /// </summary>
        private WebChannelFactory<TChannel> CreateChannelFactory(Uri netPipeUri, Boolean isSecure)
        {
            var address = netPipeUri;
            Binding proxyBinding;
            if (isSecure)
            {
                proxyBinding = GetSecureHttpProxyBinding();
            }
            else
            {
                proxyBinding = GetHttpProxyBinding();
            }
            
            var factory = new WebChannelFactory<TChannel>(proxyBinding, address);

            return factory;
        }

        /// <summary>The GetHttpProxyBinding.</summary>
        /// <returns>The <see cref="WebHttpBinding" />.</returns>
        private WebHttpBinding GetHttpProxyBinding()
        {
            // MaxReceivedMessageSize is the custom limit when one was given. For example, 5000000
            // gives a five-million-byte cap, while null gives 1000000000.
            var restBinding = new WebHttpBinding
            {
                MaxReceivedMessageSize = _customMaxSizeLimit ?? 1000000000,
                ContentTypeMapper = new ContentTypeMapper()
            };

            return restBinding;
        }

        private WebHttpBinding GetSecureHttpProxyBinding()
        {
            // Identical to the plain binding except for Transport security mode.
            var restBinding = new WebHttpBinding
            {
                MaxReceivedMessageSize = _customMaxSizeLimit ?? 1000000000,
                ContentTypeMapper = new ContentTypeMapper(),
                Security = { Mode = WebHttpSecurityMode.Transport }
            };

            return restBinding;
        }

        /// <summary>
        /// Returns Json for every content type, including XML or an empty value, so the web stack
        /// always deserializes response bodies as JSON.
        /// </summary>
        private class ContentTypeMapper : WebContentTypeMapper
        {
            public override WebContentFormat GetMessageFormatForContentType(String contentType)
            {
                return WebContentFormat.Json;
            }
        }

        #endregion
    }
}
