/*
 * Defines a stored energy record for instrument rules. It has the same energy type, region,
 * optional workshop, resource and process links and energy figure as InstrumentRule, plus a
 * date-only statistics date. It has no detail list and no resource code or name views. Each value
 * goes through properties registered on the base entity, and each optional link pairs a nullable
 * double id with an entity reference registered against it. InstrumentRuleEnergyConfig maps every
 * registered property to the EQU_Instrument_Rule_Energy table.
 */
using CYVIVO.DataAuth;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.Instruments.Enum;
using CYVIVO.MetaModel;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.WipResources;
using CYVIVO.Tech.Processs;
using System;
using System.Linq.Expressions;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.Instruments
{
    /// <summary>
    /// Root entity that can be queried by criteria; DisplayMember shows EnergyType.
    /// </summary>
    [Serializable]
    [RootEntity]
    [LabelAttribute("仪表规则能源"), DisplayMemberAttribute("EnergyType")]
    [CriteriaQuery]
    public class InstrumentRuleEnergy : DataEntity
    {
        [LabelAttribute("能源类型")]
        public static readonly Property<EnergyType> EnergyTypeProperty = P<InstrumentRuleEnergy>.Register(e => e.EnergyType);
        public EnergyType EnergyType
        {
            get { return GetProperty(EnergyTypeProperty); }
            set { SetProperty(EnergyTypeProperty, value); }
        }

        /// <summary>
        /// Region is mandatory through the Required attribute, not through its nullable type.
        /// </summary>
        [LabelAttribute("区域"), Required]
        public static readonly Property<InstrumentRegion?> RegionProperty = P<InstrumentRuleEnergy>.Register(e => e.Region);
        public InstrumentRegion? Region
        {
            get { return GetProperty(RegionProperty); }
            set { SetProperty(RegionProperty, value); }
        }

        /// <summary>
        /// A null workshop id means no workshop. WorkShopProperty is registered against this id, so
        /// the id and the Enterprise reference stay one link.
        /// </summary>
        [LabelAttribute("车间")]
        public static readonly IRefIdProperty WorkShopIdProperty = P<InstrumentRuleEnergy>.RegisterRefId<double>(e => e.WorkShopId);
        public double? WorkShopId
        {
            get { return GetRefNullableId(WorkShopIdProperty); }
            set { SetRefNullableId(WorkShopIdProperty, value); }
        }
        public static readonly RefEntityProperty<Enterprise> WorkShopProperty = P<InstrumentRuleEnergy>.RegisterRef(e => e.WorkShop, WorkShopIdProperty);
        public Enterprise WorkShop
        {
            get { return GetRefEntity(WorkShopProperty); }
            set { SetRefEntity(WorkShopProperty, value); }
        }

        /// <summary>
        /// This id is labelled production line and its paired WipResource reference is labelled
        /// resource; both describe the same link.
        /// </summary>
        [LabelAttribute("产线")]
        public static readonly IRefIdProperty ResourceIdProperty = P<InstrumentRuleEnergy>.RegisterRefId<double>(e => e.ResourceId);
        public double? ResourceId
        {
            get { return GetRefNullableId(ResourceIdProperty); }
            set { SetRefNullableId(ResourceIdProperty, value); }
        }

        [LabelAttribute("资源")]
        public static readonly RefEntityProperty<WipResource> ResourceProperty = P<InstrumentRuleEnergy>.RegisterRef(e => e.Resource, ResourceIdProperty);
        public WipResource Resource
        {
            get { return GetRefEntity(ResourceProperty); }
            set { SetRefEntity(ResourceProperty, value); }
        }


        /// <summary>
        /// The process link follows the same nullable id plus reference pattern.
        /// </summary>
        [LabelAttribute("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<InstrumentRuleEnergy>.RegisterRefId<double>(e => e.ProcessId);
        public double? ProcessId
        {
            get { return GetRefNullableId(ProcessIdProperty); }
            set { SetRefNullableId(ProcessIdProperty, value); }
        }
        public static readonly RefEntityProperty<Process> ProcessProperty = P<InstrumentRuleEnergy>.RegisterRef(e => e.Process, ProcessIdProperty);
        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }


        /// <summary>
        /// Energy is nullable, so a record can carry no figure.
        /// </summary>
        [LabelAttribute("能耗")]
        public static readonly Property<decimal?> EnergyProperty = P<InstrumentRuleEnergy>.Register(e => e.Energy);
        public decimal? Energy
        {
            get { return GetProperty(EnergyProperty); }
            set { SetProperty(EnergyProperty, value); }
        }

        /// <summary>
        /// The DateOnly metadata marks CalculateDate as a calendar day with no time of day. Unlike
        /// the other values, it is a non-nullable DateTime, so a record always holds some date.
        /// </summary>
        [LabelAttribute("统计日期")]
        public static readonly Property<DateTime> CalculateDateProperty = P<InstrumentRuleEnergy>.Register(e => e.CalculateDate, new PropertyMetadata<DateTime> ()
        {
            DateTimePart = DateTimePart.DateOnly
        });
        public DateTime CalculateDate
        {
            get { return GetProperty(CalculateDateProperty); }
            set { SetProperty(CalculateDateProperty, value); }
        }
    }
}

namespace CYVIVO.MES.Instruments
{
    internal class InstrumentRuleEnergyConfig : EntityConfig<InstrumentRuleEnergy>
    {
        protected override void ConfigMeta()
        {
            // Every registered property, including CalculateDate, is mapped to
            // EQU_Instrument_Rule_Energy. Phantoms are enabled here as they are on the rule and
            // detail entities.
            Meta.MapTable("EQU_Instrument_Rule_Energy").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
