/*
 * Pairs a unit id with the id of the icon set it uses; both fields are fixed at construction and
 * written by IconSettingWriter.
 */
using System;

namespace Scout.Plugins.Core.Client.Settings.IconSettings
{
    public class UnitIconSetMap
    {
        #region Constructors

        public UnitIconSetMap(Int32 unitId, Guid unitIconSetId)
        {
            _unitId = unitId;
            _unitIconSetId = unitIconSetId;
        }

        #endregion

        #region Properties

        private readonly Int32 _unitId;

        public Int32 UnitId
        {
            get { return _unitId; }
        }

        private readonly Guid _unitIconSetId;

        public Guid UnitIconSetId
        {
            get { return _unitIconSetId; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Both fields are readonly value types, so the memberwise copy is fully independent of the
        /// original.
        /// </summary>
        public UnitIconSetMap Clone()
        {
            return (UnitIconSetMap) MemberwiseClone();
        }

        #endregion
    }
}
