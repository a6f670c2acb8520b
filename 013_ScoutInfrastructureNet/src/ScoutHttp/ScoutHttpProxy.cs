using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Collections.Generic;
using Scout.Infrastructure.Logging;
using Scout.Infrastructure.Serialization;

namespace Scout.Infrastructure.Net.ScoutHttp
{
    /// <summary>
    /// Класс для обращения к серверу а работы с телом запросов/ответов
    /// </summary>
    public class ScoutHttpProxy
    {
        /// <summary>
        /// Соединение с сервером
        /// </summary>
        public ScoutHttpConnection Connection => _requestProcessor.Connection;

        /// <summary>
        /// Таймаут запроса
        /// </summary>
        public TimeSpan? Timeout
        {
            get => _requestProcessor.Timeout;
            set => _requestProcessor.Timeout = value;
        }

        /// <summary>
        /// Sent only with requests that have a body; requests without a body pass a null content
        /// type.
        /// </summary>
        private const string ContentType = "application/json; charset=utf-8";

        #region Constructor

        /// <summary>
        /// Инициализирует новый экземпляр прокси
        /// </summary>
        /// <param name="connection">Соединение с http сервером</param>
        /// <param name="uri">относительный путь для идентификации объекта</param>
        /// <param name="isLoginner">Признак того, что идет авторизация</param>
        public ScoutHttpProxy(ScoutHttpConnection connection, string uri, bool isLoginner = false)
        {
            _requestProcessor = new ScoutHttpSocket(connection, uri, isLoginner);
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Empty or missing data gives default(T), which is null for reference types and zero for
        /// value types, without an error.
        /// </summary>
        private T Deserialize<T>(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                return default(T);
            }

            try
            {
                var type = typeof(T);
                // A registered custom serializer for exactly this type takes priority over JSON;
                // derived types are not matched.
                if (_customSerializations.ContainsKey(type))
                {
                    var serializer = _customSerializations[type] as IScoutHttpCustomSerializer<T>;
                    // If the registered entry does not implement the interface for T, plain JSON
                    // is used instead.
                    if (serializer != null)
                    {
                        return serializer.Deserialize(data);
                    }
                }

                using (var stream = new MemoryStream(data))
                {
                    return (T)new DataContractJsonSerializer(typeof(T)).ReadObject(stream);
                }
            }
            catch (IOException ex)
            {
                LogManager.ExceptionLog.ErrorException(ex);
                return default(T);
            }
            catch (SerializationException ex)
            {
                LogManager.ExceptionLog.ErrorException(ex);
                throw;
            }
            catch (Exception ex)
            {
                LogManager.ExceptionLog.ErrorException(ex);
                throw;
            }
        }

