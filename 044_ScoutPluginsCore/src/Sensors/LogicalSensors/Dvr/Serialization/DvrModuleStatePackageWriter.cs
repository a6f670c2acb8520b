/*
 * Serializes a DVR module state package by passing it to a nullable, versioned write helper with
 * version 1 and a callback that writes the four fields.
 */
namespace Scout.Plugins.Core.Sensors.LogicalSensors.Dvr.Serialization
{
    using Infrastructure.Serialization;

    public class DvrModuleStatePackageWriter : ICustomWriter<DvrModuleStatePackage>
    {
        #region Constants

        /// <summary>
        /// Must match a case in the reader's version switch, or reading the data back throws.
        /// </summary>
        private const byte Version = 1;

        #endregion

        void ICustomWriter<DvrModuleStatePackage>.Write(SerializationStream stream, DvrModuleStatePackage data)
        {
            stream.WriteNullableClassWithVersion<DvrModuleStatePackage>(data, Version, this.WriteDvrModuleStatePackage);
        }

        private void WriteDvrModuleStatePackage(SerializationStream stream, DvrModuleStatePackage data)
        {
            stream.Write((uint)data.Status);
            stream.Write((uint)data.Error);
            stream.Write(data.IntCardUsage);
            stream.Write(data.ExtCardUsage);
        }
    }
}
