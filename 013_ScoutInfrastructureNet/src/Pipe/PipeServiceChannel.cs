/*
 * Runs calls against a WCF service contract through channels taken from an IChannelFactory. The
 * constructor rejects any T that is not a public interface carrying ServiceContract. Each request
 * gets or creates a channel keyed by the calling thread's id and applies the per-request or
 * default operation timeout. It then runs the delegate, records IsOk, and in a finally block
 * removes the entry and closes the channel, so the next call on that thread creates a fresh
 * channel. The Request overloads rethrow failures as exceptions wrapped by the factory, while the
 * TryRequest overloads swallow them and return false.
 */
using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Authentication;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;

namespace Scout.Infrastructure.Net.Pipe
{
    internal class PipeServiceChannel<T> where T : class
    {
        #region Properties

        /// <summary>
        /// Shared by all threads using this instance; the last request to finish decides the value.
        /// </summary>
        public bool? IsOk { get; private set; }
        
        #endregion

        #region Fields

        private readonly IChannelFactory<T> _channelFactory;
        /// <summary>
        /// Keyed by ManagedThreadId. An entry exists only while a call on that thread is in
        /// progress.
        /// </summary>
        private readonly ConcurrentDictionary<int, ChannelContext> _channels;
        /// <summary>
        /// Used when a request passes no timeout. If both are null, the channel keeps its own
        /// operation timeout.
        /// </summary>
        private TimeSpan? _defaultOperationTimeout;

        #endregion
        
        #region Methods

