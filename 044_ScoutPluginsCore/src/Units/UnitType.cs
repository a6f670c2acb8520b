/*
 * Defines the unit type record, with its id, name and description, and an array wrapper for a list
 * of them.
 */
using System;

namespace Scout.Plugins.Core.Units
{
    public class UnitTypeDto
    {
        public Int32 UnitTypeId { get; set; }
        public String Name { get; set; }
        public String Description { get; set; }
    }

    public class UnitTypeDtoCollection
    {
        public UnitTypeDto[] UnitTypes { get; set; }
    }
}
