/*
 * Holds the filter values for an instrument query: code, name, an energy-type string, equipment, a
 * region string, state, instrument and resource. Each value is stored as a registered managed
 * property rather than a plain field. When the framework asks this criteria for data, Fetch
 * resolves Instrumentcontroller from the service container and passes the criteria itself to
 * GetInstrumentList. The list it returns is handed back as is, so all matching against these
 * values happens in that controller, not here.
 */
using Newtonsoft.Json;
using CYVIVO.Domain;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.ManagedProperty;
using CYVIVO.Resources.WipResources;
using CYVIVO.Services;
using System;

namespace CYVIVO.MES.Instruments
{
    using CYVIVO.MES.Instruments.Enum;
    using CYVIVO.ObjectModel;

    [Serializable]
    [QueryEntity]
    [Label("仪表查询实体")]
    public class InstrumentCriteria : Criteria
    {
        /// <summary>
        /// Code and Name are plain strings read and written through the property store, so they
        /// start out unset until a caller assigns them.
        /// </summary>
        [Label("仪表编码")]
        public static readonly Property<string> CodeProperty =
            P<InstrumentCriteria>.Register<string>(e => e.Code);
        public string Code
        {
            get { return this.GetProperty<string>(CodeProperty); }
            set { this.SetProperty(CodeProperty, value); }
        }

        [Label("仪表名称")]
        public static readonly Property<string> NameProperty =
            P<InstrumentCriteria>.Register<string>(e => e.Name);
        public string Name
        {
            get { return this.GetProperty<string>(NameProperty); }
            set { this.SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// Kept as a single string, not as the EnergyType enum that InstrumentEnergy uses, so any
        /// splitting or parsing of it is left to the code that consumes the criteria.
        /// </summary>
        [Label("能源类型")]
        public static readonly Property<string> JoinEnergyTypeStrProperty =
            P<InstrumentCriteria>.Register<string>(e => e.JoinEnergyTypeStr);
        public string JoinEnergyTypeStr
        {
            get { return this.GetProperty<string>(JoinEnergyTypeStrProperty); }
            set { this.SetProperty(JoinEnergyTypeStrProperty, value); }
        }

        #region EquipAccountId
        /// <summary>
        /// The equipment reference is registered with ReferenceType.Parent, unlike the Normal
        /// references below. Its id is a nullable double, so a criteria with no equipment chosen
        /// reads back null.
        /// </summary>
        [Label("设备")]
        public static readonly IRefIdProperty EquipAccountIdProperty =
            P<InstrumentCriteria>.RegisterRefId<double>(e => e.EquipAccountId, ReferenceType.Parent);
        public Double? EquipAccountId
        {
            get { return this.GetRefNullableId(EquipAccountIdProperty); }
            set { this.SetRefNullableId(EquipAccountIdProperty, value); }
        }

        /// <summary>
        /// Registered against EquipAccountIdProperty, which pairs this entity property with that id
        /// property as one reference.
        /// </summary>
        public static readonly RefEntityProperty<EquipAccount> EquipAccountProperty =
            P<InstrumentCriteria>.RegisterRef<EquipAccount>(e => e.EquipAccount, EquipAccountIdProperty);
        public EquipAccount EquipAccount
        {
            get { return this.GetRefEntity(EquipAccountProperty); }
            set { this.SetRefEntity(EquipAccountProperty, value); }
        }
        #endregion

        [Label("区域")]
        public static readonly Property<string> JoinRegionStrProperty =
            P<InstrumentCriteria>.Register<string>(e => e.JoinRegionStr);
        public string JoinRegionStr
        {
            get { return this.GetProperty<string>(JoinRegionStrProperty); }
            set { this.SetProperty(JoinRegionStrProperty, value); }
        }

        /// <summary>
        /// Nullable, so the state filter can be left empty instead of forcing one InstrumentState
        /// value.
        /// </summary>
        [Label("仪表状态")]
        public static readonly Property<InstrumentState?> StateProperty =
            P<InstrumentCriteria>.Register<InstrumentState?>(e => e.State);
        public InstrumentState? State
        {
            get { return this.GetProperty<InstrumentState?>(StateProperty); }
            set { this.SetProperty(StateProperty, value); }
        }

        #region Instrument
        [Label("仪表")]
        public static readonly IRefIdProperty InstrumentIdProperty =
            P<InstrumentCriteria>.RegisterRefId<double>(e => e.InstrumentId, ReferenceType.Normal);
        public Double? InstrumentId
        {
            get { return this.GetRefNullableId(InstrumentIdProperty); }
            set { this.SetRefNullableId(InstrumentIdProperty, value); }
        }

        public static readonly RefEntityProperty<Instrument> InstrumentProperty =
            P<InstrumentCriteria>.RegisterRef(e => e.Instrument, InstrumentIdProperty);
        public Instrument Instrument
        {
            get { return this.GetRefEntity(InstrumentProperty); }
            set { this.SetRefEntity(InstrumentProperty, value); }
        }
        #endregion

        #region Resource
        /// <summary>
        /// Unlike the double ids above, the resource key is a string.
        /// </summary>
        [Label("产线")]
        public static readonly IRefIdProperty ResourceIdProperty =
            P<InstrumentCriteria>.RegisterRefId<string>(e => e.ResourceId, ReferenceType.Normal);
        public string ResourceId
        {
            // The untyped id object is cast to string, and a null object casts to null, so an
            // unset resource reads as null rather than throwing.
            get { return (string)this.GetRefNullableIdObject(ResourceIdProperty); }
            set { this.SetRefNullableId(ResourceIdProperty, value); }
        }
        /// <summary>
        /// Labelled as resource while its id property is labelled as production line; both describe
        /// the same reference through ResourceIdProperty.
        /// </summary>
        [Label("资源")]
        public static readonly RefEntityProperty<WipResource> ResourceProperty =
            P<InstrumentCriteria>.RegisterRef(e => e.Resource, ResourceIdProperty);
        public WipResource Resource
        {
            get { return this.GetRefEntity(ResourceProperty); }
            set { this.SetRefEntity(ResourceProperty, value); }
        }
        #endregion

        #region Method
        /// <summary>
        /// The criteria passes itself to the controller, so every property set above reaches
        /// GetInstrumentList, and its result is returned unchanged.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service
                .Resolve<Instrumentcontroller>()
                .GetInstrumentList(this);
        }
        #endregion
    }
}
