/*
 * Runs calls against a WCF service contract through channels from an IChannelFactory, and gives
 * each managed thread its own channel for the length of one call. Every Request or TryRequest gets
 * the thread's channel from GetChannel, applies a timeout, invokes the caller's delegate and
 * records the outcome in IsOk. A finally block then removes and closes that channel, so the next
 * call on the thread gets a new one. Request wraps failures with the factory's WrapException and
 * rethrows them, while TryRequest turns them into false.
 */
using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Threading;

namespace Scout.Infrastructure.Net.Http
{
    internal class HttpServiceChannel<T> where T : class
    {
        /// <summary>
        /// Shared by all threads, so it holds the outcome of whichever request finished last. A
        /// null delegate returns early and leaves it unchanged.
        /// </summary>
        public bool? IsOk { get; private set; }

        private readonly IChannelFactory<T> _channelFactory;
        private TimeSpan? _defaultOperationTimeout;

        /// <summary>
        /// Keyed by ManagedThreadId; an entry exists only between GetChannel and CloseChannel
        /// within one call on that thread.
        /// </summary>
        private readonly ConcurrentDictionary<int, ChannelContext> _channels;


        public HttpServiceChannel(IChannelFactory<T> channelFactory, TimeSpan? defaultOperationTimeout = null)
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

            _channelFactory = channelFactory;
            _channels = new ConcurrentDictionary<int, ChannelContext>();
            _defaultOperationTimeout = defaultOperationTimeout;
        }


        public void Close()
        {
            Close(null);
        }

        private void Close(bool? isOk)
        {
        }


        /// <summary>
        /// Example: with a null func the call returns default(TOut), such as 0 for int, without
        /// creating a channel or changing IsOk.
        /// </summary>
        public TOut Request<TOut>(Func<T, TOut> func, TimeSpan? requestTimeout = null)
        {
            if (func == null)
                return default(TOut);

            var channel = GetChannel();
            if (channel == null)
                return default(TOut);

            SetChannelTimeout(requestTimeout, channel);

            try
            {
                var result = func.Invoke(channel);
                IsOk = true;
                return result;
            }
            catch (Exception ex)
            {
                IsOk = false;
                // The caller gets the factory's ServiceProxyException rather than the original,
                // and the finally block closes the channel before that exception leaves the
                // method.
                throw _channelFactory.WrapException(ex);
            }
            finally
            {
                CloseChannel();
            }
        }

        public bool TryRequest<TOut>(Func<T, TOut> func, out TOut result, TimeSpan? requestTimeout = null)
        {
            // Set before any early exit, so result is default(TOut) whenever false is returned.
            result = default(TOut);

            if (func == null)
                return false;

            var channel = GetChannel();
            if (channel == null)
                return false;

            SetChannelTimeout(requestTimeout, channel);

            try
            {
                result = func.Invoke(channel);
                IsOk = true;
                return true;
            }
            catch (Exception)
            {
                IsOk = false;
                return false;
            }
            finally
            {
                CloseChannel();
            }
        }

        public void Request(Action<T> action, TimeSpan? requestTimeout = null)
        {
            if (action == null)
                return;

            var channel = GetChannel();
            if (channel == null)
                return;

            SetChannelTimeout(requestTimeout, channel);

            try
            {
                action.Invoke(channel);
                IsOk = true;
            }
            catch (Exception ex)
            {
                IsOk = false;
                throw _channelFactory.WrapException(ex);
            }
            finally
            {
                CloseChannel();
            }
        }

        public bool TryRequest(Action<T> action, TimeSpan? requestTimeout = null)
        {
            if (action == null)
                return false;

            var channel = GetChannel();
            if (channel == null)
                return false;

            SetChannelTimeout(requestTimeout, channel);

            try
            {
                action.Invoke(channel);
                IsOk = true;
                return true;
            }
            catch (Exception)
            {
                IsOk = false;
                return false;
            }
            finally
            {
                CloseChannel();
            }
        }

        /// <summary>
        /// GetOrAdd creates a channel only when this thread has no entry. ChannelContext turns a
        /// null channel from the factory into an ArgumentNullException.
        /// </summary>
        private T GetChannel()
        {
            var threadId = Thread.CurrentThread.ManagedThreadId;

            return _channels.GetOrAdd(threadId, tId =>
            {
                var channel = _channelFactory.CreateChannel();
                return new ChannelContext(tId, channel);
            }).Channel;
        }

        private void CloseChannel()
        {
            var threadId = Thread.CurrentThread.ManagedThreadId;

            ChannelContext channelContext;
            // No entry means this thread has no channel to close.
            if (!_channels.TryRemove(threadId, out channelContext))
                return;

            // A channel that is not an IClientChannel is removed from the map but not closed.
            CloseChannel(channelContext.Channel as IClientChannel);
        }

        private static void CloseChannel(IClientChannel channel)
        {
            if (channel == null)
                return;

            try
            {
                // Close throws on a faulted channel, so a faulted channel is aborted instead; any
                // exception from either call is swallowed so it cannot replace the request's own
                // result or exception.
                if (channel.State == CommunicationState.Faulted)
                {
                    channel.Abort();
                }
                else
                {
                    channel.Close();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Only IClientChannel exposes OperationTimeout; any other channel object keeps its
        /// existing timeout.
        /// </summary>
        private void SetChannelTimeout(TimeSpan? requestTimeout, object channel)
        {
            var clientChannel = channel as IClientChannel;
            if (clientChannel == null)
                return;

            var timeout = GetTimeout(requestTimeout);

            if (timeout != null)
            {
                clientChannel.OperationTimeout = timeout.Value;
            }
        }

        /// <summary>
        /// The per-call timeout wins over the constructor default. Example: a null requestTimeout
        /// with a 30 s default gives 30 s, a 5 s requestTimeout gives 5 s, and when both are null
        /// the result is null and the channel's OperationTimeout is left as it is.
        /// </summary>
        private TimeSpan? GetTimeout(TimeSpan? requestTimeout)
        {
            if (requestTimeout != null)
                return requestTimeout;

            if (_defaultOperationTimeout != null)
                return _defaultOperationTimeout;

            return null;
        }

        /// <summary>
        /// Pairs a channel with the thread id it was created for and refuses a null channel.
        /// </summary>
        private class ChannelContext
        {
            public T Channel { get; private set; }
            private int ThreadId { get; set; }

            public ChannelContext(int threadId, T channel)
            {
                if (channel == null)
                    throw new ArgumentNullException("channel");

                Channel = channel;
                ThreadId = threadId;
            }
        }
    }
}
