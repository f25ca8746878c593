/*
 * Defines one requested fixture line under a FixtureDemand. FixtureDemandId is registered as a
 * Parent reference, which ties the detail to the demand whose DetailList holds it, and
 * FixtureDemand is the entity view over that same id. FixtureEncodeId is a Normal reference to the
 * fixtures-module FixtureEncode, which shares its table with the core fixture encode. Model, type
 * and machine are plain nullable ids without entity navigation. Quantities are decimal, so
 * fractional counts are kept exactly. FixtureDemandDetailConfig maps every registered property to
 * a table.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Fixtures.Models;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Fixtures.FixtureDemands
{
    /// <summary>
    /// 工治具需求明细
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("工治具需求明细")]
    public class FixtureDemandDetail : DataEntity
    {
        /// <summary>
        /// ReferenceType.Parent marks the owning demand, as opposed to the Normal reference used
        /// for the fixture encode.
        /// </summary>
        public static readonly IRefIdProperty FixtureDemandIdProperty = P<FixtureDemandDetail>.RegisterRefId(e => e.FixtureDemandId, ReferenceType.Parent);
        /// <summary>
        /// GetRefId's result is cast to double, so the id is exposed as a required value rather
        /// than a nullable one.
        /// </summary>
        public double FixtureDemandId { get => (double)GetRefId(FixtureDemandIdProperty); set => SetRefId(FixtureDemandIdProperty, value); }

        /// <summary>
        /// Registered over FixtureDemandIdProperty, so the entity and the id above describe the
        /// same reference.
        /// </summary>
        public static readonly RefEntityProperty<FixtureDemand> FixtureDemandProperty = P<FixtureDemandDetail>.RegisterRef(e => e.FixtureDemand, FixtureDemandIdProperty);
        public FixtureDemand FixtureDemand { get => GetRefEntity(FixtureDemandProperty); set => SetRefEntity(FixtureDemandProperty, value); }

        /// <summary>
        /// Normal reference to CYVIVO.Fixtures.Models.FixtureEncode, the type brought in by the
        /// using directive, not the core class it derives from.
        /// </summary>
        [Label("工治具编码")]
        public static readonly IRefIdProperty FixtureEncodeIdProperty = P<FixtureDemandDetail>.RegisterRefId(e => e.FixtureEncodeId, ReferenceType.Normal);
        public double FixtureEncodeId { get => (double)GetRefId(FixtureEncodeIdProperty); set => SetRefId(FixtureEncodeIdProperty, value); }

        /// <summary>
        /// Navigation over FixtureEncodeIdProperty, giving the encode entity behind the id.
        /// </summary>
        public static readonly RefEntityProperty<FixtureEncode> FixtureEncodeProperty = P<FixtureDemandDetail>.RegisterRef(e => e.FixtureEncode, FixtureEncodeIdProperty);
        public FixtureEncode FixtureEncode { get => GetRefEntity(FixtureEncodeProperty); set => SetRefEntity(FixtureEncodeProperty, value); }

        /// <summary>
        /// A plain value, not a reference, so there is no entity property for the model; the same
        /// holds for the type id below.
        /// </summary>
        [Label("工治具型号")]
        public static readonly Property<double?> FixtureModelIdProperty = P<FixtureDemandDetail>.Register(e => e.FixtureModelId);
        public double? FixtureModelId { get => GetProperty(FixtureModelIdProperty); set => SetProperty(FixtureModelIdProperty, value); }

        [Label("工治具类型")]
        public static readonly Property<double?> FixtureTypeIdProperty = P<FixtureDemandDetail>.Register(e => e.FixtureTypeId);
        public double? FixtureTypeId { get => GetProperty(FixtureTypeIdProperty); set => SetProperty(FixtureTypeIdProperty, value); }

        /// <summary>
        /// Decimal keeps quantities such as 2.5 exact; it is separate from UnloadQty below.
        /// </summary>
        [Label("需求数量")]
        public static readonly Property<decimal> DemandQtyProperty = P<FixtureDemandDetail>.Register(e => e.DemandQty);
        public decimal DemandQty { get => GetProperty(DemandQtyProperty); set => SetProperty(DemandQtyProperty, value); }

        [Label("下机数量")]
        public static readonly Property<decimal> UnloadQtyProperty = P<FixtureDemandDetail>.Register(e => e.UnloadQty);
        public decimal UnloadQty { get => GetProperty(UnloadQtyProperty); set => SetProperty(UnloadQtyProperty, value); }

        /// <summary>
        /// Nullable per-line machine, stored apart from the header's required ResourceId.
        /// </summary>
        [Label("机台")]
        public static readonly Property<double?> MachineIdProperty = P<FixtureDemandDetail>.Register(e => e.MachineId);
        public double? MachineId { get => GetProperty(MachineIdProperty); set => SetProperty(MachineIdProperty, value); }

        /// <summary>
        /// Code and name are stored as text on the line, so they stay readable without loading the
        /// sub-equipment.
        /// </summary>
        [Label("子设备编码")]
        public static readonly Property<string> SubEquipCodeProperty = P<FixtureDemandDetail>.Register(e => e.SubEquipCode);
        public string SubEquipCode { get => GetProperty(SubEquipCodeProperty); set => SetProperty(SubEquipCodeProperty, value); }

        [Label("子设备名称")]
        public static readonly Property<string> SubEquipNameProperty = P<FixtureDemandDetail>.Register(e => e.SubEquipName);
        public string SubEquipName { get => GetProperty(SubEquipNameProperty); set => SetProperty(SubEquipNameProperty, value); }
    }

    internal class FixtureDemandDetailConfig : EntityConfig<FixtureDemandDetail>
    {
        protected override void ConfigMeta()
        {
            // Same mapping as the header: every registered property becomes a column.
            Meta.MapTable().MapAllProperties();
        }
    }
}
