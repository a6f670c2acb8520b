/*
 * Describes the city-guide maps a user can choose from as data-contract objects: one map file, or
 * an atlas that holds a list of files. Map.SetSetting lists these items and Map.ChangeMap sends
 * them to the control. Availability is checked on disk at each read: the single file must exist,
 * or for an atlas every listed file must exist.
 */
namespace Scout.Explorer.Maps.CityGuideMap.Model
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Runtime.Serialization;
    using Scout.Plugins.Map.Client.Map;

    [DataContract]
    public class CityGuideMapItem : IMapItem
    {
        private string _fileName;
        private Guid _id;
        private string _name;

        [DataMember]
        public string FileName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._fileName; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._fileName = value; }
        }

        [DataMember]
        public Guid Id
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._id; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._id = value; }
        }

        [DataMember]
        public string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._name; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._name = value; }
        }

        /// <summary>
        /// Not a data member, so it is computed on each read and never stored; a null or missing
        /// path gives false.
        /// </summary>
        public virtual bool IsAvailable
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return File.Exists(this.FileName); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CityGuideMapItem(string id)
        {
            // The single argument serves as both display name and path, so new
            // CityGuideMapItem(@"maps\a.map") shows "maps\a.map" and opens that file.
            Name = id;
            FileName = id;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CityGuideMapItem(string id, string fileName)
        {
            // Here the first argument becomes the display name and the second the path.
            Name = id;
            FileName = fileName;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CityGuideMapItem(string id, string name, string fileName)
        {
            // The name comes from the name argument, and the path comes from fileName.
            Name = name;
            FileName = fileName;
        }
    }

    [DataContract]
    public class CityGuideMapAtlasItem : CityGuideMapItem
    {
        /// <summary>
        /// If this object is read back by DataContractSerializer, which skips constructors, this
        /// list comes only from the stored data.
        /// </summary>
        private List<string> _fileNames;

        [DataMember]
        public List<string> FileNames
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _fileNames; }
            // Only constructors and deserialization replace the list; other code changes its
            // contents in place.
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { _fileNames = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CityGuideMapAtlasItem(string id) : base(id)
        {
            // Every constructor starts the atlas with an empty file list.
            FileNames = new List<string>();
        }

        /// <summary>
        /// This calls the base (id, name, fileName) constructor with no file name, so Name becomes
        /// the name argument and the atlas files are kept in FileNames.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CityGuideMapAtlasItem(string id, string name) : base(id, name, null)
        {
            FileNames = new List<string>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CityGuideMapAtlasItem(string id, string name, string fileName) : base(id, name, fileName)
        {
            FileNames = new List<string>();
        }

        public override bool IsAvailable
        {
            // All returns true for an empty list, so a new atlas with no files counts as
            // available; one missing file out of three makes it unavailable.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.FileNames.All(File.Exists); }
        }
    }
}
