/*
 * Defines the items a user can choose as the Ingit map: a single map file, or an atlas that groups
 * several files. Both share a base that implements IMapItem. Items compare equal and hash by Name
 * alone, so lookups treat two items with the same Name as one.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Map.Client.Map;

namespace Scout.Explorer.Maps.IngitMap.Model
{
    public abstract class IngitBaseItem :
        IMapItem
    {
        public Guid Id { get; set; }
        public string Name { get; set; }

        /// <summary>所选中的地图和数据库文件是否匹配</summary>
        public bool IsAvailable { get; set; }

        protected IngitBaseItem(string id, string name)
        {
            Name = name;
        }

        /// <summary>
        /// With only one string argument, that string becomes the Name.
        /// </summary>
        protected IngitBaseItem(string id)
        {
            Name = id;
        }

        public override bool Equals(object obj)
        {
            IngitBaseItem other = obj as IngitBaseItem;
            if (other == null)
                return false;
            // Only Name is compared, so an IngitMapItem and an IngitAtlasItem with the same Name
            // are equal.
            return other.Name == Name;
        }

        public override int GetHashCode()
        {
            return Name.GetHashCode();
        }
    }

    /// <summary>
    ///     地图
    /// </summary>
    public class IngitMapItem : IngitBaseItem
    {
        public IngitMapItem(string id, string fileName)
            : base(id)
        {
            FileName = fileName;
        }

        public IngitMapItem(string id, string name, string fileName)
            : base(id, name)
        {
            FileName = fileName;
        }

        public string FileName { get; set; }
    }

    /// <summary>
    ///     地图集
    /// </summary>
    public class IngitAtlasItem : IngitBaseItem
    {
        /// <summary>
        /// ChangeMap adds these files to the control one by one in list order. The setter is
        /// private, so callers fill the existing list instead of replacing it.
        /// </summary>
        public List<string> FileNames { get; private set; }

        public IngitAtlasItem(string id)
            : base(id)
        {
            FileNames = new List<string>();
        }

        public IngitAtlasItem(string id, string name)
            : base(id, name)
        {
            FileNames = new List<string>();
        }
    }
}
