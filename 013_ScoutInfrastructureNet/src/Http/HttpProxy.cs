/*
 * Public client proxy for a WCF service contract over HTTP. Each constructor checks that T is a
 * public interface marked with ServiceContractAttribute, builds an HttpChannelFactory and wraps it
 * in an HttpServiceChannel, which does the real work. Every request, try-request, Close call and
 * IsOk read is passed straight to that channel. Per-thread channels, timeouts and exception
 * wrapping therefore all behave as HttpServiceChannel defines them.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace Scout.Infrastructure.Net.Http
{
    public class HttpProxy<T> : IServiceProxy<T> where T : class
    {
        /// <summary>
        /// Null until a request has finished; after that it reflects whether the most recent
        /// request, from any thread, succeeded.
        /// </summary>
        public bool? IsOk
        {
            get
            {
                return _channel.IsOk;
            }
        }
        
        private readonly HttpServiceChannel<T> _channel;


        public HttpProxy(Uri uri, bool isSecure = false, TimeSpan? defaultOperationTimeout = null)
        {
            var type = typeof(T);
            // Interface types carry every ClassSemanticsMask bit, because TypeAttributes.Interface
            // equals the mask, so a class fails here.
            if ((type.Attributes & System.Reflection.TypeAttributes.ClassSemanticsMask) != System.Reflection.TypeAttributes.ClassSemanticsMask)
            {
                throw new InvalidDataContractException("Channel contract is not interface.");
            }

            // Only the Public visibility flag is tested; a nested public type sets NestedPublic
            // instead and is rejected.
            if ((type.Attributes & System.Reflection.TypeAttributes.Public) == 0)
            {
                throw new InvalidDataContractException("Channel contract is not public.");
            }

            if (type.GetCustomAttribute<ServiceContractAttribute>() == null)
            {
                throw new InvalidDataContractException("Channel type is not service contract.");
            }

            // Passing null gives the factory no size limit; the second constructor passes
            // customMaxSizeLimit in this slot.
            var factory = new HttpChannelFactory<T>(uri, isSecure, null);
            _channel = new HttpServiceChannel<T>(factory, defaultOperationTimeout);
        }

        /// <summary>
        /// Runs the same contract checks as the first constructor, but the factory gets a size
        /// limit chosen by the caller.
        /// </summary>
        public HttpProxy(Uri uri, int customMaxSizeLimit, bool isSecure = false, TimeSpan? defaultOperationTimeout = null)
        {
            var type = typeof(T);
            if ((type.Attributes & System.Reflection.TypeAttributes.ClassSemanticsMask) != System.Reflection.TypeAttributes.ClassSemanticsMask)
            {
                throw new InvalidDataContractException("Channel contract is not interface.");
            }

            if ((type.Attributes & System.Reflection.TypeAttributes.Public) == 0)
            {
                throw new InvalidDataContractException("Channel contract is not public.");
            }

            if (type.GetCustomAttribute<ServiceContractAttribute>() == null)
            {
                throw new InvalidDataContractException("Channel type is not service contract.");
            }

            var factory = new HttpChannelFactory<T>(uri, isSecure, customMaxSizeLimit);
            _channel = new HttpServiceChannel<T>(factory, defaultOperationTimeout);
        }


        public void Close()
        {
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

        public bool TryRequest<TOut>(Func<T, TOut> func, out TOut result, TimeSpan? requestTimeout = null)
        {
            return _channel.TryRequest(func, out result, requestTimeout);
        }

        public bool TryRequest(Action<T> action, TimeSpan? requestTimeout = null)
        {
            return _channel.TryRequest(action, requestTimeout);
        }
    }
}
