/*
 * Root data entity that maps a fault code reported by equipment of a given model to a system
 * Defect, so each record is an (equipment model, equipment bad code, defect) triple. List queries
 * go through EquipFaultAndDefectCriteria, named in ConditionQueryType. Both references are
 * non-nullable double ids, each paired with an entity property registered against that id.
 */
using System;
using CYVIVO.Core.Equipments;
using CYVIVO.Defects;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Elec.MES.EquipFaults
{
    /// <summary>
    /// 设备故障与系统缺陷对应关系：设备型号下的设备不良代码对应的缺陷
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(EquipFaultAndDefectCriteria))]
    [Label("设备故障与系统缺陷对应关系")]
    public class EquipFaultAndDefect : DataEntity
    {
        [Label("设备型号")]
        public static readonly IRefIdProperty EquipModelIdProperty = P<EquipFaultAndDefect>.RegisterRefId(e => e.EquipModelId, ReferenceType.Normal);
        /// <summary>
        /// Typed double, not double?, so the value from GetRefId is cast straight to double and a
        /// model is required.
        /// </summary>
        public double EquipModelId
        {
            get { return (double)GetRefId(EquipModelIdProperty); }
            set { SetRefId(EquipModelIdProperty, value); }
        }
        /// <summary>
        /// Registered against EquipModelIdProperty, so it resolves the same model the id names.
        /// </summary>
        public static readonly RefEntityProperty<EquipModel> EquipModelProperty = P<EquipFaultAndDefect>.RegisterRef(e => e.EquipModel, EquipModelIdProperty);
        public EquipModel EquipModel
        {
            get { return GetRefEntity(EquipModelProperty); }
            set { SetRefEntity(EquipModelProperty, value); }
        }

        [Label("设备不良代码")]
        public static readonly Property<string> EquipBadCodeProperty = P<EquipFaultAndDefect>.Register(e => e.EquipBadCode);
        /// <summary>
        /// Free text with no length or format rule here. It is matched together with EquipModelId
        /// to identify the fault.
        /// </summary>
        public string EquipBadCode
        {
            get { return GetProperty(EquipBadCodeProperty); }
            set { SetProperty(EquipBadCodeProperty, value); }
        }

        [Label("缺陷")]
        public static readonly IRefIdProperty DefectIdProperty = P<EquipFaultAndDefect>.RegisterRefId(e => e.DefectId, ReferenceType.Normal);
        /// <summary>
        /// Also non-nullable, so every mapping needs a defect.
        /// </summary>
        public double DefectId
        {
            get { return (double)GetRefId(DefectIdProperty); }
            set { SetRefId(DefectIdProperty, value); }
        }
        public static readonly RefEntityProperty<Defect> DefectProperty = P<EquipFaultAndDefect>.RegisterRef(e => e.Defect, DefectIdProperty);
        public Defect Defect
        {
            get { return GetRefEntity(DefectProperty); }
            set { SetRefEntity(DefectProperty, value); }
        }
    }
}
