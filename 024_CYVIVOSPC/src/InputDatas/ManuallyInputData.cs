/*
 * Holds a manually entered SPC data source, judging by its labels. Each record has a code and a
 * name, organisational strings, a monitor type, and links to an inspection station, a monitor item
 * and a control chart rule. Each link is stored as a numeric id, and an entity property is
 * registered against that id property. Each record also has a child list of ManuallyInputTime
 * entries, which is read lazily. Read-only view properties expose fields of the three linked
 * entities, and new instances start in the Active state.
 */
using System;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Senders;
using CYVIVO.SPC.ControlChartRules;
using CYVIVO.SPC.InspectionStations;
using CYVIVO.SPC.MonitorItems;
using CommonConfigs = CYVIVO.Common.Configs.CommonConfigs;

namespace CYVIVO.SPC.InputDatas
{
    /// <summary>
    /// Code is the display member, so it identifies a record wherever the entity is shown by name;
    /// that is why its Required and NotDuplicate rules matter.
    /// </summary>
    [Serializable]
    [RootEntity]
    [EntityWithConfig(typeof(CommonConfigs.NoConfig))]
    [EntityWithConfig(typeof(Configs.ViewInputDataConfig))]
    [CriteriaQuery]
    [DisplayMember(nameof(Code))]
    [Label("数据手工录入")]
    public class ManuallyInputData : DataEntity,IStateEntity
    {
        #region Properties
        /// <summary>
        /// Code must be present and must not repeat across records; Name below has the same pair of
        /// rules.
        /// </summary>
        [Required]
        [NotDuplicate]
        [Label("数据源编码")]
        public static readonly Property<string> CodeProperty = P<ManuallyInputData>.Register(e => e.Code);

        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        [Required]
        [NotDuplicate]
        [Label("数据源名称")]
        public static readonly Property<string> NameProperty = P<ManuallyInputData>.Register(e => e.Name);

        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        [Label("车间")]
        public static readonly Property<string> WorkShopProperty = P<ManuallyInputData>.Register(e => e.WorkShop);

        public string WorkShop
        {
            get { return GetProperty(WorkShopProperty); }
            set { SetProperty(WorkShopProperty, value); }
        }

        [Label("产线")]
        public static readonly Property<string> LineProperty = P<ManuallyInputData>.Register(e => e.Line);

        public string Line
        {
            get { return GetProperty(LineProperty); }
            set { SetProperty(LineProperty, value); }
        }

        [Label("班组")]
        public static readonly Property<string> WorkGroupProperty = P<ManuallyInputData>.Register(e => e.WorkGroup);

        public string WorkGroup
        {
            get { return GetProperty(WorkGroupProperty); }
            set { SetProperty(WorkGroupProperty, value); }
        }

        [Label("供应商")]
        public static readonly Property<string> SupplierProperty = P<ManuallyInputData>.Register(e => e.Supplier);

        public string Supplier
        {
            get { return GetProperty(SupplierProperty); }
            set { SetProperty(SupplierProperty, value); }
        }

        /// <summary>
        /// Type is nullable, so a new record can exist without one, while Required still demands a
        /// value before the record is accepted.
        /// </summary>
        [Required]
        [Label("监控类型")]
        public static readonly Property<MonitorType?> TypeProperty = P<ManuallyInputData>.Register(e => e.Type);

        public MonitorType? Type
        {
            get { return GetProperty(TypeProperty); }
            set { SetProperty(TypeProperty, value); }
        }

        /// <summary>
        /// The station link is stored through this id property; InspectionStationProperty is
        /// registered against it, so the id and the entity describe the same reference.
        /// </summary>
        [Required]
        [Label("检验站台")]
        public static readonly IRefIdProperty InspectionStationIdProperty = P<ManuallyInputData>.RegisterRefId(e => e.InspectionStationId);

        /// <summary>
        /// The result of GetRefId is cast to double; the monitor item and control chart rule ids
        /// below use the same double type.
        /// </summary>
        public double InspectionStationId
        {
            get { return (double)GetRefId(InspectionStationIdProperty); }
            set { SetRefId(InspectionStationIdProperty, value); }
        }

        /// <summary>
        /// Passing InspectionStationIdProperty ties this entity reference to the id above, rather
        /// than keeping a second, separate link.
        /// </summary>
        public static readonly RefEntityProperty<InspectionStation> InspectionStationProperty = P<ManuallyInputData>.RegisterRef(e => e.InspectionStation, InspectionStationIdProperty);

        public InspectionStation InspectionStation
        {
            get { return GetRefEntity(InspectionStationProperty); }
            set { SetRefEntity(InspectionStationProperty, value); }
        }

        [Required]
        [Label("监控项目")]
        public static readonly IRefIdProperty MonitorItemIdProperty = P<ManuallyInputData>.RegisterRefId(e => e.MonitorItemId);

        public double MonitorItemId
        {
            get { return (double)GetRefId(MonitorItemIdProperty); }
            set { SetRefId(MonitorItemIdProperty, value); }
        }

