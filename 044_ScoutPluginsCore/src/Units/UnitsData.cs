/*
 * Defines the data shapes for units. These are a full unit record with its terminal and type, a
 * lighter preview record, the unit ids held in a scope, and unit counts per scope and per
 * position. Only UnitDto has behaviour: Clone builds a new instance from its fields and can also
 * copy the terminal.
 */
using System;
using Scout.Plugins.Core.Scopes;
using Scout.Plugins.Core.Terminals;

namespace Scout.Plugins.Core.Units
{
    public class ScopeUnitsDto
    {
        public String Name { get; set; }
        public Int32 ScopeId { get; set; }
        /// <summary>
        /// Carries unit ids only, not UnitDto objects.
        /// </summary>
        public Int32[] UnitIds { get; set; }
    }

    public class UnitDto
    {
        public Int32 UnitId { get; set; }
        public String Name { get; set; }
        public String GarageNumber { get; set; }
        public String StateNumber { get; set; }
        public String Description { get; set; }
        public String Model { get; set; }
        /// <summary>
        /// Nullable, unlike the other Int32 ids here, and stored apart from UnitType below; nothing
        /// in this class keeps the two in agreement.
        /// </summary>
        public Int32? UnitTypeId { get; set; }
        public String Brand { get; set; }
        public String VinNumber { get; set; }
        public String Registration { get; set; }
        public String Year { get; set; }
        public String Color { get; set; }
        public String Owner { get; set; }
        public Int32 CompanyId { get; set; }
        public String OlsonId { get; set; }
        public String Power { get; set; }

        public TerminalDto Terminal { get; set; }
        public UnitTypeDto UnitType { get; set; }

        public PositionRole Role { get; set; }

        /// <summary>
        /// Returns a new UnitDto with every property carried over. UnitType is a class, so the copy
        /// shares the same UnitTypeDto instance, and changes made through either object show in
        /// both.
        /// </summary>
        public UnitDto Clone(Boolean cloneTerminal)
        {
            // Terminal becomes null when cloneTerminal is false or the source has no terminal. For
            // example, Clone(true) on a unit whose Terminal is null still gives null. Otherwise
            // the copy gets Terminal.Clone(false).
            return new UnitDto
            {
                Brand = this.Brand,
                Terminal = this.Terminal == null || !cloneTerminal ? null : this.Terminal.Clone(false),
                Model = this.Model,
                Description = this.Description,
                Name = this.Name,
                UnitTypeId = this.UnitTypeId,
                Color = this.Color,
                CompanyId = this.CompanyId,
                GarageNumber = this.GarageNumber,
                Owner = this.Owner,
                Registration = this.Registration,
                StateNumber = this.StateNumber,
                UnitId = this.UnitId,
                UnitType = this.UnitType,
                VinNumber = this.VinNumber,
                Year = this.Year,
                Role = this.Role,
                OlsonId = this.OlsonId,
                Power = this.Power,
            };
        }
    }

    public class UnitPreviewDto
    {
        public Int32 UnitId { get; set; }
        /// <summary>
        /// Named UnitName here but Name in UnitDto, so code that maps one to the other has to
        /// rename it.
        /// </summary>
        public String UnitName { get; set; }
        public String StateNumber { get; set; }
        public String Description { get; set; }
        public String Owner { get; set; }

        public UnitTypeDto UnitType { get; set; }
    }

    public class UnitPreviewDtoCollection
    {
        public UnitPreviewDto[] Units { get; set; }
    }

    public class PositionUnitsInfo
    {
        public Int32 PositionId { get; set; }
        public Int32 UnitsCount { get; set; }
    }

    public class ScopeUnitsInfo
    {
        public Int32 ScopeId { get; set; }
        public Int32 UnitsCount { get; set; }
    }

    /// <summary>
    /// Puts the scope-level and position-level counts in one object; each entry pairs an id with
    /// its units count.
    /// </summary>
    public class UnitsCountInfo
    {
        public ScopeUnitsInfo[] ScopeUnits { get; set; }
        public PositionUnitsInfo[] PositionUnits { get; set; }
    }
}
