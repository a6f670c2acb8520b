/*
 * Turns a fuel-balance slice into a byte array and back by wrapping a MemoryStream in the
 * obsolete-format OlapWriter or OlapReader and handing it to the obsolete writer or reader held in
 * the two fields. Because only the Obsolete namespace is imported, those field types are the
 * obsolete classes and not the standard ones with the same names. Both directions return null
 * instead of throwing when the input is unusable, while a version mismatch in the payload comes
 * out as the reader's SerializationException.
 */
namespace Scout.Plugins.Core.Olap.Core.DataSlicing.IxvoZo.IxvozoConsumption.Serialization
{
    using System.IO;

    using Scout.Plugins.Core.Olap.DataSlicing;
    using Scout.Plugins.Core.Olap.Core.DataSlicing.IxvoZo.IxvozoConsumption.Serialization.Obsolete;
    using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;

    public class IxvozoConsumptionSliceSerializer : ISliceDataSerializer
    {
        /// <summary>
        /// Читает данные сливка.
        /// </summary>
        private readonly IxvozoConsumptionSliceReader _reader = new IxvozoConsumptionSliceReader();

        /// <summary>
        /// Записывает данные слепка.
        /// </summary>
        private readonly IxvozoConsumptionSliceWriter _writer = new IxvozoConsumptionSliceWriter();

        #region ISliceDataSerializer Members

        /// <summary>
        /// Сериализует данные слепка.
        /// </summary>
        /// <param name="sliceTimestamp">Временная метка слепка.</param>
        /// <param name="sliceData">Данные слепка.</param>
        /// <returns>Сериализованные данные.</returns>
        public byte[] SerializeSliceData(SliceTimestamp sliceTimestamp, ISliceData sliceData)
        {
            // Any other ISliceData type, or null, falls through the as cast and gives a null
            // result.
            var data = sliceData as IxvozoConsumptionSlice;
            if (data == null)
            {
                return null;
            }

            using (var stream = new MemoryStream())
            {
                using (var olapWriter = new OlapWriter(stream))
                {
                    this._writer.Write(olapWriter, sliceTimestamp, data);
                }

                // ToArray runs after the writer's using block has ended, and MemoryStream.ToArray
                // still returns the bytes even if disposing the writer closed the stream.
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Десериализует данные слепка.
        /// </summary>
        /// <param name="sliceTimestamp">Временная метка слепка.</param>
        /// <param name="data">Сериализованные данные.</param>
        /// <returns>Десериализованные данные слепка.</returns>
        public ISliceData DeserializeSliceData(SliceTimestamp sliceTimestamp, byte[] data)
        {
            if (data == null)
            {
                return null;
            }

            using (var stream = new MemoryStream(data))
            {
                using (var olapReader = new OlapReader(stream))
                {
                    return this._reader.Read(olapReader, sliceTimestamp);
                }
            }
        }
        #endregion
    }
}
