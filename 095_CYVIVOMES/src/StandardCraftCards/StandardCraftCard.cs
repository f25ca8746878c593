/*
 * Defines the standard craft card as a root entity that the framework can query, persist and
 * validate. Each value is registered once as a static managed property, and the instance
 * properties read and write it through the base-class get/set helpers. The production line,
 * process and auditor are each held as an id property paired with a reference property that
 * resolves the linked entity from that id. Read-only view properties copy the code or name from
 * those linked entities. The internal config class maps the entity to its table and rejects a
 * second card with the same code and version.
 */
using System;

using CYVIVO.ManagedProperty;
using CYVIVO.Core;

using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Resources;
using CYVIVO.Resources.WipResources;
using CYVIVO.Resources.Employees;
using CYVIVO.Tech;
using CYVIVO.Tech.Processs;
using CYVIVO.Core.Lib;
using CYVIVO.Inventory;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Core.Algorithms.Processs;

namespace CYVIVO.MES.StandardCraftCards
{
    /// <summary>
    /// 标准工艺卡主表
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(StandardCraftCardCriteria))]
    [EntityWithConfig(typeof(NoConfig), "标准工艺卡编码配置项", "标准工艺卡编码配置规则")]
    [DisplayMember("Code")]
    [Label("标准工艺卡")]
    public class StandardCraftCard : DataEntity, IProcessCodeSegment
    {
        /// <summary>
        /// 工艺卡编码
        /// </summary>
        [Label("工艺卡编码")]
        [Required]
        public static readonly Property<string> CodeProperty = P<StandardCraftCard>.Register(e => e.Code);
        /// <summary>
        /// 工艺卡名称
        /// </summary>
        [Label("工艺卡名称")]
        [MaxLength(4000)]
        [Required]
        public static readonly Property<string> NameProperty = P<StandardCraftCard>.Register(e => e.Name);
        /// <summary>
        /// 版本
        /// </summary>
        [Label("版本")]
        public static readonly Property<decimal> VersionProperty = P<StandardCraftCard>.Register(e => e.Version);
        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        [Required]
        public static readonly Property<CYVIVO.MES.StandardCraftCards.Enum.CraftCardState> StateProperty = P<StandardCraftCard>.Register(e => e.State);
        /// <summary>
        /// 是否历史版本
        /// </summary>
        [Label("是否历史版本")]
        public static readonly Property<bool> IsHistoryVerProperty = P<StandardCraftCard>.Register(e => e.IsHistoryVer);
        /// <summary>
        /// 产线
        /// </summary>
        [Label("产线")]
        public static readonly IRefIdProperty ResourceIdProperty = P<StandardCraftCard>.RegisterRefId(e => e.ResourceId);
        /// <summary>
        /// 产线
        /// </summary>
        [Label("产线")]
        public static readonly RefEntityProperty<WipResource> ResourceProperty = P<StandardCraftCard>.RegisterRef(e => e.Resource, ResourceIdProperty);
        /// <summary>
        /// 工序
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<StandardCraftCard>.RegisterRefId(e => e.ProcessId);
        /// <summary>
        /// 工序
        /// </summary>
        [Label("工序")]
        public static readonly RefEntityProperty<Process> ProcessProperty = P<StandardCraftCard>.RegisterRef(e => e.Process, ProcessIdProperty);
        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<StandardCraftCard>.Register(e => e.Remark);
        /// <summary>
        /// 审核人
        /// </summary>
        [Label("审核人")]
        public static readonly IRefIdProperty AuditByIdProperty = P<StandardCraftCard>.RegisterRefId(e => e.AuditById);
        /// <summary>
        /// Resolves the auditing Employee through AuditByIdProperty. Because that id is nullable,
        /// this reference can be empty on a card that has not been audited.
        /// </summary>
        public static readonly RefEntityProperty<Employee> AuditByProperty = P<StandardCraftCard>.RegisterRef(e => e.AuditBy, AuditByIdProperty);
        /// <summary>
        /// 审核日期
        /// </summary>
        [Label("审核日期")]
        public static readonly Property<DateTime?> AuditDateProperty = P<StandardCraftCard>.Register(e => e.AuditDate);
        /// <summary>
        /// 物料清单
        /// </summary>
        [Label("物料清单")]
        public static readonly ListProperty<EntityList<CraftCardItem>> CardItemListProperty = P<StandardCraftCard>.RegisterList(e => e.CardItemList);
        /// <summary>
        /// 设备参数
        /// </summary>
        [Label("设备参数")]
        public static readonly ListProperty<EntityList<CraftCardEquPara>> CardEquipParaListProperty = P<StandardCraftCard>.RegisterList(e => e.CardEquipParaList);
        /// <summary>
        /// 是否调机
        /// </summary>
        [Label("是否调机")]
        public static readonly Property<YesNo> IsAdjustMachineProperty = P<StandardCraftCard>.Register(e => e.IsAdjustMachine);
        /// <summary>
        /// 型号
        /// </summary>
        [Label("型号")]
        [MaxLength(4000)]
        public static readonly Property<string> CardModelProperty = P<StandardCraftCard>.Register(e => e.CardModel);
        /// <summary>
        /// 细分
        /// </summary>
        [Label("细分")]
        public static readonly Property<string> SubdivisionProperty = P<StandardCraftCard>.Register(e => e.Subdivision);
        /// <summary>
        /// 产线编码
        /// </summary>
        [Label("产线编码")]
        public static readonly Property<string> ResourceCodeProperty = P<StandardCraftCard>.RegisterView(e => e.ResourceCode, e => e.Resource.Code);

        /// <summary>
        /// 产线名称
        /// </summary>
        [Label("产线名称")]
        public static readonly Property<string> ResourceNameProperty = P<StandardCraftCard>.RegisterView(e => e.ResourceName, e => e.Resource.Name);
        /// <summary>
        /// 工序编码
        /// </summary>
        [Label("工序编码")]
        public static readonly Property<string> ProcessCodeProperty = P<StandardCraftCard>.RegisterView(e => e.ProcessCode, p => p.Process.Code);
        /// <summary>
        /// 工序名称
        /// </summary>
        [Label("工序名称")]
        public static readonly Property<string> ProcessNameProperty = P<StandardCraftCard>.RegisterView(e => e.ProcessName, p => p.Process.Name);
        /// <summary>
        /// 审核人名称
        /// </summary>
        [Label("审核人名称")]
        public static readonly Property<string> AuditByNameProperty = P<StandardCraftCard>.RegisterView(e => e.AuditByName, p => p.AuditBy.Name);

        /// <summary>
        /// Empty constructor. All state lives in the registered properties, which the framework
        /// fills through the accessors below rather than through constructor arguments.
        /// </summary>
        public StandardCraftCard()
        {
        }

        #region 属性
        /// <summary>
        /// Required. It also forms half of the uniqueness key checked in StandardCraftCardConfig,
        /// so the same code may repeat only with a different Version.
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }
        /// <summary>
        /// A decimal, so versions such as 1.0 and 1.1 are distinct values. Together with Code it
        /// makes up the pair that must not be duplicated.
        /// </summary>
        public decimal Version
        {
            get { return GetProperty(VersionProperty); }
            set { SetProperty(VersionProperty, value); }
        }
        public CYVIVO.MES.StandardCraftCards.Enum.CraftCardState State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }
        /// <summary>
        /// A plain flag stored with the card. Nothing in this class sets it or ties it to Version.
        /// </summary>
        public bool IsHistoryVer
        {
            get { return GetProperty(IsHistoryVerProperty); }
            set { SetProperty(IsHistoryVerProperty, value); }
        }
        /// <summary>
        /// Non-nullable id, unlike AuditById. The getter casts the framework's stored ref id to
        /// Double. ResourceProperty is registered against this id property, so Resource and
        /// ResourceId describe the same link.
        /// </summary>
        public Double ResourceId
        {
            get { return (Double)GetRefId(ResourceIdProperty); }
            set { SetRefId(ResourceIdProperty, value); }
        }
        public WipResource Resource
        {
            get { return GetRefEntity(ResourceProperty); }
            set { SetRefEntity(ResourceProperty, value); }
        }
        /// <summary>
        /// Same pattern as ResourceId. ProcessProperty is registered against this id, and
        /// GetProcessShortCode reads through that reference.
        /// </summary>
        public Double ProcessId
        {
            get { return (Double)GetRefId(ProcessIdProperty); }
            set { SetRefId(ProcessIdProperty, value); }
        }
        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }
        /// <summary>
        /// Uses the nullable ref-id helpers instead of GetRefId/SetRefId, so a card can carry no
        /// auditor at all. Setting null clears the AuditBy link.
        /// </summary>
        public Double? AuditById
        {
            get { return (Double?)GetRefNullableId(AuditByIdProperty); }
            set { SetRefNullableId(AuditByIdProperty, value); }
        }
        public Employee AuditBy
        {
            get { return GetRefEntity(AuditByProperty); }
            set { SetRefEntity(AuditByProperty, value); }
        }
        /// <summary>
        /// Nullable, so an unaudited card can leave the date empty alongside a null AuditById.
        /// </summary>
        public DateTime? AuditDate
        {
            get { return GetProperty(AuditDateProperty); }
            set { SetProperty(AuditDateProperty, value); }
        }
        /// <summary>
        /// Getter only. Child items are loaded lazily through the list property, and callers add to
        /// or remove from the returned list rather than replacing it.
        /// </summary>
        public EntityList<CraftCardItem> CardItemList
        {
            get { return GetLazyList<EntityList<CraftCardItem>>(CardItemListProperty); }
        }
        /// <summary>
        /// Same lazy, getter-only pattern as CardItemList, for the equipment parameter children.
        /// </summary>
        public EntityList<CraftCardEquPara> CardEquipParaList
        {
            get { return GetLazyList<EntityList<CraftCardEquPara>>(CardEquipParaListProperty); }
        }
        /// <summary>
        /// Uses the YesNo type rather than a bool like IsHistoryVer.
        /// </summary>
        public YesNo IsAdjustMachine
        {
            get { return GetProperty(IsAdjustMachineProperty); }
            set { SetProperty(IsAdjustMachineProperty, value); }
        }
        public string CardModel
        {
            get { return GetProperty(CardModelProperty); }
            set { SetProperty(CardModelProperty, value); }
        }
        public string Subdivision
        {
            get { return GetProperty(SubdivisionProperty); }
            set { SetProperty(SubdivisionProperty, value); }
        }
        /// <summary>
        /// Read-only view value. Its registration pulls Resource.Code through the Resource
        /// reference, so it follows whatever ResourceId currently points to.
        /// </summary>
        public string ResourceCode
        {
            get { return GetProperty(ResourceCodeProperty); }
        }
        public string ResourceName
        {
            get { return GetProperty(ResourceNameProperty); }
        }
        /// <summary>
        /// View value taken from Process.Code, registered on ProcessCodeProperty. ProcessName and
        /// AuditByName read Process.Name and AuditBy.Name the same way.
        /// </summary>
        public string ProcessCode
        {
            get { return GetProperty(ProcessCodeProperty); }
        }
        public string ProcessName
        {
            get { return GetProperty(ProcessNameProperty); }
        }
        public string AuditByName
        {
            get { return GetProperty(AuditByNameProperty); }
        }

        /// <summary>
        /// Uses the null-conditional operator, so it returns null instead of throwing when no
        /// Process is referenced.
        /// </summary>
        public string GetProcessShortCode()
        {
            return Process?.ShortCode;
        }
        #endregion
    }

    /// <summary>
    /// Entity configuration for StandardCraftCard: it supplies the validation rules and the table
    /// and column metadata for the entity above.
    /// </summary>
    internal class StandardCraftCardConfig : EntityConfig<StandardCraftCard>
    {

        protected override void AddValidations(IValidationDeclarer rules)
        {
            // Calls the base first so its rules are declared before the duplicate check added
            // here.
            base.AddValidations(rules);
            // Checks Code and Version as one combined key. For example, code A with version 1 and
            // code A with version 2 can both exist, but saving a second A with version 1 fails
            // with the message built here. The scope covers both adding a new card and updating an
            // existing one, so editing a card's version into an existing pair is also rejected.
            rules.AddRule(new NotDuplicateRule { Properties = { StandardCraftCard.CodeProperty, StandardCraftCard.VersionProperty }, MessageBuilder = o => "已经存在相同编码、版本的工艺卡".L10N() }, new RuleMeta() { Scope = EntityStatusScopes.Add | EntityStatusScopes.Update });
        }
        protected override void ConfigMeta()
        {
            // Maps the entity to the STA_CRAFT_CARD table and maps the registered properties to
            // columns in one step. The column adjustments below then refine individual properties.
            Meta.MapTable("STA_CRAFT_CARD")
                .MapAllProperties();
            // Column length 4000 matches the MaxLength(4000) attribute on NameProperty, so the
            // validation limit and the column size agree. The next line does the same for
            // CardModel.
            Meta.Property(StandardCraftCard.NameProperty).ColumnMeta.HasLength(4000);
            Meta.Property(StandardCraftCard.CardModelProperty).ColumnMeta.HasLength(4000);

            // Enabled as part of the same metadata setup, after the table and column mapping.
            Meta.EnablePhantoms();
        }
    }
}
