/*
 * Serializes plugin package messages to a SerializationStream, with one explicit ICustomWriter
 * implementation per type: single and batched package requests, package DTOs with their
 * assemblies, extension-to-package maps, and extension info singly or as a collection. Most
 * top-level writes wrap a private static helper in WriteNullableClass. The
 * ExtensionPackagesInfoCollection write instead replaces null with an empty collection and writes
 * its array directly. The DTO, assembly and extension-info helpers write fields in the order
 * PackageReader reads them, and several helpers substitute empty arrays for null ones.
 */
using Scout.Infrastructure.Plugins.Extensions;
using Scout.Infrastructure.Serialization;

namespace Scout.Infrastructure.Plugins.Packages.Serialization
{
    public class PackageWriter : ICustomWriter<ExtensionPackageRequest>,
                                 ICustomWriter<ExtensionPackagesRequest>,
                                 ICustomWriter<PackageDto>,
                                 ICustomWriter<ExtensionPackagesInfoCollection>,
                                 ICustomWriter<ExtensionInfoCollection>,
                                 ICustomWriter<ExtensionInfo>
    {
        void ICustomWriter<ExtensionPackageRequest>.Write(SerializationStream stream, ExtensionPackageRequest data)
        {
            stream.WriteNullableClass(data, WritePackageRequest);
        }

        void ICustomWriter<ExtensionPackagesRequest>.Write(SerializationStream stream, ExtensionPackagesRequest data)
        {
            stream.WriteNullableClass(data, WriteExtensionPackagesRequest);
        }

        void ICustomWriter<PackageDto>.Write(SerializationStream stream, PackageDto data)
        {
            stream.WriteNullableClass(data, WritePackageDto);
        }

        void ICustomWriter<ExtensionInfoCollection>.Write(SerializationStream stream, ExtensionInfoCollection data)
        {
            stream.WriteNullableClass(data, WriteExtensionCollection);
        }

        void ICustomWriter<ExtensionInfo>.Write(SerializationStream stream, ExtensionInfo data)
        {
            stream.WriteNullableClass(data, WriteExtensionInfo);
        }

        void ICustomWriter<ExtensionPackagesInfoCollection>.Write(SerializationStream stream,
                                                                  ExtensionPackagesInfoCollection data)
        {
            // With no nullable wrapper for this type, null must still produce something
            // PackageReader can read, so it becomes a collection holding zero entries.
            var extensionInfo = data ?? new ExtensionPackagesInfoCollection()
            {
                ExtensionPackagesInfos = new ExtensionPackagesInfo[0]
            };
            WriteExtensionPackagesInfoCollection(stream, extensionInfo);
        }

        private static void WriteExtensionPackagesInfoCollection(SerializationStream stream, ExtensionPackagesInfoCollection data)
        {
            stream.WriteNullableArray(data.ExtensionPackagesInfos, WriteExtensionPackageId);
        }

        private static void WriteExtensionCollection(SerializationStream stream, ExtensionInfoCollection collection)
        {
            // A null ExtensionInfos array is written as zero elements.
            stream.WriteNullableArray((collection.ExtensionInfos ?? new ExtensionInfo[0]), WriteExtensionInfo);
        }

        private static void WriteExtensionPackagesRequest(SerializationStream stream, ExtensionPackagesRequest request)
        {
            stream.WriteNullableArray(request.Requests, WritePackageRequest);
        }

        private static void WriteExtensionPackageId(SerializationStream stream, ExtensionPackagesInfo data)
        {
            stream.Write(data.ExtensionId);
            // The id comes first, then the package ids in the plain WriteArray form that
            // ReadExtensionPackagesInfo reads with ReadArray; a null list is written as empty.
            stream.WriteArray((data.PackagesIds ?? new ScoutId[0]), stream.Write);
        }

        private static void WriteExtensionInfo(SerializationStream stream, ExtensionInfo extensionInfo)
        {
            // Same four-field order as ExtensionsWriter and both readers.
            stream.Write(extensionInfo.Id);
            stream.Write(extensionInfo.Name);
            stream.Write(extensionInfo.Title);
            stream.Write(extensionInfo.Description);
        }

        private static void WritePackageRequest(SerializationStream stream, ExtensionPackageRequest data)
        {
            stream.Write(data.ExtensionId);
            stream.Write(data.PackageId);
        }

        private static void WritePackageDto(SerializationStream stream, PackageDto data)
        {
            // Order read back by PackageReader.ReadPackageDto: Name, Title, Description,
            // PackageId, ExtensionId, TargetApplication, Assemblies.
            stream.Write(data.Name);
            stream.Write(data.Title);
            stream.Write(data.Description);
            stream.Write(data.PackageId);
            stream.Write(data.ExtensionId);
            stream.Write(data.TargetApplication);
            // A null Assemblies array goes out as zero elements.
            stream.WriteNullableArray((data.Assemblies ?? new AssemblyDto[0]), WriteAssemblyDto);
        }

        private static void WriteAssemblyDto(SerializationStream stream, AssemblyDto assemblyDto)
        {
            // Order read back by ReadAssemblyDto: file bytes, Name, plugin class names with null
            // written as empty, FullName.
            stream.Write(assemblyDto.File);
            stream.Write(assemblyDto.Name);
            stream.WriteArray((assemblyDto.PluginClassNames ?? new string[0]), stream.Write);
            stream.Write(assemblyDto.FullName);
        }
    }
}
