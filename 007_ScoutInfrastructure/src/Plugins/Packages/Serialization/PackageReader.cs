/*
 * Deserializes plugin package messages from a DeserializationStream, with one explicit
 * ICustomReader implementation per type: single and batched package requests, package DTOs with
 * their assemblies, extension-to-package maps, and extension info singly or as a collection. Most
 * top-level reads wrap a private helper in ReadNullableClass. The ExtensionPackagesInfoCollection
 * read instead calls its helper directly, matching PackageWriter, which writes that collection
 * without a nullable wrapper. Helpers nest: a request batch reads an array of requests, and a
 * PackageDto reads an array of AssemblyDto.
 */
using Scout.Infrastructure.Plugins.Extensions;
using Scout.Infrastructure.Serialization;

namespace Scout.Infrastructure.Plugins.Packages.Serialization
{
    public class PackageReader : ICustomReader<ExtensionPackageRequest>,
                                 ICustomReader<ExtensionPackagesRequest>,
                                 ICustomReader<PackageDto>,
                                 ICustomReader<ExtensionPackagesInfoCollection>,
                                 ICustomReader<ExtensionInfoCollection>,
                                 ICustomReader<ExtensionInfo>
    {
        ExtensionPackageRequest ICustomReader<ExtensionPackageRequest>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadPackageRequest);
        }

        ExtensionPackagesRequest ICustomReader<ExtensionPackagesRequest>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadExtensionPackagesRequest);
        }

        PackageDto ICustomReader<PackageDto>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadPackageDto);
        }

        ExtensionPackagesInfoCollection ICustomReader<ExtensionPackagesInfoCollection>.Read(DeserializationStream stream)
        {
            // No nullable wrapper here, because PackageWriter writes this collection's array
            // straight to the stream and substitutes an empty collection for null; adding a
            // wrapper on only one side would misread the stream.
            return ReadExtensionPackagesInfoCollection(stream);
        }

        ExtensionInfoCollection ICustomReader<ExtensionInfoCollection>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadExtensionInfoCollection);
        }

        ExtensionInfo ICustomReader<ExtensionInfo>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadExtensionInfo);
        }

        private ExtensionPackagesInfoCollection ReadExtensionPackagesInfoCollection(DeserializationStream stream)
        {
            // The array itself is read in nullable form, matching WriteNullableArray in
            // PackageWriter.
            var extensionPackagesInfos = stream.ReadNullableArray(ReadExtensionPackagesInfo);
            return new ExtensionPackagesInfoCollection() { ExtensionPackagesInfos = extensionPackagesInfos };
        }

        private ExtensionInfoCollection ReadExtensionInfoCollection(DeserializationStream stream)
        {
            var extensionInfos = stream.ReadNullableArray(ReadExtensionInfo);
            return new ExtensionInfoCollection { ExtensionInfos = extensionInfos };
        }

        private static ExtensionPackagesRequest ReadExtensionPackagesRequest(DeserializationStream stream)
        {
            var extensionPackageRequest = stream.ReadNullableArray(ReadPackageRequest);
            return new ExtensionPackagesRequest { Requests = extensionPackageRequest };
        }

        private static ExtensionPackageRequest ReadPackageRequest(DeserializationStream stream)
        {
            var packageId = stream.ReadScoutId();
            var extensionId = stream.ReadScoutId();
            return new ExtensionPackageRequest(packageId, extensionId);
        }

        /// <summary>
        /// Public, unlike the other helpers, so it can be called directly on a PackageReader.
        /// </summary>
        public ExtensionPackagesInfo ReadExtensionPackagesInfo(DeserializationStream stream)
        {
            var extensionId = stream.ReadScoutId();
            // Package ids use the plain ReadArray form, matching the WriteArray call in
            // PackageWriter.WriteExtensionPackageId, which writes an empty array in place of null.
            var packagesIds = stream.ReadArray(stream.ReadScoutId);
            return new ExtensionPackagesInfo { ExtensionId = extensionId, PackagesIds = packagesIds };
        }

        private static PackageDto ReadPackageDto(DeserializationStream stream)
        {
            // Initializer assignments run in order, so this mirrors PackageWriter.WritePackageDto:
            // Name, Title, Description, PackageId, ExtensionId, TargetApplication, then the
            // nullable AssemblyDto array.
            var packageData = new PackageDto
            {
                Name = stream.ReadString(),
                Title = stream.ReadString(),
                Description = stream.ReadString(),
                PackageId = stream.ReadScoutId(),
                ExtensionId = stream.ReadScoutId(),
                TargetApplication = stream.ReadGuid(),
                Assemblies = stream.ReadNullableArray(ReadAssemblyDto)
            };
            return packageData;
        }

        private static AssemblyDto ReadAssemblyDto(DeserializationStream stream)
        {
            // Mirrors WriteAssemblyDto: raw file bytes, Name, a plain string array of plugin class
            // names, then FullName.
            var assemblyDto = new AssemblyDto
            {
                File = stream.ReadByteArray(),
                Name = stream.ReadString(),
                PluginClassNames = stream.ReadArray(stream.ReadString),
                FullName = stream.ReadString(),
            };
            return assemblyDto;
        }

        private static ExtensionInfo ReadExtensionInfo(DeserializationStream stream)
        {
            // Same four-field order as ExtensionsReader and both WriteExtensionInfo methods: Id,
            // Name, Title, Description.
            var id = stream.ReadScoutId();
            var name = stream.ReadString();
            var title = stream.ReadString();
            var description = stream.ReadString();
            return new ExtensionInfo { Id = id, Name = name, Title = title, Description = description };
        }
    }
}