        public static readonly RefEntityProperty<MonitorItem> MonitorItemProperty = P<ManuallyInputData>.RegisterRef(e => e.MonitorItem, MonitorItemIdProperty);

        public MonitorItem MonitorItem
        {
            get { return GetRefEntity(MonitorItemProperty); }
            set { SetRefEntity(MonitorItemProperty, value); }
        }

        /// <summary>
        /// There is only a getter, so callers cannot replace the list. The ManuallyInputTime
        /// children are obtained through GetLazyList on access and are changed through the returned
        /// list.
        /// </summary>
        public static readonly ListProperty<EntityList<ManuallyInputTime>> InputTimeListProperty = P<ManuallyInputData>.RegisterList(e => e.InputTimeList);

        public EntityList<ManuallyInputTime> InputTimeList
        {
            get { return GetLazyList(InputTimeListProperty); }
        }

        /// <summary>
        /// The rule link follows the same id-plus-reference pattern as the station and the monitor
        /// item, and is also Required.
        /// </summary>
        [Required]
        [Label("控制图规则")]
        public static readonly IRefIdProperty ControlChartRuleIdProperty = P<ManuallyInputData>.RegisterRefId(e => e.ControlChartRuleId);

        public double ControlChartRuleId
        {
            get { return (double)GetRefId(ControlChartRuleIdProperty); }
            set { SetRefId(ControlChartRuleIdProperty, value); }
        }

        public static readonly RefEntityProperty<ControlChartRule> ControlChartRuleProperty = P<ManuallyInputData>.RegisterRef(e => e.ControlChartRule, ControlChartRuleIdProperty);

        public ControlChartRule ControlChartRule
        {
            get { return GetRefEntity(ControlChartRuleProperty); }
            set { SetRefEntity(ControlChartRuleProperty, value); }
        }

  
        /// <summary>
        /// State is not marked Required; the constructor supplies its starting value.
        /// </summary>
        [Label("状态")]
        public static readonly Property<State> StateProperty = P<ManuallyInputData>.Register(e => e.State);

        public State State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        #region view

        /// <summary>
        /// The view properties below have no setters. Each value follows a path through a reference
        /// property, so it reflects fields of the linked MonitorItem, ControlChartRule or
        /// InspectionStation rather than data stored on this record.
        /// </summary>
        [Label("监控项目编码")]
        public static readonly Property<string> MonitorItemCodeProperty = P<ManuallyInputData>.RegisterView(e => e.MonitorItemCode, p => p.MonitorItem.Code);

        public string MonitorItemCode
        {
            get { return GetProperty(MonitorItemCodeProperty); }
        }

        [Label("监控项目名称")]
        public static readonly Property<string> MonitorItemNameProperty = P<ManuallyInputData>.RegisterView(e => e.MonitorItemName, p => p.MonitorItem.Name);

        public string MonitorItemName
        {
            get { return GetProperty(MonitorItemNameProperty); }
        }

        /// <summary>
        /// This reads MonitorItem.MonitorItemName, a different field from MonitorItem.Name above,
        /// although both view properties carry the same label.
        /// </summary>
        [Label("监控项目名称")]
        public static readonly Property<string> MonitorItemItemNameProperty = P<ManuallyInputData>.RegisterView(e => e.MonitorItemItemName, p => p.MonitorItem.MonitorItemName);

        public string MonitorItemItemName
        {
            get { return GetProperty(MonitorItemItemNameProperty); }
        }

        [Label("规则编码")]
        public static readonly Property<string> RuleCodeProperty = P<ManuallyInputData>.RegisterView(e => e.RuleCode, p => p.ControlChartRule.Code);

        public string RuleCode
        {
            get { return GetProperty(RuleCodeProperty); }
        }

        [Label("规则名称")]
        public static readonly Property<string> RuleNameProperty = P<ManuallyInputData>.RegisterView(e => e.RuleName, p => p.ControlChartRule.Name);

        public string RuleName
        {
            get { return GetProperty(RuleNameProperty); }
        }

        /// <summary>
        /// RuleType is a string here, because it comes straight from ControlChartRule.Type.
        /// </summary>
        [Label("控制图类型")]
        public static readonly Property<string> RuleTypeProperty = P<ManuallyInputData>.RegisterView(e => e.RuleType, p => p.ControlChartRule.Type);

        public string RuleType
        {
            get { return GetProperty(RuleTypeProperty); }
        }

        /// <summary>
        /// InspStation exposes the linked station's InspStation field, so it shows a readable
        /// station value next to the numeric InspectionStationId.
        /// </summary>
        [Label("检验站台")]
        public static readonly Property<string> InspStationProperty = P<ManuallyInputData>.RegisterView(e => e.InspStation, p => p.InspectionStation.InspStation);

        public string InspStation
        {
            get { return GetProperty(InspStationProperty); }
        }
        #endregion

        #endregion
        /// <summary>
        /// Setting State here makes every newly constructed record Active before any caller changes
        /// it.
        /// </summary>
        public ManuallyInputData()
        {
            State = Domain.State.Active;
        }
    }
}