        public PipeServiceChannel(IChannelFactory<T> channelFactory, TimeSpan? defaultOperationTimeout = null)
        {
            var type = typeof(T);
            // ClassSemanticsMask isolates whether the type is a class or an interface, so any
            // class or struct contract is rejected.
            if ((type.Attributes & TypeAttributes.ClassSemanticsMask) != TypeAttributes.Interface)
                throw new InvalidDataContractException("Channel contract is not interface.");

            // Only the top-level Public flag is tested. A public interface nested in another type
            // carries NestedPublic instead and is rejected here.
            if ((type.Attributes & TypeAttributes.Public) == 0)
                throw new InvalidDataContractException("Channel contract is not public.");

            if (type.GetCustomAttribute<ServiceContractAttribute>() == null)
                throw new InvalidDataContractException("Channel type is not service contract.");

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
        /// Вызов метода сервис-провайдера.
        /// </summary>
        /// <typeparam name="TOut">Тип результата вызова</typeparam>
        /// <param name="func">Функция вызова метода сервис-провайдера</param>
        /// <param name="requestTimeout">Таймаут запроса для вызова</param>
        /// <exception cref="Exception">Исключение получения результата</exception>
        /// <returns>Результат вызова</returns>
        public TOut Request<TOut>(Func<T, TOut> func, TimeSpan? requestTimeout = null)
        {
            // A null delegate returns the default value without creating a channel and leaves IsOk
            // unchanged.
            if (func == null)
                return default(TOut);

            var context = GetChannel();
            if (context == null)
                return default(TOut);

            SetChannelTimeout(requestTimeout, context);

            try
            {
                var result = func(context.Channel);
                IsOk = true;
                return result;
            }
            catch (Exception exception)
            {
                IsOk = false;
                // The factory decides the exception type and code. The finally block still closes
                // the channel before the exception leaves.
                throw _channelFactory.WrapException(exception);
            }
            finally
            {
                // Removing and closing after every call means channels are never reused between
                // calls.
                CloseChannel(context);
            }
        }

        /// <summary>
        /// Вызов метода сервис-провайдера.
        /// </summary>
        /// <typeparam name="TOut">Тип результата вызова</typeparam>
        /// <param name="func">Функция вызова метода сервис-провайдера</param>
        /// <param name="result">Результат вызова</param>
        /// <param name="requestTimeout">Таймаут запроса для вызова</param>
        /// <returns>True, если результат успешно получен, False иначе</returns>
        public bool TryRequest<TOut>(Func<T, TOut> func, out TOut result, TimeSpan? requestTimeout = null)
        {
            // Assigned before the early returns, because the out parameter must hold a value on
            // every path.
            result = default(TOut);

            if (func == null)
                return false;

            var context = GetChannel();
            if (context == null)
                return false;

            SetChannelTimeout(requestTimeout, context);

            try
            {
                result = func(context.Channel);
                IsOk = true;
                return true;
            }
            catch (Exception)
            {
                // The exception is neither wrapped nor rethrown; the caller only sees false and
                // the default result.
                IsOk = false;
                return false;
            }
            finally
            {
                CloseChannel(context);
            }
        }

        /// <summary>
        /// Вызов метода сервис-провайдера.
        /// </summary>
        /// <param name="action">Действие вызова метода сервис-провайдера</param>
        /// <param name="requestTimeout">Таймаут запроса для вызова</param>
        public void Request(Action<T> action, TimeSpan? requestTimeout = null)
        {
            if (action == null)
                return;

            var context = GetChannel();
            if (context == null)
                return;

            SetChannelTimeout(requestTimeout, context);

            try
            {
                action(context.Channel);
                IsOk = true;
            }
            catch (Exception exception)
            {
                IsOk = false;
                // Same wrapping as the generic Request; the channel is still closed in finally.
                throw _channelFactory.WrapException(exception);
            }
            finally
            {
                CloseChannel(context);
            }
        }

        /// <summary>
        /// Вызов метода сервис-провайдера.
        /// </summary>
        /// <param name="action">Действие вызова метода сервис-провайдера</param>
        /// <param name="requestTimeout">Таймаут запроса для вызова</param>
        /// <returns>True, если вызов прошел успешно, False иначе</returns>
        public bool TryRequest(Action<T> action, TimeSpan? requestTimeout = null)
        {
            // A null action returns false without touching IsOk or creating a channel.
            if (action == null)
                return false;

            var context = GetChannel();
            if (context == null)
                return false;

            SetChannelTimeout(requestTimeout, context);

            try
            {
                action(context.Channel);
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
                CloseChannel(context);
            }
        }

        private ChannelContext GetChannel()
        {
            // Only the current thread adds under its own id. Two overlapping calls on one thread
            // share a single context, because GetOrAdd returns the existing entry.
            int threadId = Thread.CurrentThread.ManagedThreadId;
            return _channels.GetOrAdd(threadId, tId => new ChannelContext(tId, _channelFactory.CreateChannel()));
        }

        private void CloseChannel(ChannelContext context)
        {
            int threadId = context.ThreadId;
            ChannelContext removed;
            // If the entry is already gone, the context that was passed in is closed instead, so
            // its channel is still released.
            if (_channels.TryRemove(threadId, out removed))
                context = removed;
            // Channels that do not implement IClientChannel yield null and are skipped by the
            // overload below.
            CloseChannel(context.Channel as IClientChannel);
        }

        private static void CloseChannel(IClientChannel channel)
        {
            if (channel == null)
                return;

            try
            {
                // A faulted WCF channel throws on Close, so it is aborted instead. Any remaining
                // exceptions are swallowed so that cleanup never replaces the request's own
                // result.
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
                // операция над закрытым дескриптором
            }
        }

        /// <summary>
        /// Установка таймаута запроса для текущего канала
        /// </summary>
        /// <param name="requestTimeout">Таймаут запроса</param>
        private void SetChannelTimeout(TimeSpan? requestTimeout, ChannelContext channel)
        {
            // Only IClientChannel exposes OperationTimeout; other channels keep their settings.
            var client = channel.Channel as IClientChannel;
            if (client == null)
                return;

            var timeout = GetTimeout(requestTimeout);

            if (timeout.HasValue)
            {
                client.OperationTimeout = timeout.Value;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The per-request value wins over the default. For example, 5 s and a default of 30 s
        /// gives 5 s; null and 30 s gives 30 s; both null gives null.
        /// </summary>
        private TimeSpan? GetTimeout(TimeSpan? requestTimeout)
        {
            if (requestTimeout.HasValue)
                return requestTimeout.Value;

            if (_defaultOperationTimeout.HasValue)
                return _defaultOperationTimeout.Value;

            return null;
        }

        #endregion

        #region nested types

        /// <summary>
        /// Pairs a channel with the thread id it was created under, so CloseChannel can find the
        /// dictionary key to remove.
        /// </summary>
        private class ChannelContext
        {
            #region Properties

            public T Channel { get; private set; }
            public int ThreadId { get; private set; }
            
            #endregion

            #region Методы

            public ChannelContext(int threadId, T channel)
            {
                // A factory that returns null makes GetOrAdd throw from here, before the request's
                // try block. That exception is neither wrapped nor recorded in IsOk.
                if (channel == null) throw new ArgumentNullException(nameof(channel));

                Channel = channel;
                ThreadId = threadId;
            }

            #endregion
        }

        #endregion
    }
}