        private byte[] Serialize<T>(T data)
        {
            // A null input gives a null body, so the request is sent without content.
            if (data == null)
            {
                return null;
            }

            try
            {
                var type = typeof(T);

                if (_customSerializations.ContainsKey(type))
                {
                    var serializer = _customSerializations[type] as IScoutHttpCustomSerializer<T>;
                    if (serializer != null)
                    {
                        return serializer.Serialize(data);
                    }
                }

                var jsonSerializer = new DataContractJsonSerializer(type);
                using (var stream = new MemoryStream())
                {
                    jsonSerializer.WriteObject(stream, data);
                    return stream.ToArray();
                }
            }
            catch (IOException ex)
            {
                LogManager.ExceptionLog.ErrorException(ex);
                return null;
            }
            catch (SerializationException ex)
            {
                LogManager.ExceptionLog.ErrorException(ex);
                throw;
            }
            catch (Exception ex)
            {
                LogManager.ExceptionLog.ErrorException(ex);
                throw;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Deserializer custom data by predefined mapping
        /// </summary>
        /// <typeparam name="TOut">Type of output data</typeparam>
        /// <param name="uri">относительный путь для идентификации объекта</param>
        /// <returns>Адрес результата запроса</returns>
        public TOut Get<TOut>(string uri)
        {
            // A GET carries no body and no content type.
            var data = _requestProcessor.SendData(uri, "GET", null, null);

            var result = Deserialize<TOut>(data);
            // This cast does nothing, since result already has type TOut.
            return result;
        }

        /// <summary>
        /// POST запрос. Отправка данных
        /// </summary>
        /// <typeparam name="TIn">тип отправляемых данных</typeparam>
        /// <param name="input">данные</param>
        /// <param name="uri">относительный путь для идентификации объекта</param>
        public void Post<TIn>(TIn input, string uri)
        {
            var requestData = Serialize(input);

            _requestProcessor.SendData(uri, "POST", requestData, ContentType);
        }

        /// <summary>
        /// Сериализовать custom data по предустановленному map 
        /// </summary>
        /// <typeparam name="TIn">Type of input data</typeparam>
        /// <typeparam name="TOut">Type of output data</typeparam>
        /// <param name="input">Данные</param>
        /// <param name="uri">относительный путь для идентификации объекта</param>
        /// <returns>Результат выполнения запроса</returns>
        public TOut Post<TIn, TOut>(TIn input, string uri)
        {
            var requestData = Serialize(input);

            var data = _requestProcessor.SendData(uri, "POST", requestData, ContentType);

            var result = Deserialize<TOut>(data);
            return result;
        }

        /// <summary>
        /// POST to the service's own address, with no method path.
        /// </summary>
        public TOut Post<TIn, TOut>(TIn input)
        {
            return Post<TIn, TOut>(input, string.Empty);
        }

        /// <summary>
        /// PUT запрос. Отправка данных
        /// </summary>
        /// <typeparam name="TIn">тип отправляемых данных</typeparam>
        /// <param name="input">данные</param>
        /// <param name="uri">относительный путь для идентификации объекта</param>
        public void Put<TIn>(TIn input, string uri)
        {
            var requestData = Serialize(input);

            _requestProcessor.SendData(uri, "PUT", requestData, ContentType);
        }

        /// <summary>
        /// Сериализовать custom data по предустановленному map 
        /// </summary>
        /// <typeparam name="TIn">Type of input data</typeparam>
        /// <typeparam name="TOut">Type of output data</typeparam>
        /// <param name="input">Данные</param>
        /// <param name="uri">относительный путь для идентификации объекта</param>
        /// <returns>Результат выполнения запроса</returns>
        public TOut Put<TIn, TOut>(TIn input, string uri)
        {
            var requestData = Serialize(input);

            var data = _requestProcessor.SendData(uri, "PUT", requestData, ContentType);

            var result = Deserialize<TOut>(data);
            return result;
        }

        /// <summary>
        /// PUT to the service's own address, with no method path.
        /// </summary>
        public TOut Put<TIn, TOut>(TIn input)
        {
            return Put<TIn, TOut>(input, string.Empty);
        }

        /// <summary>
        /// Сериализовать custom data по предустановленному map 
        /// </summary>
        /// <typeparam name="TIn">Type of input data</typeparam>
        /// <typeparam name="TOut">Type of output data</typeparam>
        /// <param name="input">Данные</param>
        /// <param name="uri">относительный путь для идентификации объекта</param>
        /// <param name="timeout">Таймаут выполнения запроса</param>
        /// <returns>Результат выполнения запроса</returns>
        public TOut Put<TIn, TOut>(TIn input, string uri, TimeSpan timeout)
        {
            var requestData = Serialize(input);

            // The timeout applies to this request only, unlike the Timeout property.
            var data = _requestProcessor.SendData(uri, "PUT", requestData, ContentType, timeout);

            var result = Deserialize<TOut>(data);
            return result;
        }

        /// <summary>
        /// DELETE запрос, удаление объекта
        /// </summary>
        /// <param name="uri">относительный путь для идентификации объекта</param>
        public void Delete(string uri)
        {
            _requestProcessor.SendData(uri, "DELETE", null, null);
        }

        /// <summary>
        /// DELETE запрос, удаление объекта
        /// </summary>
        /// <typeparam name="TIn">тип данных, для передачи заголовка объекта</typeparam>
        /// <param name="input">Заголовоке объекта</param>
        /// <param name="uri">относительный путь для идентификации объекта</param>
        public void Delete<TIn>(TIn input, string uri)
        {
            var requestData = Serialize(input);

            _requestProcessor.SendData(uri, "DELETE", requestData, ContentType);
        }

        /// <summary>
        /// Сериализовать custom data по предустановленному map 
        /// </summary>
        /// <typeparam name="TOut">Type of output data</typeparam>
        /// <param name="uri">относительный путь для идентификации объекта</param>
        public TOut Delete<TOut>(string uri)
        {
            var data = _requestProcessor.SendData(uri, "DELETE", null, null);

            var result = Deserialize<TOut>(data);
            return result;
        }

        /// <summary>
        /// Сериализовать custom data по предустановленному map 
        /// </summary>
        /// <typeparam name="TIn">Type of input data</typeparam>
        /// <typeparam name="TOut">Type of output data</typeparam>
        /// <param name="input">Данные</param>
        /// <param name="uri">относительный путь для идентификации объекта</param>
        /// <returns>Результат выполнения запроса</returns>
        public TOut Delete<TIn, TOut>(TIn input, string uri)
        {
            var requestData = Serialize(input);

            var data = _requestProcessor.SendData(uri, "DELETE", requestData, ContentType);

            var result = Deserialize<TOut>(data);
            return result;
        }

        #endregion

        #region Custom serialization

        /// <summary>
        /// Сериализация клаасса вручную 
        /// </summary>
        /// <typeparam name="T">Тип класса</typeparam>
        /// <param name="writer">Сериализатор</param>
        /// <param name="reader">Объект десериализации</param>
        public void RegisterCustomSerialization<T>(ICustomWriter<T> writer, ICustomReader<T> reader)
        {
            var serialization = new CustomSerialization<T>(writer, reader);
            if (_customSerializations.ContainsKey(serialization.Type))
            {
                return;
            }

            _customSerializations[serialization.Type] = serialization;
        }

        /// <summary>
        /// Сериализация клаасса вручную 
        /// </summary>
        /// <typeparam name="T">Тип класса</typeparam>
        /// <param name="reader">Объект десериализации</param>
        /// <param name="writer">Сериализатор</param>
        public void RegisterCustomSerialization<T>(ICustomReader<T> reader, ICustomWriter<T> writer)
        {
            var serialization = new CustomSerialization<T>(writer, reader);
            if (_customSerializations.ContainsKey(serialization.Type))
            {
                return;
            }

            _customSerializations[serialization.Type] = serialization;
        }

        /// <summary>
        /// Сериализация клаасса вручную 
        /// </summary>
        /// <typeparam name="T">Тип класса</typeparam>
        /// <param name="serializer">Сериализатор/декодер</param>
        public void RegisterCustomSerialization<T>(IScoutHttpCustomSerializer<T> serializer)
        {
            var serialization = new ExternalCustomSerialization<T>(serializer);
            if (_customSerializations.ContainsKey(serialization.Type))
            {
                return;
            }

            _customSerializations[serialization.Type] = serialization;
        }
        #endregion

        #region Private and protected fields

        private readonly ScoutHttpSocket _requestProcessor;

        /// <summary>
        /// Keyed by the exact type; access is not locked, so registering while requests run on
        /// other threads is not synchronized.
        /// </summary>
        private readonly Dictionary<Type, CustomSerialization> _customSerializations = new Dictionary<Type, CustomSerialization>();

        private abstract class CustomSerialization
        {
            public Type Type { get; }

            protected CustomSerialization(Type type)
            {
                Type = type;
            }
        }

        private sealed class ExternalCustomSerialization<T> : CustomSerialization, IScoutHttpCustomSerializer<T>
        {
            private readonly IScoutHttpCustomSerializer<T> _externalSerializer;

            public ExternalCustomSerialization(IScoutHttpCustomSerializer<T> externalSerializer)
                : base(typeof(T))
            {
                _externalSerializer = externalSerializer;
            }

            public byte[] Serialize(T data)
            {
                // A null external serializer yields a null body and a default(T) result.
                return _externalSerializer?.Serialize(data);
            }

            public T Deserialize(byte[] bytes)
            {
                return _externalSerializer != null ? _externalSerializer.Deserialize(bytes) : default(T);
            }
        }

        private sealed class CustomSerialization<T>
            : CustomSerialization
            , IScoutHttpCustomSerializer<T>
        {
            private readonly ICustomWriter<T> _binarySerializer;
            private readonly ICustomReader<T> _binaryDeserializer;

            public CustomSerialization(ICustomWriter<T> binarySerializer, ICustomReader<T> binaryDesrializer)
                : base(typeof(T))
            {
                _binarySerializer = binarySerializer;
                _binaryDeserializer = binaryDesrializer;
            }

            public byte[] Serialize(T data)
            {
                var serialized = CustomSerializer.Instance.Serialize(_binarySerializer, data);
                if (serialized == null)
                {
                    return null;
                }

                // The binary form travels as a Base64 string wrapped in a JSON string literal,
                // quotes included.
                var serializedString = serialized.ToBase64String();

                using (var stream = new MemoryStream())
                {
                    new DataContractJsonSerializer(typeof(string)).WriteObject(stream, serializedString);
                    return stream.ToArray();
                }
            }

            public T Deserialize(byte[] bytes)
            {
                // The bytes are decoded as UTF-8 and passed on unchanged, so the response text
                // must already be what FromBase64String accepts.
                var serializedString = Encoding.UTF8.GetString(bytes);
                var serialized = SerializedObject.FromBase64String(serializedString);

                return CustomSerializer.Instance.Deserialize(_binaryDeserializer, serialized);
            }
        }
        #endregion
    }
}
