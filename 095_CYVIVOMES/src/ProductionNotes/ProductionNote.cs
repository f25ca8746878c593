/*
 * Defines the production note as a root data entity made of scalar fields, reference pairs and
 * child lists. Each field has a static descriptor registered through P<ProductionNote> and a CLR
 * property that forwards to GetProperty/SetProperty, GetRefEntity/SetRefEntity or GetLazyList. A
 * reference pair ties an id descriptor (RegisterRefId) to an entity descriptor (RegisterRef), so
 * the id and the referenced object are two views of one link. Several descriptors in the view
 * region are registered with RegisterView and a path into a referenced unit, process, machine or
 * employee instead of a stored value. The class attributes attach a numbering configuration, a
 * printable layout, a criteria type for queries and No as the display member.
 */
using System;
using System.ComponentModel;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Prints;
using CYVIVO.Core.Common;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.Items.Items.Enums;
using CYVIVO.MES.LawnWorkOrders.Enum;
using CYVIVO.MES.ProductionDesigns;
using CYVIVO.MES.ProductionNotes.Configs;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.ProductionNotes.Printables;
using CYVIVO.MES.ProductionNotes.ProductionNoteAttachments;
using CYVIVO.MES.ProductionNotes.ProductLots;
using CYVIVO.MES.ProductionNotes.ProductNodeVolumns;
using CYVIVO.MES.ProductionNotes.ProductNoteAuxiliaryItems;
using CYVIVO.MES.ProductionNotes.ProductNoteBatchs;
using CYVIVO.MES.ProductionNotes.Silks;
using CYVIVO.MES.SilkWorkOrders.Enum;
using CYVIVO.MES.UpShangTypes;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.WipResources;
using CYVIVO.Tech.Processs;

namespace CYVIVO.MES.ProductionNotes
{
    /// <summary>
    /// 生产通知单
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("生产通知单")]
    [EntityWithConfig(typeof(ProductionNoteNoConfig), "生产通知单编码配置项", "生产通知单编码配置规则")]
    [BillPrintable(typeof(ProductionNotePrintable))]
    [DisplayMember("No")]
    [ConditionQueryType(typeof(ProductionNoteCriteria))]
    public class ProductionNote : DataEntity
    {
        /// <summary>
        /// A note built through this constructor starts with IsNeedMtlRtn set to true. No other
        /// property is touched here, so flags such as IsMtlRtnAndonOn, IsSplitOrder and IsTop keep
        /// whatever the base entity gives them. Code that creates a note which should not need a
        /// material return has to clear the flag itself.
        /// </summary>
        public ProductionNote()
        {
            IsNeedMtlRtn = true;
        }

        #region Property
        /// <summary>
        /// 生产通知单号
        /// </summary>
        [Required]
        [Label("通知单号")]
        public static readonly Property<string> NoProperty = P<ProductionNote>.Register(e => e.No);

        /// <summary>
        /// Marked [Required] and named by the class's DisplayMember attribute, so this string is
        /// the member chosen to represent the note. The EntityWithConfig attribute on the class
        /// points at ProductionNoteNoConfig as the configuration for this numbering.
        /// </summary>
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// 生产类型
        /// </summary>
        [Label("生产类型")]
        public static readonly Property<ProductionType> ProductionTypeProperty =
            P<ProductionNote>.Register(e => e.ProductionType);

        /// <summary>
        /// Non-nullable enum value. It is kept apart from NoteType, and nothing in this class ties
        /// one to the other.
        /// </summary>
        public ProductionType ProductionType
        {
            get { return GetProperty(ProductionTypeProperty); }
            set { SetProperty(ProductionTypeProperty, value); }
        }

        /// <summary>
        /// 通知单类型
        /// </summary>
        [Label("通知单类型")]
        public static readonly Property<ProdNoteType> NoteTypeProperty = P<ProductionNote>.Register(e => e.NoteType);

        /// <summary>
        /// Classifies the note with its own enum, ProdNoteType. No rule in this class checks it
        /// against ProductionType, so any combination of the two can be stored.
        /// </summary>
        public ProdNoteType NoteType
        {
            get { return GetProperty(NoteTypeProperty); }
            set { SetProperty(NoteTypeProperty, value); }
        }

        /// <summary>
        /// Nullable bool, so this flag has three states: yes, no and not recorded. It carries the
        /// same label as IsSampleOrderNewProperty just below, so a caption alone does not tell the
        /// two apart.
        /// </summary>
        [Label("样品订单")]
        public static readonly Property<bool?> IsSampleOrderProperty = P<ProductionNote>.Register(e => e.IsSampleOrder);

        public bool? IsSampleOrder
        {
            get { return GetProperty(IsSampleOrderProperty); }
            set { SetProperty(IsSampleOrderProperty, value); }
        }

        /// <summary>
        /// YesNo? counterpart of the bool? sample-order flag above. The two use separate
        /// descriptors and this class never copies one into the other, so a reader must use the one
        /// its data source fills.
        /// </summary>
        [Label("样品订单")]
        public static readonly Property<YesNo?> IsSampleOrderNewProperty = P<ProductionNote>.Register(e => e.IsSampleOrderNew);

        public YesNo? IsSampleOrderNew
        {
            get { return GetProperty(IsSampleOrderNewProperty); }
            set { SetProperty(IsSampleOrderNewProperty, value); }
        }

        /// <summary>
        /// 图案草订单
        /// </summary>
        [Label("图案草订单")]
        public static readonly Property<bool> IsPatternGrassProperty = P<ProductionNote>.Register(e => e.IsPatternGrass);

        /// <summary>
        /// Non-nullable bool, so unlike IsSampleOrder it has no 'not recorded' state.
        /// </summary>
        public bool IsPatternGrass
        {
            get { return GetProperty(IsPatternGrassProperty); }
            set { SetProperty(IsPatternGrassProperty, value); }
        }

        /// <summary>
        /// 是否网丝
        /// </summary>
        [Label("是否网丝")]
        public static readonly Property<YesNo> IsMeshProperty = P<ProductionNote>.Register(e => e.IsMesh);

        /// <summary>
        /// Uses YesNo without nullability, whereas Styrofoam, ContractReview, ReverseTension and
        /// IsInvert use YesNo?. MeshWidth, MeshThickness and MeshLength further down are free-text
        /// values stored beside this flag.
        /// </summary>
        public YesNo IsMesh
        {
            get { return GetProperty(IsMeshProperty); }
            set { SetProperty(IsMeshProperty, value); }
        }

        /// <summary>
        /// 草卷类型
        /// </summary>
        [Label("草卷类型")]
        public static readonly Property<GrassVolumeType?> GrassVolumeTypeProperty = P<ProductionNote>.Register(e => e.GrassVolumeType);

        /// <summary>
        /// Nullable enum; null means no roll type has been set on the note.
        /// </summary>
        public GrassVolumeType? GrassVolumeType
        {
            get { return GetProperty(GrassVolumeTypeProperty); }
            set { SetProperty(GrassVolumeTypeProperty, value); }
        }

        /// <summary>
        /// 裁切类型
        /// </summary>
        [Label("裁切类型")]
        public static readonly Property<CutType> CutTypeProperty = P<ProductionNote>.Register(e => e.CutType);

        /// <summary>
        /// Non-nullable CutType. The separate nullable IsOutCut flag further down records
        /// outsourced cutting independently of this value.
        /// </summary>
        public CutType CutType
        {
            get { return GetProperty(CutTypeProperty); }
            set { SetProperty(CutTypeProperty, value); }
        }

        /// <summary>
        /// 合同号
        /// </summary>
        [Label("合同号")]
        public static readonly Property<string> ContractNoProperty = P<ProductionNote>.Register(e => e.ContractNo);

        /// <summary>
        /// Plain text with no reference entity behind it. ContractLineNo and SpecialContract
        /// further down are further separate strings, so a contract line is identified only by
        /// matching strings.
        /// </summary>
        public string ContractNo
        {
            get { return GetProperty(ContractNoProperty); }
            set { SetProperty(ContractNoProperty, value); }
        }

        /// <summary>
        /// 机台ID
        /// </summary>
        [Label("机台号")]
        public static readonly IRefIdProperty MachineIdProperty = P<ProductionNote>.RegisterRefId<double>(e => e.MachineId);

        /// <summary>
        /// Id side of the machine link, registered with RegisterRefId&lt;double&gt; and read
        /// through GetRefNullableId, so it is exposed as double?. MachineProperty below is
        /// registered against this descriptor, which makes the id and the Machine entity one link.
        /// </summary>
        public double? MachineId
        {
            get { return (double?)GetRefNullableId(MachineIdProperty); }
            set { SetRefNullableId(MachineIdProperty, value); }
        }

        /// <summary>
        /// 机台
        /// </summary>
        [Label("机台号")]
        public static readonly RefEntityProperty<WipResource> MachineProperty = P<ProductionNote>.RegisterRef(e => e.Machine, MachineIdProperty);

        /// <summary>
        /// Entity side of the link whose id is MachineId. MachineName and MachineCode in the view
        /// region are projected through this reference by the paths p.Machine.Name and
        /// p.Machine.Code.
        /// </summary>
        public WipResource Machine
        {
            get { return GetRefEntity(MachineProperty); }
            set { SetRefEntity(MachineProperty, value); }
        }

        /// <summary>
        /// 简称
        /// </summary>
        [Label("客户简称")]
        public static readonly Property<string> CustShortNameProperty = P<ProductionNote>.Register(e => e.CustShortName);

        /// <summary>
        /// Customer short name held as text on the note itself, with no reference to a customer
        /// entity.
        /// </summary>
        public string CustShortName
        {
            get { return GetProperty(CustShortNameProperty); }
            set { SetProperty(CustShortNameProperty, value); }
        }

        /// <summary>
        /// 单耗
        /// </summary>
        [DefaultValue(0)]
        [Label("单耗")]
        public static readonly Property<decimal> SingleQtyProperty = P<ProductionNote>.Register(e => e.SingleQty);

        /// <summary>
        /// The descriptor carries [DefaultValue(0)] from System.ComponentModel, declaring zero as
        /// its default. Cost further down has the same label but is a nullable decimal, so only
        /// Cost can express 'no value'.
        /// </summary>
        public decimal SingleQty
        {
            get { return GetProperty(SingleQtyProperty); }
            set { SetProperty(SingleQtyProperty, value); }
        }

        /// <summary>
        /// 计划开始时间
        /// </summary>
        [Label("计划开始日期")]
        public static readonly Property<DateTime> PlanBeginDateProperty = P<ProductionNote>.Register(e => e.PlanBeginDate, new PropertyMetadata<DateTime> { DateTimePart = DateTimePart.Date });

        /// <summary>
        /// The registration passes PropertyMetadata with DateTimePart.Date, marking the value as
        /// date-only. The type is non-nullable DateTime, unlike the nullable audit, release and
        /// delivery dates below, so this property cannot report 'no date'.
        /// </summary>
        public DateTime PlanBeginDate
        {
            get { return GetProperty(PlanBeginDateProperty); }
            set { SetProperty(PlanBeginDateProperty, value); }
        }

        /// <summary>
        /// 计划结束时间
        /// </summary>
        [Label("计划结束日期")]
        public static readonly Property<DateTime> PlanEndDateProperty = P<ProductionNote>.Register(e => e.PlanEndDate, new PropertyMetadata<DateTime> { DateTimePart = DateTimePart.Date });

        /// <summary>
        /// Registered with the same date-only metadata as PlanBeginDate and likewise non-nullable.
        /// The two dates are stored independently.
        /// </summary>
        public DateTime PlanEndDate
        {
            get { return GetProperty(PlanEndDateProperty); }
            set { SetProperty(PlanEndDateProperty, value); }
        }

        /// <summary>
        /// 版号
        /// </summary>
        [Label("版本号")]
        public static readonly Property<string> VersionProperty = P<ProductionNote>.Register(e => e.Version);

        /// <summary>
        /// Free-text version string, separate from PackageVersion further down, which has its own
        /// label for the packaging requirement version.
        /// </summary>
        public string Version
        {
            get { return GetProperty(VersionProperty); }
            set { SetProperty(VersionProperty, value); }
        }

        /// <summary>
        /// 数量
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<ProductionNote>.Register(e => e.Qty);

        /// <summary>
        /// Quantity as a decimal. The finish, pass, NG, scrap, inbound and pending quantities below
        /// are separate stored fields, and none of them is computed from this one in this class.
        /// </summary>
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// 上纱方式
        /// </summary>
        [Label("上纱方式")]
        public static readonly Property<ShangTypeEnum?> ShangTypeProperty = P<ProductionNote>.Register(e => e.ShangType);

        /// <summary>
        /// Nullable ShangTypeEnum from the UpShangTypes namespace; null means no method has been
        /// chosen.
        /// </summary>
        public ShangTypeEnum? ShangType
        {
            get { return GetProperty(ShangTypeProperty); }
            set { SetProperty(ShangTypeProperty, value); }
        }

        /// <summary>
        /// 卷数
        /// </summary>
        [Label("卷数")]
        public static readonly Property<decimal> BoxQtyProperty = P<ProductionNote>.Register(e => e.BoxQty);

        /// <summary>
        /// Decimal, so fractional roll counts can be stored. FinishBoxQty further down holds the
        /// completed box/roll count beside it.
        /// </summary>
        public decimal BoxQty
        {
            get { return GetProperty(BoxQtyProperty); }
            set { SetProperty(BoxQtyProperty, value); }
        }

        /// <summary>
        /// 工厂
        /// </summary>
        [Label("工厂代码")]
        public static readonly Property<string> FactoryCodeProperty = P<ProductionNote>.Register(e => e.FactoryCode);

        /// <summary>
        /// Factory held as a code string. AllocateFactory and TuftedFactory below are Enterprise
        /// references with ids, and DemandFactory is yet another plain string.
        /// </summary>
        public string FactoryCode
        {
            get { return GetProperty(FactoryCodeProperty); }
            set { SetProperty(FactoryCodeProperty, value); }
        }

        /// <summary>
        /// 工序ID
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<ProductionNote>.RegisterRefId<double>(e => e.ProcessId);

        /// <summary>
        /// Nullable id of the process link. ProcessProperty is registered against it, and the view
        /// descriptors ProcessName, ProcessCode, PrimaryName and NeedProcsAuditView all read
        /// through this link.
        /// </summary>
        public double? ProcessId
        {
            get { return (double?)GetRefNullableId(ProcessIdProperty); }
            set { SetRefNullableId(ProcessIdProperty, value); }
        }

        /// <summary>
        /// 工序
        /// </summary>
        public static readonly RefEntityProperty<Process> ProcessProperty = P<ProductionNote>.RegisterRef(e => e.Process, ProcessIdProperty);

        /// <summary>
        /// Entity side of the process link. Unlike the id descriptor above, its descriptor carries
        /// no [Label].
        /// </summary>
        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }

        /// <summary>
        /// 单位ID
        /// </summary>
        [Label("单位")]
        public static readonly IRefIdProperty UnitIdProperty = P<ProductionNote>.RegisterRefId<double>(e => e.UnitId);

        /// <summary>
        /// The only reference id on this entity exposed as a non-nullable double and read through
        /// GetRefId instead of GetRefNullableId. Its property type therefore has no way to report a
        /// missing unit, unlike MachineId or ProcessId.
        /// </summary>
        public double UnitId
        {
            get { return (double)GetRefId(UnitIdProperty); }
            set { SetRefId(UnitIdProperty, value); }
        }

        /// <summary>
        /// 单位
        /// </summary>
        [Label("单位")]
        public static readonly RefEntityProperty<Unit> UnitProperty = P<ProductionNote>.RegisterRef(e => e.Unit, UnitIdProperty);

        /// <summary>
        /// UnitName in the view region is projected from this reference through the path
        /// p.Unit.Name.
        /// </summary>
        public Unit Unit
        {
            get { return GetRefEntity(UnitProperty); }
            set { SetRefEntity(UnitProperty, value); }
        }

        /// <summary>
        /// 生产通知单状态
        /// </summary>
        [Label("生产通知单状态")]
        public static readonly Property<ProdNoteState> StateProperty = P<ProductionNote>.Register(e => e.State);

        /// <summary>
        /// Main status of the note. HelpState below has the same enum type but is nullable and uses
        /// its own descriptor, so setting one never changes the other.
        /// </summary>
        public ProdNoteState State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// 生产通知单状态辅助字段
        /// </summary>
        [Label("生产通知单状态辅助字段")]
        public static readonly Property<ProdNoteState?> HelpStateProperty = P<ProductionNote>.Register(e => e.HelpState);

        /// <summary>
        /// Nullable companion of State; null means no auxiliary state has been recorded.
        /// </summary>
        public ProdNoteState? HelpState
        {
            get { return GetProperty(HelpStateProperty); }
            set { SetProperty(HelpStateProperty, value); }
        }

        /// <summary>
        /// 备料状态
        /// </summary>
        [Label("备料状态")]
        public static readonly Property<PrepareItemState> PreItemStateProperty =
            P<ProductionNote>.Register(e => e.PreItemState);

        /// <summary>
        /// Preparation status as an enum. StockQty (default 0) and PreItemDate hold the prepared
        /// quantity and the preparation time as separate fields beside it.
        /// </summary>
        public PrepareItemState PreItemState
        {
            get { return GetProperty(PreItemStateProperty); }
            set { SetProperty(PreItemStateProperty, value); }
        }

        /// <summary>
        /// 理论完工数
        /// </summary>
        [Label("理论完工数")]
        public static readonly Property<decimal> TheoryFinishQtyProperty =
            P<ProductionNote>.Register(e => e.TheoryFinishQty);

        /// <summary>
        /// Theoretical finished count kept next to FinishQty. Neither is calculated from the other
        /// in this class.
        /// </summary>
        public decimal TheoryFinishQty
        {
            get { return GetProperty(TheoryFinishQtyProperty); }
            set { SetProperty(TheoryFinishQtyProperty, value); }
        }

        /// <summary>
        /// 实际完工数
        /// </summary>
        [Required, MinValue(0)]
        [Label("实际完工数")]
        public static readonly Property<decimal> FinishQtyProperty = P<ProductionNote>.Register(e => e.FinishQty);

        /// <summary>
        /// The only field here that carries both [Required] and [MinValue(0)]. Validation that
        /// honours these attributes rejects a missing value or one below zero: -1 fails, while 0
        /// and 12.5 pass.
        /// </summary>
        public decimal FinishQty
        {
            get { return GetProperty(FinishQtyProperty); }
            set { SetProperty(FinishQtyProperty, value); }
        }

        /// <summary>
        /// 簇绒完工数
        /// </summary>
        [Label("簇绒完工数")]
        public static readonly Property<decimal> TuftingFinishQtyProperty = P<ProductionNote>.Register(e => e.TuftingFinishQty);

        /// <summary>
        /// Completed count for the tufting stage. TuftingFinishRate below is a stored value, not
        /// derived from this count and Qty, so code that updates one has to update the other
        /// itself.
        /// </summary>
        public decimal TuftingFinishQty
        {
            get { return GetProperty(TuftingFinishQtyProperty); }
            set { SetProperty(TuftingFinishQtyProperty, value); }
        }

        /// <summary>
        /// 簇绒完工比例
        /// </summary>
        [Label("簇绒完工比例")]
        public static readonly Property<decimal> TuftingFinishRateProperty = P<ProductionNote>.Register(e => e.TuftingFinishRate);

        /// <summary>
        /// Stored decimal with no scale given in this class. Whether 0.5 or 50 stands for half done
        /// is decided by the code that writes it.
        /// </summary>
        public decimal TuftingFinishRate
        {
            get { return GetProperty(TuftingFinishRateProperty); }
            set { SetProperty(TuftingFinishRateProperty, value); }
        }

        /// <summary>
        /// 上胶完工数
        /// </summary>
        [Label("上胶完工数")]
        public static readonly Property<decimal> AddGlueFinishQtyProperty = P<ProductionNote>.Register(e => e.AddGlueFinishQty);

        /// <summary>
        /// Glue completion count. It is distinct from GlueFinishQty just below and from the
        /// string-typed SuperFinishQty further down, which is also labelled as a backing-glue
        /// completion quantity.
        /// </summary>
        public decimal AddGlueFinishQty
        {
            get { return GetProperty(AddGlueFinishQtyProperty); }
            set { SetProperty(AddGlueFinishQtyProperty, value); }
        }

        /// <summary>
        /// 背胶完工数
        /// </summary>
        [Label("背胶完工数")]
        public static readonly Property<decimal> GlueFinishQtyProperty = P<ProductionNote>.Register(e => e.GlueFinishQty);

        /// <summary>
        /// Decimal backing-glue completion count. The text field SuperFinishQty holds a similarly
        /// labelled value that is not synchronised with this one here.
        /// </summary>
        public decimal GlueFinishQty
        {
            get { return GetProperty(GlueFinishQtyProperty); }
            set { SetProperty(GlueFinishQtyProperty, value); }
        }

        /// <summary>
        /// 报废数
        /// </summary>
        [Label("报废数")]
        public static readonly Property<decimal> ScrappedQtyProperty = P<ProductionNote>.Register(e => e.ScrappedQty);

        /// <summary>
        /// Scrap count kept apart from NgQty and AbnormalQty; the three are independent decimals.
        /// </summary>
        public decimal ScrappedQty
        {
            get { return GetProperty(ScrappedQtyProperty); }
            set { SetProperty(ScrappedQtyProperty, value); }
        }

        /// <summary>
        /// 箱完工数
        /// </summary>
        [Label("箱/卷完工数量")]
        public static readonly Property<decimal> FinishBoxQtyProperty = P<ProductionNote>.Register(e => e.FinishBoxQty);

        /// <summary>
        /// Completed counterpart of BoxQty, stored as a decimal like BoxQty.
        /// </summary>
        public decimal FinishBoxQty
        {
            get { return GetProperty(FinishBoxQtyProperty); }
            set { SetProperty(FinishBoxQtyProperty, value); }
        }

        /// <summary>
        /// 合格量
        /// </summary>
        [Label("合格量")]
        public static readonly Property<decimal> PassQtyProperty = P<ProductionNote>.Register(e => e.PassQty);

        /// <summary>
        /// PassQty and NgQty are written separately. This class does not require their sum to equal
        /// FinishQty, so a note with 10 finished, 8 passed and 1 NG is accepted as it stands.
        /// </summary>
        public decimal PassQty
        {
            get { return GetProperty(PassQtyProperty); }
            set { SetProperty(PassQtyProperty, value); }
        }

        /// <summary>
        /// 不合格量
        /// </summary>
        [Label("不合格量")]
        public static readonly Property<decimal> NgQtyProperty = P<ProductionNote>.Register(e => e.NgQty);

        /// <summary>
        /// Decimal failed quantity. SuperNgQty further down holds a backing-glue NG count as text.
        /// </summary>
        public decimal NgQty
        {
            get { return GetProperty(NgQtyProperty); }
            set { SetProperty(NgQtyProperty, value); }
        }

        /// <summary>
        /// 审核人Id
        /// </summary>
        [Label("审核人")]
        public static readonly IRefIdProperty AuditEmployeeIdProperty = P<ProductionNote>.RegisterRefId<double>(e => e.AuditEmployeeId);

        /// <summary>
        /// Nullable id of the auditor link. AuditEmployeeName in the view region reads
        /// p.AuditEmployee.Name through this link.
        /// </summary>
        public double? AuditEmployeeId
        {
            get { return (double?)GetRefNullableId(AuditEmployeeIdProperty); }
            set { SetRefNullableId(AuditEmployeeIdProperty, value); }
        }

        /// <summary>
        /// 审核人
        /// </summary>
        public static readonly RefEntityProperty<Employee> AuditEmployeeProperty =
            P<ProductionNote>.RegisterRef(e => e.AuditEmployee, AuditEmployeeIdProperty);

        /// <summary>
        /// Entity side of the auditor link, registered against AuditEmployeeIdProperty.
        /// </summary>
        public Employee AuditEmployee
        {
            get { return GetRefEntity(AuditEmployeeProperty); }
            set { SetRefEntity(AuditEmployeeProperty, value); }
        }

        /// <summary>
        /// 审核时间
        /// </summary>
        [Label("审核时间")]
        public static readonly Property<DateTime?> AuditDateProperty = P<ProductionNote>.Register(e => e.AuditDate);

        /// <summary>
        /// Nullable audit time. WaitCheckDate and AuditFinishDate further down are further nullable
        /// timestamps, and AuditState holds the approval status, each stored independently.
        /// </summary>
        public DateTime? AuditDate
        {
            get { return GetProperty(AuditDateProperty); }
            set { SetProperty(AuditDateProperty, value); }
        }

        /// <summary>
        /// 发布人Id
        /// </summary>
        [Label("下发人")]
        public static readonly IRefIdProperty ReleaserIdProperty = P<ProductionNote>.RegisterRefId<double>(e => e.ReleaserId);

        /// <summary>
        /// Nullable id of the employee who released the note. ReleaserName in the view region is
        /// projected from this link through p.Releaser.Name.
        /// </summary>
        public double? ReleaserId
        {
            get { return (double?)GetRefNullableId(ReleaserIdProperty); }
            set { SetRefNullableId(ReleaserIdProperty, value); }
        }

        /// <summary>
        /// 发布人
        /// </summary>
        public static readonly RefEntityProperty<Employee> ReleaserProperty = P<ProductionNote>.RegisterRef(e => e.Releaser, ReleaserIdProperty);

        /// <summary>
        /// Entity side of the releaser link; its descriptor has no label of its own.
        /// </summary>
        public Employee Releaser
        {
            get { return GetRefEntity(ReleaserProperty); }
            set { SetRefEntity(ReleaserProperty, value); }
        }

        /// <summary>
        /// 发布时间
        /// </summary>
        [Label("下发时间")]
        public static readonly Property<DateTime?> ReleaseDateProperty = P<ProductionNote>.Register(e => e.ReleaseDate);

        /// <summary>
        /// Nullable, so a note that has not been released can carry no release time.
        /// </summary>
        public DateTime? ReleaseDate
        {
            get { return GetProperty(ReleaseDateProperty); }
            set { SetProperty(ReleaseDateProperty, value); }
        }

        /// <summary>
        /// 交货日期
        /// </summary>
        [Label("交货日期")]
        public static readonly Property<DateTime?> DeliveryDateProperty = P<ProductionNote>.Register(e => e.DeliveryDate);

        /// <summary>
        /// Nullable, and registered without the date-only metadata that PlanBeginDate and
        /// PlanEndDate carry.
        /// </summary>
        public DateTime? DeliveryDate
        {
            get { return GetProperty(DeliveryDateProperty); }
            set { SetProperty(DeliveryDateProperty, value); }
        }

        /// <summary>
        /// 排产状态
        /// </summary>
        [Label("排产状态")]
        public static readonly Property<ScheduleState?> ScheduleStateProperty = P<ProductionNote>.Register(e => e.ScheduleState);

        /// <summary>
        /// Nullable ScheduleState; null means no scheduling state has been set.
        /// </summary>
        public ScheduleState? ScheduleState
        {
            get { return GetProperty(ScheduleStateProperty); }
            set { SetProperty(ScheduleStateProperty, value); }
        }

        /// <summary>
        /// OA系统单号
        /// </summary>
        [Label("OA单号")]
        public static readonly Property<string> OANoProperty = P<ProductionNote>.Register(e => e.OANo);

        /// <summary>
        /// Document number from the external OA system, kept as plain text with no link entity.
        /// </summary>
        public string OANo
        {
            get { return GetProperty(OANoProperty); }
            set { SetProperty(OANoProperty, value); }
        }

        /// <summary>
        /// 套产编号
        /// </summary>
        [Label("套产编号")]
        public static readonly Property<string> OverProductionNoProperty = P<ProductionNote>.Register(e => e.OverProductionNo);

        /// <summary>
        /// Plain text number; nothing in this class connects it to other notes.
        /// </summary>
        public string OverProductionNo
        {
            get { return GetProperty(OverProductionNoProperty); }
            set { SetProperty(OverProductionNoProperty, value); }
        }

        /// <summary>
        /// 排序码
        /// </summary>
        [Label("排序")]
        public static readonly Property<int> SortIndexProperty = P<ProductionNote>.Register(e => e.SortIndex);

        /// <summary>
        /// Integer ordering key. IsTop and the double-typed INDEX_ further down are separate
        /// ordering inputs, and this class does not define how a list combines them.
        /// </summary>
        public int SortIndex
        {
            get { return GetProperty(SortIndexProperty); }
            set { SetProperty(SortIndexProperty, value); }
        }

        /// <summary>
        /// 置顶
        /// </summary>
        [Label("置顶")]
        public static readonly Property<bool> IsTopProperty = P<ProductionNote>.Register(e => e.IsTop);

        /// <summary>
        /// Non-nullable bool pin flag, independent of SortIndex.
        /// </summary>
        public bool IsTop
        {
            get { return GetProperty(IsTopProperty); }
            set { SetProperty(IsTopProperty, value); }
        }

        /// <summary>
        /// 重签状态
        /// </summary>
        [Label("重签状态")]
        public static readonly Property<ResignState> ResignStateProperty = P<ProductionNote>.Register(e => e.ResignState);

        /// <summary>
        /// Re-sign status as an enum. ResignTimes (an int counter) and ResignDate further down are
        /// stored separately and are not updated from this value here.
        /// </summary>
        public ResignState ResignState
        {
            get { return GetProperty(ResignStateProperty); }
            set { SetProperty(ResignStateProperty, value); }
        }

        /// <summary>
        /// 提交状态
        /// </summary>
        [Label("提交状态")]
        public static readonly Property<ProdNoteSubmitState> SubmitStateProperty = P<ProductionNote>.Register(e => e.SubmitState);

        /// <summary>
        /// Non-nullable submission state, separate from the nullable AuditState and PlanState.
        /// </summary>
        public ProdNoteSubmitState SubmitState
        {
            get { return GetProperty(SubmitStateProperty); }
            set { SetProperty(SubmitStateProperty, value); }
        }

        /// <summary>
        /// 计划状态
        /// </summary>
        [Label("计划状态")]
        public static readonly Property<ProdNotePlanState?> PlanStateProperty = P<ProductionNote>.Register(e => e.PlanState);

        /// <summary>
        /// Nullable plan state; null means no plan state has been recorded.
        /// </summary>
        public ProdNotePlanState? PlanState
        {
            get { return GetProperty(PlanStateProperty); }
            set { SetProperty(PlanStateProperty, value); }
        }

        /// <summary>
        /// 已备料数量
        /// </summary>
        [DefaultValue(0)]
        [Label("已备料数量")]
        public static readonly Property<decimal> StockQtyProperty = P<ProductionNote>.Register(e => e.StockQty);

        /// <summary>
        /// Prepared quantity with [DefaultValue(0)] on its descriptor, the same annotation
        /// SingleQty uses.
        /// </summary>
        public decimal StockQty
        {
            get { return GetProperty(StockQtyProperty); }
            set { SetProperty(StockQtyProperty, value); }
        }

        /// <summary>
        /// 审批状态
        /// </summary>
        [Label("审批状态")]
        public static readonly Property<ProdNoteAuditState?> AuditStateProperty = P<ProductionNote>.Register(e => e.AuditState);

        /// <summary>
        /// Nullable approval state, kept apart from the AuditEmployee and AuditDate fields that
        /// record who audited and when.
        /// </summary>
        public ProdNoteAuditState? AuditState
        {
            get { return GetProperty(AuditStateProperty); }
            set { SetProperty(AuditStateProperty, value); }
        }

        /// <summary>
        /// 是否有特殊合同
        /// </summary>
        [Label("特殊合同")]
        public static readonly Property<SpclContractEnum> HasSpclContractProperty = P<ProductionNote>.Register(e => e.HasSpclContract);

        /// <summary>
        /// An SpclContractEnum value rather than a bool. SpecialContract further down holds the
        /// contract id as a string.
        /// </summary>
        public SpclContractEnum HasSpclContract
        {
            get { return GetProperty(HasSpclContractProperty); }
            set { SetProperty(HasSpclContractProperty, value); }
        }

        /// <summary>
        /// 喷丝板需求单号
        /// </summary>
        [Label("喷丝板需求单号")]
        public static readonly Property<string> FixtureDemandNoProperty = P<ProductionNote>.Register(e => e.FixtureDemandNo);

        /// <summary>
        /// Demand number held as text, with no reference to a demand entity.
        /// </summary>
        public string FixtureDemandNo
        {
            get { return GetProperty(FixtureDemandNoProperty); }
            set { SetProperty(FixtureDemandNoProperty, value); }
        }

        /// <summary>
        /// 上料放行标识
        /// </summary>
        [Label("上料放行标识")]
        public static readonly Property<bool> LoadingRelTagProperty = P<ProductionNote>.Register(e => e.LoadingRelTag);

        /// <summary>
        /// Non-nullable bool release tag for loading.
        /// </summary>
        public bool LoadingRelTag
        {
            get { return GetProperty(LoadingRelTagProperty); }
            set { SetProperty(LoadingRelTagProperty, value); }
        }

        /// <summary>
        /// 草丝放耗
        /// </summary>
        [Label("草丝放耗")]
        public static readonly Property<string> SilkCostProperty = P<ProductionNote>.Register(e => e.SilkCost);

        /// <summary>
        /// Stored as text, whereas Cost further down is a nullable decimal. A caller that needs a
        /// number from this field must parse it.
        /// </summary>
        public string SilkCost
        {
            get { return GetProperty(SilkCostProperty); }
            set { SetProperty(SilkCostProperty, value); }
        }

        /// <summary>
        /// 标签要求
        /// </summary>
        [Label("标签要求")]
        public static readonly Property<string> LabelRequirementProperty = P<ProductionNote>.Register(e => e.LabelRequirement);

        /// <summary>
        /// Free-text requirement with no length attribute, unlike SpecialRequirement.
        /// </summary>
        public string LabelRequirement
        {
            get { return GetProperty(LabelRequirementProperty); }
            set { SetProperty(LabelRequirementProperty, value); }
        }

        /// <summary>
        /// 包装膜
        /// </summary>
        [Label("包装膜")]
        public static readonly Property<string> PackageFilmProperty = P<ProductionNote>.Register(e => e.PackageFilm);

        /// <summary>
        /// Packaging film as plain text.
        /// </summary>
        public string PackageFilm
        {
            get { return GetProperty(PackageFilmProperty); }
            set { SetProperty(PackageFilmProperty, value); }
        }

        /// <summary>
        /// 拔脱力
        /// </summary>
        [Label("拔脱力")]
        public static readonly Property<string> PulloutProperty = P<ProductionNote>.Register(e => e.Pullout);

        /// <summary>
        /// Pull-out force kept as text, so units and ranges are whatever the writer puts in.
        /// </summary>
        public string Pullout
        {
            get { return GetProperty(PulloutProperty); }
            set { SetProperty(PulloutProperty, value); }
        }

        /// <summary>
        /// 特殊要求
        /// </summary>
        [MaxLength(4000)]
        [Label("特殊要求")]
        public static readonly Property<string> SpecialRequirementProperty = P<ProductionNote>.Register(e => e.SpecialRequirement);

        /// <summary>
        /// Capped at 4000 characters by [MaxLength(4000)], as are TuftingRemark, AdhesiveRemark and
        /// PlanRemark. The other remark and requirement strings on this entity carry no length
        /// attribute.
        /// </summary>
        public string SpecialRequirement
        {
            get { return GetProperty(SpecialRequirementProperty); }
            set { SetProperty(SpecialRequirementProperty, value); }
        }

        /// <summary>
        /// 订单业务员
        /// </summary>
        [Label("业务员")]
        public static readonly Property<string> SalesmanProperty = P<ProductionNote>.Register(e => e.Salesman);

        /// <summary>
        /// Person held as a name string rather than an Employee reference, unlike the auditor, the
        /// releaser and SplitOrderBy.
        /// </summary>
        public string Salesman
        {
            get { return GetProperty(SalesmanProperty); }
            set { SetProperty(SalesmanProperty, value); }
        }

        /// <summary>
        /// 大区经理
        /// </summary>
        [Label("大区经理")]
        public static readonly Property<string> RegionManagerProperty = P<ProductionNote>.Register(e => e.RegionManager);

        /// <summary>
        /// Text name like Salesman, with no Employee reference.
        /// </summary>
        public string RegionManager
        {
            get { return GetProperty(RegionManagerProperty); }
            set { SetProperty(RegionManagerProperty, value); }
        }

        /// <summary>
        /// 草坪工艺
        /// </summary>
        [Label("草坪工艺")]
        public static readonly Property<string> LawnTechProperty = P<ProductionNote>.Register(e => e.LawnTech);

        /// <summary>
        /// Lawn process text. Its confirmation is a separate ConfirmState field, LawnTechConfirm,
        /// which this property does not reset when the text changes.
        /// </summary>
        public string LawnTech
        {
            get { return GetProperty(LawnTechProperty); }
            set { SetProperty(LawnTechProperty, value); }
        }

        /// <summary>
        /// 草丝工艺
        /// </summary>
        [Label("草丝工艺")]
        public static readonly Property<string> SilkTechProperty = P<ProductionNote>.Register(e => e.SilkTech);

        /// <summary>
        /// Silk process text, stored independently of the lawn process text above.
        /// </summary>
        public string SilkTech
        {
            get { return GetProperty(SilkTechProperty); }
            set { SetProperty(SilkTechProperty, value); }
        }

        /// <summary>
        /// 直丝批次
        /// </summary>
        [Label("直丝批次")]
        public static readonly Property<string> StraightSilkBatchProperty = P<ProductionNote>.Register(e => e.StraightSilkBatch);

        /// <summary>
        /// First of a straight/curved pair of fields. CurveSilkBatch, CurveProdBatch,
        /// CurveSilkCancelBatch and CurveSilkRequirement mirror this group, and FlatBatchConfirm
        /// and CurveBatchConfirm record a confirmation for each side.
        /// </summary>
        public string StraightSilkBatch
        {
            get { return GetProperty(StraightSilkBatchProperty); }
            set { SetProperty(StraightSilkBatchProperty, value); }
        }

        /// <summary>
        /// 直丝生产批次
        /// </summary>
        [Label("直丝生产批次")]
        public static readonly Property<string> StraightProdBatchProperty = P<ProductionNote>.Register(e => e.StraightProdBatch);

        /// <summary>
        /// Production batch for straight silk, stored apart from StraightSilkBatch; neither is
        /// derived from the other.
        /// </summary>
        public string StraightProdBatch
        {
            get { return GetProperty(StraightProdBatchProperty); }
            set { SetProperty(StraightProdBatchProperty, value); }
        }

        /// <summary>
        /// 曲丝批次
        /// </summary>
        [Label("曲丝批次")]
        public static readonly Property<string> CurveSilkBatchProperty = P<ProductionNote>.Register(e => e.CurveSilkBatch);

        /// <summary>
        /// Curved-silk counterpart of StraightSilkBatch.
        /// </summary>
        public string CurveSilkBatch
        {
            get { return GetProperty(CurveSilkBatchProperty); }
            set { SetProperty(CurveSilkBatchProperty, value); }
        }

        /// <summary>
        /// 曲丝生产批次
        /// </summary>
        [Label("曲丝生产批次")]
        public static readonly Property<string> CurveProdBatchProperty = P<ProductionNote>.Register(e => e.CurveProdBatch);

        /// <summary>
        /// Curved-silk counterpart of StraightProdBatch.
        /// </summary>
        public string CurveProdBatch
        {
            get { return GetProperty(CurveProdBatchProperty); }
            set { SetProperty(CurveProdBatchProperty, value); }
        }

        /// <summary>
        /// 直丝作废批次
        /// </summary>
        [Label("直丝作废批次")]
        public static readonly Property<string> StraightSilkCancelBatchProperty = P<ProductionNote>.Register(e => e.StraightSilkCancelBatch);

        /// <summary>
        /// Cancelled straight batches kept as one string rather than a list, so any separator used
        /// between several batches is set by the code that writes it.
        /// </summary>
        public string StraightSilkCancelBatch
        {
            get { return GetProperty(StraightSilkCancelBatchProperty); }
            set { SetProperty(StraightSilkCancelBatchProperty, value); }
        }

        /// <summary>
        /// 曲丝作废批次
        /// </summary>
        [Label("曲丝作废批次")]
        public static readonly Property<string> CurveSilkCancelBatchProperty = P<ProductionNote>.Register(e => e.CurveSilkCancelBatch);

        /// <summary>
        /// Curved-silk counterpart of StraightSilkCancelBatch, also a single string.
        /// </summary>
        public string CurveSilkCancelBatch
        {
            get { return GetProperty(CurveSilkCancelBatchProperty); }
            set { SetProperty(CurveSilkCancelBatchProperty, value); }
        }

        /// <summary>
        /// 直丝特殊要求
        /// </summary>
        [Label("直丝特殊要求")]
        public static readonly Property<string> StraightSilkRequirementProperty = P<ProductionNote>.Register(e => e.StraightSilkRequirement);

        /// <summary>
        /// Free-text requirement for the straight side, with no length cap.
        /// </summary>
        public string StraightSilkRequirement
        {
            get { return GetProperty(StraightSilkRequirementProperty); }
            set { SetProperty(StraightSilkRequirementProperty, value); }
        }

        /// <summary>
        /// 曲丝特殊要求
        /// </summary>
        [Label("曲丝特殊要求")]
        public static readonly Property<string> CurveSilkRequirementProperty = P<ProductionNote>.Register(e => e.CurveSilkRequirement);

        /// <summary>
        /// Curved-side requirement text, paired with StraightSilkRequirement.
        /// </summary>
        public string CurveSilkRequirement
        {
            get { return GetProperty(CurveSilkRequirementProperty); }
            set { SetProperty(CurveSilkRequirementProperty, value); }
        }

        /// <summary>
        /// 网格批次记录
        /// </summary>
        [Label("网格批次记录")]
        public static readonly Property<string> GridBatchRecordProperty = P<ProductionNote>.Register(e => e.GridBatchRecord);

        /// <summary>
        /// Batch record held as one string, not as child rows.
        /// </summary>
        public string GridBatchRecord
        {
            get { return GetProperty(GridBatchRecordProperty); }
            set { SetProperty(GridBatchRecordProperty, value); }
        }

        /// <summary>
        /// 底布批次记录
        /// </summary>
        [Label("底布批次记录")]
        public static readonly Property<string> BaseClothBatchRecordProperty = P<ProductionNote>.Register(e => e.BaseClothBatchRecord);

        /// <summary>
        /// Single-string batch record like GridBatchRecord.
        /// </summary>
        public string BaseClothBatchRecord
        {
            get { return GetProperty(BaseClothBatchRecordProperty); }
            set { SetProperty(BaseClothBatchRecordProperty, value); }
        }

        /// <summary>
        /// 不打孔卷号
        /// </summary>
        [Label("不打孔卷号")]
        public static readonly Property<string> NoRollVolumeNoProperty = P<ProductionNote>.Register(e => e.NoRollVolumeNo);

        /// <summary>
        /// Roll numbers kept as one text value, so ranges or lists are encoded by whoever writes
        /// them.
        /// </summary>
        public string NoRollVolumeNo
        {
            get { return GetProperty(NoRollVolumeNoProperty); }
            set { SetProperty(NoRollVolumeNoProperty, value); }
        }

        /// <summary>
        /// 翻毯
        /// </summary>
        [Label("翻毯")]
        public static readonly Property<FlipCarpetType?> FlipCarpetTypeProperty = P<ProductionNote>.Register(e => e.FlipCarpetType);

        /// <summary>
        /// Nullable enum; null means no flip type has been chosen.
        /// </summary>
        public FlipCarpetType? FlipCarpetType
        {
            get { return GetProperty(FlipCarpetTypeProperty); }
            set { SetProperty(FlipCarpetTypeProperty, value); }
        }

        /// <summary>
        /// 发泡胶
        /// </summary>
        [Label("发泡胶")]
        public static readonly Property<YesNo?> StyrofoamProperty = P<ProductionNote>.Register(e => e.Styrofoam);

        /// <summary>
        /// Three-state YesNo?, so 'not set' is distinct from 'no'.
        /// </summary>
        public YesNo? Styrofoam
        {
            get { return GetProperty(StyrofoamProperty); }
            set { SetProperty(StyrofoamProperty, value); }
        }

        /// <summary>
        /// 辅材
        /// </summary>
        [Label("辅材")]
        public static readonly Property<string> AuxiliaryMaterialProperty = P<ProductionNote>.Register(e => e.AuxiliaryMaterial);

        /// <summary>
        /// Free-text description. The structured auxiliary items live as ProductNoteAuxiliaryItem
        /// rows in AuxiliaryItemList near the end, and the two are not synchronised here.
        /// </summary>
        public string AuxiliaryMaterial
        {
            get { return GetProperty(AuxiliaryMaterialProperty); }
            set { SetProperty(AuxiliaryMaterialProperty, value); }
        }

        /// <summary>
        /// 草丝消耗
        /// </summary>
        [Label("单耗")]
        public static readonly Property<decimal?> CostProperty = P<ProductionNote>.Register(e => e.Cost);

        /// <summary>
        /// Nullable decimal carrying the same label as SingleQty. Null here means no value, whereas
        /// SingleQty is declared with a default of zero.
        /// </summary>
        public decimal? Cost
        {
            get { return GetProperty(CostProperty); }
            set { SetProperty(CostProperty, value); }
        }

        /// <summary>
        /// 关联下道工序的生产通知单
        /// </summary>
        [Label("下道工序的生产通知单")]
        public static readonly Property<double?> NextProductionNodeIdProperty = P<ProductionNote>.Register(e => e.NextProductionNodeId);

        /// <summary>
        /// Registered with plain Register on a double? rather than RegisterRefId, so there is no
        /// navigation property to the next note. PrevProductionNoteId below follows the same
        /// pattern, so notes of successive processes are linked only by raw ids.
        /// </summary>
        public double? NextProductionNodeId
        {
            get { return GetProperty(NextProductionNodeIdProperty); }
            set { SetProperty(NextProductionNodeIdProperty, value); }
        }

        /// <summary>
        /// 是否簇绒
        /// </summary>
        [Label("是否簇绒")]
        public static readonly Property<bool> IsTuftingProperty = P<ProductionNote>.Register(e => e.IsTufting);

        /// <summary>
        /// Plain bool selecting the tufting stage. TuftingFinishQty, TuftingFinishRate and
        /// TuftingRemark hold that stage's data whatever this flag says.
        /// </summary>
        public bool IsTufting
        {
            get { return GetProperty(IsTuftingProperty); }
            set { SetProperty(IsTuftingProperty, value); }
        }

        /// <summary>
        /// 是否背胶
        /// </summary>
        [Label("是否背胶")]
        public static readonly Property<bool> IsAdhesiveProperty = P<ProductionNote>.Register(e => e.IsAdhesive);

        /// <summary>
        /// Plain bool for the backing-glue stage, paired with AdhesiveRemark below.
        /// </summary>
        public bool IsAdhesive
        {
            get { return GetProperty(IsAdhesiveProperty); }
            set { SetProperty(IsAdhesiveProperty, value); }
        }

        /// <summary>
        /// 簇绒备注
        /// </summary>
        [MaxLength(4000)]
        [Label("簇绒备注")]
        public static readonly Property<string> TuftingRemarkProperty = P<ProductionNote>.Register(e => e.TuftingRemark);

        /// <summary>
        /// Tufting remark capped at 4000 characters by [MaxLength].
        /// </summary>
        public string TuftingRemark
        {
            get { return GetProperty(TuftingRemarkProperty); }
            set { SetProperty(TuftingRemarkProperty, value); }
        }

        /// <summary>
        /// 背胶备注
        /// </summary>
        [MaxLength(4000)]
        [Label("背胶备注")]
        public static readonly Property<string> AdhesiveRemarkProperty = P<ProductionNote>.Register(e => e.AdhesiveRemark);

        /// <summary>
        /// Backing-glue remark with the same 4000-character cap as TuftingRemark.
        /// </summary>
        public string AdhesiveRemark
        {
            get { return GetProperty(AdhesiveRemarkProperty); }
            set { SetProperty(AdhesiveRemarkProperty, value); }
        }

        /// <summary>
        /// 粘度记录
        /// </summary>
        [Label("粘度记录")]
        public static readonly ListProperty<EntityList<ViscosityTest>> ViscosityTestListProperty = P<ProductionNote>.RegisterList(e => e.ViscosityTestList);

        /// <summary>
        /// Child list of ViscosityTest rows with only a getter. The list object comes from
        /// GetLazyList over the registered descriptor, so rows are added or removed through the
        /// returned EntityList rather than by assigning a new list.
        /// </summary>
        public EntityList<ViscosityTest> ViscosityTestList
        {
            get { return GetLazyList(ViscosityTestListProperty); }
        }

        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<ProductionNote>.Register(e => e.Remark);

        /// <summary>
        /// General remark with no length attribute, unlike PlanRemark and the stage remarks.
        /// </summary>
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

        /// <summary>
        /// 生产批次
        /// </summary>
        [Label("生产批次")]
        public static readonly Property<string> ProductBatchProperty = P<ProductionNote>.Register(e => e.ProductBatch);

        /// <summary>
        /// A single batch string. ProductLotList at the end holds ProductLot children, and this
        /// field is not filled from that list here.
        /// </summary>
        public string ProductBatch
        {
            get { return GetProperty(ProductBatchProperty); }
            set { SetProperty(ProductBatchProperty, value); }
        }

        /// <summary>
        /// 对应上一道工序的生产通知单
        /// </summary>
        [Label("上一道工序的生产通知单")]
        public static readonly Property<double?> PrevProductionNoteIdProperty = P<ProductionNote>.Register(e => e.PrevProductionNoteId);

        /// <summary>
        /// Raw nullable id like NextProductionNodeId, with no reference descriptor, so reaching the
        /// previous note requires a separate lookup by this value.
        /// </summary>
        public double? PrevProductionNoteId
        {
            get { return GetProperty(PrevProductionNoteIdProperty); }
            set { SetProperty(PrevProductionNoteIdProperty, value); }
        }

        /// <summary>
        /// 来源Id
        /// </summary>
        [Label("来源Id")]
        public static readonly Property<double?> SourceIdProperty = P<ProductionNote>.Register(e => e.SourceId);

        /// <summary>
        /// Nullable raw id registered with Register, not RegisterRefId, so it has no entity
        /// navigation attached.
        /// </summary>
        public double? SourceId
        {
            get { return GetProperty(SourceIdProperty); }
            set { SetProperty(SourceIdProperty, value); }
        }

        /// <summary>
        /// 计划备注
        /// </summary>
        [MaxLength(4000)]
        [Label("计划备注")]
        public static readonly Property<string> PlanRemarkProperty = P<ProductionNote>.Register(e => e.PlanRemark);

        /// <summary>
        /// Plan remark capped at 4000 characters.
        /// </summary>
        public string PlanRemark
        {
            get { return GetProperty(PlanRemarkProperty); }
            set { SetProperty(PlanRemarkProperty, value); }
        }

        /// <summary>
        /// 是否运动草
        /// </summary>
        [Label("是否运动草")]
        public static readonly Property<string> IsSportProperty = P<ProductionNote>.Register(e => e.IsSport);

        /// <summary>
        /// Typed as string although the name reads as a flag, so whatever values stand for yes and
        /// no are decided by the writers.
        /// </summary>
        public string IsSport
        {
            get { return GetProperty(IsSportProperty); }
            set { SetProperty(IsSportProperty, value); }
        }

        /// <summary>
        /// 色母号
        /// </summary>
        [Label("色母号")]
        public static readonly Property<string> ColorMasterBatchProperty = P<ProductionNote>.Register(e => e.ColorMasterBatch);

        /// <summary>
        /// Masterbatch number as text. ColorBatch, ColorMasterExt, OutColorBatch, InColorBatch,
        /// StraightColorBatch, CurveColorBatch and ColorMotherChanged are further independent
        /// strings on the same theme.
        /// </summary>
        public string ColorMasterBatch
        {
            get { return GetProperty(ColorMasterBatchProperty); }
            set { SetProperty(ColorMasterBatchProperty, value); }
        }

        /// <summary>
        /// 是否涂油
        /// </summary>
        [Label("是否涂油")]
        public static readonly Property<OilingType?> IsOilingProperty = P<ProductionNote>.Register(e => e.IsOiling);

        /// <summary>
        /// Nullable OilingType enum rather than a bool; null means not set.
        /// </summary>
        public OilingType? IsOiling
        {
            get { return GetProperty(IsOilingProperty); }
            set { SetProperty(IsOilingProperty, value); }
        }

        /// <summary>
        /// 内控克重
        /// </summary>
        [Label("内控克重")]
        public static readonly Property<decimal?> SilkWeightProperty = P<ProductionNote>.Register(e => e.SilkWeight);

        /// <summary>
        /// Nullable decimal weight. The range texts SilkWeightRange and WeightRange further down
        /// are separate strings and are not checked against this value here.
        /// </summary>
        public decimal? SilkWeight
        {
            get { return GetProperty(SilkWeightProperty); }
            set { SetProperty(SilkWeightProperty, value); }
        }

        /// <summary>
        /// 根/股
        /// </summary>
        [Label("根/股")]
        public static readonly Property<string> StrandProperty = P<ProductionNote>.Register(e => e.Strand);

        /// <summary>
        /// Kept as text, so a value such as a count of strands is not validated as a number.
        /// </summary>
        public string Strand
        {
            get { return GetProperty(StrandProperty); }
            set { SetProperty(StrandProperty, value); }
        }

        /// <summary>
        /// 待产量
        /// </summary>
        [Label("待产量")]
        public static readonly Property<decimal> ToBeProduceQtyProperty = P<ProductionNote>.Register(e => e.ToBeProduceQty);

        /// <summary>
        /// Decimal pending quantity. NoteUnproducedQty in the view region is a string, and the two
        /// are not synchronised in this class.
        /// </summary>
        public decimal ToBeProduceQty
        {
            get { return GetProperty(ToBeProduceQtyProperty); }
            set { SetProperty(ToBeProduceQtyProperty, value); }
        }

        /// <summary>
        /// 加强控水订单量
        /// </summary>
        [Label("加强控水订单量")]
        public static readonly Property<decimal> WaterControlQtyProperty = P<ProductionNote>.Register(e => e.WaterControlQty);

        /// <summary>
        /// Decimal quantity for the water-control order, stored apart from the IsWaterControl flag
        /// further down.
        /// </summary>
        public decimal WaterControlQty
        {
            get { return GetProperty(WaterControlQtyProperty); }
            set { SetProperty(WaterControlQtyProperty, value); }
        }

        /// <summary>
        /// 加强控水订单
        /// </summary>
        [Label("加强控水订单")]
        public static readonly Property<string> WaterControlRemarkProperty = P<ProductionNote>.Register(e => e.WaterControlRemark);

        /// <summary>
        /// Text companion of WaterControlQty.
        /// </summary>
        public string WaterControlRemark
        {
            get { return GetProperty(WaterControlRemarkProperty); }
            set { SetProperty(WaterControlRemarkProperty, value); }
        }

        /// <summary>
        /// 合同评审
        /// </summary>
        [Label("合同评审")]
        public static readonly Property<YesNo?> ContractReviewProperty = P<ProductionNote>.Register(e => e.ContractReview);

        /// <summary>
        /// Three-state YesNo? review flag.
        /// </summary>
        public YesNo? ContractReview
        {
            get { return GetProperty(ContractReviewProperty); }
            set { SetProperty(ContractReviewProperty, value); }
        }

        /// <summary>
        /// 配色要求
        /// </summary>
        [Label("配色要求")]
        public static readonly Property<ColorMatchRequire> ColorRequireProperty = P<ProductionNote>.Register(e => e.ColorRequire);

        /// <summary>
        /// Non-nullable ColorMatchRequire enum, paired with the text ColorBatch below.
        /// </summary>
        public ColorMatchRequire ColorRequire
        {
            get { return GetProperty(ColorRequireProperty); }
            set { SetProperty(ColorRequireProperty, value); }
        }

        /// <summary>
        /// 配色批次
        /// </summary>
        [Label("配色批次")]
        public static readonly Property<string> ColorBatchProperty = P<ProductionNote>.Register(e => e.ColorBatch);

        /// <summary>
        /// Colour-matching batch as text.
        /// </summary>
        public string ColorBatch
        {
            get { return GetProperty(ColorBatchProperty); }
            set { SetProperty(ColorBatchProperty, value); }
        }

        /// <summary>
        /// 色母附加值
        /// </summary>
        [Label("色母附加值")]
        public static readonly Property<string> ColorMasterExtProperty = P<ProductionNote>.Register(e => e.ColorMasterExt);

        /// <summary>
        /// Masterbatch extra value held as text.
        /// </summary>
        public string ColorMasterExt
        {
            get { return GetProperty(ColorMasterExtProperty); }
            set { SetProperty(ColorMasterExtProperty, value); }
        }

        /// <summary>
        /// 调拨工厂id
        /// </summary>
        [Label("调拨工厂")]
        public static readonly IRefIdProperty AllocateFactoryIdProperty = P<ProductionNote>.RegisterRefId<double>(e => e.AllocateFactoryId);

        /// <summary>
        /// Nullable Enterprise reference id for the allocation factory. Unlike FactoryCode and
        /// DemandFactory, this one links to an entity.
        /// </summary>
        public double? AllocateFactoryId
        {
            get { return (double?)GetRefNullableId(AllocateFactoryIdProperty); }
            set { SetRefNullableId(AllocateFactoryIdProperty, value); }
        }

        /// <summary>
        /// 调拨工厂
        /// </summary>
        public static readonly RefEntityProperty<Enterprise> AllocateFactoryProperty = P<ProductionNote>.RegisterRef(e => e.AllocateFactory, AllocateFactoryIdProperty);

        /// <summary>
        /// Entity side of the allocation factory link; its descriptor has no label of its own.
        /// </summary>
        public Enterprise AllocateFactory
        {
            get { return GetRefEntity(AllocateFactoryProperty); }
            set { SetRefEntity(AllocateFactoryProperty, value); }
        }

        /// <summary>
        /// 拉丝备注
        /// </summary>
        [Label("拉丝备注")]
        public static readonly Property<string> WireDrawRemarkProperty = P<ProductionNote>.Register(e => e.WireDrawRemark);

        /// <summary>
        /// Free-text remark with no length cap.
        /// </summary>
        public string WireDrawRemark
        {
            get { return GetProperty(WireDrawRemarkProperty); }
            set { SetProperty(WireDrawRemarkProperty, value); }
        }

        /// <summary>
        /// 换产备注
        /// </summary>
        [Label("换产备注")]
        public static readonly Property<string> WireTreatRemarkProperty = P<ProductionNote>.Register(e => e.WireTreatRemark);

        /// <summary>
        /// Another uncapped free-text remark.
        /// </summary>
        public string WireTreatRemark
        {
            get { return GetProperty(WireTreatRemarkProperty); }
            set { SetProperty(WireTreatRemarkProperty, value); }
        }

        /// <summary>
        /// 拉丝机台
        /// </summary>
        [Label("拉丝机台")]
        public static readonly Property<string> WireMachineNameProperty = P<ProductionNote>.Register(e => e.WireMachineName);

        /// <summary>
        /// Machine held as a name string. It is independent of the Machine reference and of
        /// CurrMachineDontMap.
        /// </summary>
        public string WireMachineName
        {
            get { return GetProperty(WireMachineNameProperty); }
            set { SetProperty(WireMachineNameProperty, value); }
        }

        /// <summary>
        /// 编制方式
        /// </summary>
        [Label("编织方式")]
        public static readonly Property<string> WeavingTypeNotMapProperty = P<ProductionNote>.Register(e => e.WeavingTypeNotMap);

        /// <summary>
        /// The label appears both on the descriptor above and on this CLR property. WeaveType
        /// further down is the enum-typed weaving field, while this one is text.
        /// </summary>
        [Label("编织方式")]
        public string WeavingTypeNotMap
        {
            get { return GetProperty(WeavingTypeNotMapProperty); }
            set { SetProperty(WeavingTypeNotMapProperty, value); }
        }

        /// <summary>
        /// 团数基准
        /// </summary>
        [Label("团数基准")]
        public static readonly Property<decimal> GroupQtyStdProperty = P<ProductionNote>.Register(e => e.GroupQtyStd);

        /// <summary>
        /// Decimal standard for group count, alongside GroupWeightReqs and the total GroupQty
        /// further down; none of the three is computed from the others here.
        /// </summary>
        public decimal GroupQtyStd
        {
            get { return GetProperty(GroupQtyStdProperty); }
            set { SetProperty(GroupQtyStdProperty, value); }
        }

        /// <summary>
        /// 团重要求
        /// </summary>
        [Label("团重要求")]
        public static readonly Property<decimal> GroupWeightReqsProperty = P<ProductionNote>.Register(e => e.GroupWeightReqs);

        /// <summary>
        /// Decimal weight requirement per group.
        /// </summary>
        public decimal GroupWeightReqs
        {
            get { return GetProperty(GroupWeightReqsProperty); }
            set { SetProperty(GroupWeightReqsProperty, value); }
        }

        /// <summary>
        /// 异常待处理量
        /// </summary>
        [Label("异常待处理量")]
        public static readonly Property<decimal> AbnormalQtyProperty = P<ProductionNote>.Register(e => e.AbnormalQty);

        /// <summary>
        /// Decimal quantity awaiting abnormal handling, separate from ScrappedQty and NgQty.
        /// </summary>
        public decimal AbnormalQty
        {
            get { return GetProperty(AbnormalQtyProperty); }
            set { SetProperty(AbnormalQtyProperty, value); }
        }

        /// <summary>
        /// 入库量
        /// </summary>
        [Label("入库量")]
        public static readonly Property<decimal> InboundQtyProperty = P<ProductionNote>.Register(e => e.InboundQty);

        /// <summary>
        /// Decimal inbound quantity, not derived from PassQty or FinishQty here.
        /// </summary>
        public decimal InboundQty
        {
            get { return GetProperty(InboundQtyProperty); }
            set { SetProperty(InboundQtyProperty, value); }
        }

        /// <summary>
        /// 反向张力块
        /// </summary>
        [Label("反向张力块")]
        public static readonly Property<YesNo?> ReverseTensionProperty = P<ProductionNote>.Register(e => e.ReverseTension);

        /// <summary>
        /// Three-state YesNo?; null means not set.
        /// </summary>
        public YesNo? ReverseTension
        {
            get { return GetProperty(ReverseTensionProperty); }
            set { SetProperty(ReverseTensionProperty, value); }
        }

        /// <summary>
        /// 是否倒置
        /// </summary>
        [Label("是否倒置")]
        public static readonly Property<YesNo?> IsInvertProperty = P<ProductionNote>.Register(e => e.IsInvert);

        /// <summary>
        /// Three-state YesNo? like ReverseTension.
        /// </summary>
        public YesNo? IsInvert
        {
            get { return GetProperty(IsInvertProperty); }
            set { SetProperty(IsInvertProperty, value); }
        }

        /// <summary>
        /// 喷管内径
        /// </summary>
        [Label("喷管内径mm")]
        public static readonly Property<string> InnerDiameterProperty = P<ProductionNote>.Register(e => e.InnerDiameter);

        /// <summary>
        /// This and the fields through BottomRollerTemp are strings although their labels name
        /// units (mm, g, °C). A value such as '85' is not checked as a number anywhere in this
        /// class.
        /// </summary>
        public string InnerDiameter
        {
            get { return GetProperty(InnerDiameterProperty); }
            set { SetProperty(InnerDiameterProperty, value); }
        }

        /// <summary>
        /// 配重
        /// </summary>
        [Label("配重g")]
        public static readonly Property<string> CounterweightProperty = P<ProductionNote>.Register(e => e.Counterweight);

        /// <summary>
        /// Weight as text, per the group note above InnerDiameter.
        /// </summary>
        public string Counterweight
        {
            get { return GetProperty(CounterweightProperty); }
            set { SetProperty(CounterweightProperty, value); }
        }

        /// <summary>
        /// 空气加热温度
        /// </summary>
        [Label("空气加热温度℃")]
        public static readonly Property<string> AirHeatTempProperty = P<ProductionNote>.Register(e => e.AirHeatTemp);

        /// <summary>
        /// Temperature stored as text.
        /// </summary>
        public string AirHeatTemp
        {
            get { return GetProperty(AirHeatTempProperty); }
            set { SetProperty(AirHeatTempProperty, value); }
        }

        /// <summary>
        /// 上罗拉温度
        /// </summary>
        [Label("上罗拉温度℃")]
        public static readonly Property<string> TopRollerTempProperty = P<ProductionNote>.Register(e => e.TopRollerTemp);

        /// <summary>
        /// Temperature stored as text.
        /// </summary>
        public string TopRollerTemp
        {
            get { return GetProperty(TopRollerTempProperty); }
            set { SetProperty(TopRollerTempProperty, value); }
        }

        /// <summary>
        /// 下罗拉温度
        /// </summary>
        [Label("下罗拉温度℃")]
        public static readonly Property<string> BottomRollerTempProperty = P<ProductionNote>.Register(e => e.BottomRollerTemp);

        /// <summary>
        /// Temperature stored as text, like TopRollerTemp.
        /// </summary>
        public string BottomRollerTemp
        {
            get { return GetProperty(BottomRollerTempProperty); }
            set { SetProperty(BottomRollerTempProperty, value); }
        }

        /// <summary>
        /// 是否喷水
        /// </summary>
        [Label("是否喷水")]
        public static readonly Property<bool> IsSprayWaterProperty = P<ProductionNote>.Register(e => e.IsSprayWater);

        /// <summary>
        /// Non-nullable bool, unlike IsColdWind just below.
        /// </summary>
        public bool IsSprayWater
        {
            get { return GetProperty(IsSprayWaterProperty); }
            set { SetProperty(IsSprayWaterProperty, value); }
        }

        /// <summary>
        /// 是否冷却风
        /// </summary>
        [Label("是否冷却风")]
        public static readonly Property<bool?> IsColdWindProperty = P<ProductionNote>.Register(e => e.IsColdWind);

        /// <summary>
        /// Nullable bool, so unlike IsSprayWater this flag can also be left unset.
        /// </summary>
        public bool? IsColdWind
        {
            get { return GetProperty(IsColdWindProperty); }
            set { SetProperty(IsColdWindProperty, value); }
        }

        /// <summary>
        /// 曲丝备注
        /// </summary>
        [Label("曲丝备注")]
        public static readonly Property<string> CurveSilkRemarkProperty = P<ProductionNote>.Register(e => e.CurveSilkRemark);

        /// <summary>
        /// Curved-silk remark with no length cap.
        /// </summary>
        public string CurveSilkRemark
        {
            get { return GetProperty(CurveSilkRemarkProperty); }
            set { SetProperty(CurveSilkRemarkProperty, value); }
        }

        /// <summary>
        /// 回料标识
        /// </summary>
        [Label("回料标识")]
        public static readonly Property<string> BackItemFlagProperty = P<ProductionNote>.Register(e => e.BackItemFlag);

        /// <summary>
        /// Flag held as a string rather than a bool, so its allowed values are set by the writers.
        /// </summary>
        public string BackItemFlag
        {
            get { return GetProperty(BackItemFlagProperty); }
            set { SetProperty(BackItemFlagProperty, value); }
        }

        /// <summary>
        /// 是否加强控水
        /// </summary>
        [Label("是否加强控水")]
        public static readonly Property<YesNo> IsWaterControlProperty = P<ProductionNote>.Register(e => e.IsWaterControl);

        /// <summary>
        /// Non-nullable YesNo, while WaterControlQty and WaterControlRemark hold the related
        /// quantity and text.
        /// </summary>
        public YesNo IsWaterControl
        {
            get { return GetProperty(IsWaterControlProperty); }
            set { SetProperty(IsWaterControlProperty, value); }
        }

        /// <summary>
        /// 是否锭翼
        /// </summary>
        [Label("是否锭翼")]
        public static readonly Property<YesNo> IsFlyerProperty = P<ProductionNote>.Register(e => e.IsFlyer);

        /// <summary>
        /// Non-nullable YesNo, paired with the decimal IngotLength below.
        /// </summary>
        public YesNo IsFlyer
        {
            get { return GetProperty(IsFlyerProperty); }
            set { SetProperty(IsFlyerProperty, value); }
        }

        /// <summary>
        /// 锭长
        /// </summary>
        [Label("锭长")]
        public static readonly Property<decimal> IngotLengthProperty = P<ProductionNote>.Register(e => e.IngotLength);

        /// <summary>
        /// Decimal length, stored whatever IsFlyer says.
        /// </summary>
        public decimal IngotLength
        {
            get { return GetProperty(IngotLengthProperty); }
            set { SetProperty(IngotLengthProperty, value); }
        }

        /// <summary>
        /// 簇绒茬数
        /// </summary>
        [Label("总簇绒茬数")]
        public static readonly Property<decimal> StubbleQtyProperty = P<ProductionNote>.Register(e => e.StubbleQty);

        /// <summary>
        /// Decimal total, kept apart from GroupQty.
        /// </summary>
        public decimal StubbleQty
        {
            get { return GetProperty(StubbleQtyProperty); }
            set { SetProperty(StubbleQtyProperty, value); }
        }

        /// <summary>
        /// 团数
        /// </summary>
        [Label("总团数")]
        public static readonly Property<decimal> GroupQtyProperty = P<ProductionNote>.Register(e => e.GroupQty);

        /// <summary>
        /// Decimal total group count, separate from GroupQtyStd.
        /// </summary>
        public decimal GroupQty
        {
            get { return GetProperty(GroupQtyProperty); }
            set { SetProperty(GroupQtyProperty, value); }
        }

        /// <summary>
        /// 簇绒工厂Id
        /// </summary>
        [Label("簇绒工厂")]
        public static readonly IRefIdProperty TuftedFactoryIdProperty = P<ProductionNote>.RegisterRefId<double>(e => e.TuftedFactoryId);

        /// <summary>
        /// Nullable Enterprise reference id for the tufting factory. TuftedFacName further down
        /// carries the same label but is a separate string.
        /// </summary>
        public double? TuftedFactoryId
        {
            get { return (double?)GetRefNullableId(TuftedFactoryIdProperty); }
            set { SetRefNullableId(TuftedFactoryIdProperty, value); }
        }

        /// <summary>
        /// 簇绒工厂
        /// </summary>
        public static readonly RefEntityProperty<Enterprise> TuftedFactoryProperty = P<ProductionNote>.RegisterRef(e => e.TuftedFactory, TuftedFactoryIdProperty);

        /// <summary>
        /// Entity side of the tufting factory link.
        /// </summary>
        public Enterprise TuftedFactory
        {
            get { return GetRefEntity(TuftedFactoryProperty); }
            set { SetRefEntity(TuftedFactoryProperty, value); }
        }

        /// <summary>
        /// 簇绒工厂
        /// </summary>
        [Label("簇绒工厂")]
        public static readonly Property<string> TuftedFacNameProperty = P<ProductionNote>.Register(e => e.TuftedFacName);

        /// <summary>
        /// Text name labelled like the TuftedFactoryId reference. It is stored independently and is
        /// not read from TuftedFactory here, so the two can differ.
        /// </summary>
        public string TuftedFacName
        {
            get { return GetProperty(TuftedFacNameProperty); }
            set { SetProperty(TuftedFacNameProperty, value); }
        }

        /// <summary>
        /// 库存直丝批次
        /// </summary>
        [Label("库存直丝批次")]
        public static readonly Property<string> InventoryStraightBatchProperty = P<ProductionNote>.Register(e => e.InventoryStraightBatch);

        /// <summary>
        /// Inventory batch as text, one of three inventory batch strings.
        /// </summary>
        public string InventoryStraightBatch
        {
            get { return GetProperty(InventoryStraightBatchProperty); }
            set { SetProperty(InventoryStraightBatchProperty, value); }
        }

        /// <summary>
        /// 库存曲丝批次
        /// </summary>
        [Label("库存曲丝批次")]
        public static readonly Property<string> InventoryCurvedBatchProperty = P<ProductionNote>.Register(e => e.InventoryCurvedBatch);

        /// <summary>
        /// Curved-silk inventory batch text.
        /// </summary>
        public string InventoryCurvedBatch
        {
            get { return GetProperty(InventoryCurvedBatchProperty); }
            set { SetProperty(InventoryCurvedBatchProperty, value); }
        }

        /// <summary>
        /// 库存直曲批次
        /// </summary>
        [Label("库存直曲批次")]
        public static readonly Property<string> InventoryStraightCurvedBatchProperty = P<ProductionNote>.Register(e => e.InventoryStraightCurvedBatch);

        /// <summary>
        /// Combined straight/curved inventory batch, a third independent string.
        /// </summary>
        public string InventoryStraightCurvedBatch
        {
            get { return GetProperty(InventoryStraightCurvedBatchProperty); }
            set { SetProperty(InventoryStraightCurvedBatchProperty, value); }
        }

        /// <summary>
        /// 拌料备注
        /// </summary>
        [Label("拌料备注")]
        public static readonly Property<string> MixItemRemarkProperty = P<ProductionNote>.Register(e => e.MixItemRemark);

        /// <summary>
        /// Free-text remark with no length cap.
        /// </summary>
        public string MixItemRemark
        {
            get { return GetProperty(MixItemRemarkProperty); }
            set { SetProperty(MixItemRemarkProperty, value); }
        }

        /// <summary>
        /// 领用色母号
        /// </summary>
        [Label("领用色母号")]
        public static readonly Property<string> OutColorBatchProperty = P<ProductionNote>.Register(e => e.OutColorBatch);

        /// <summary>
        /// Issued masterbatch number; InColorBatch below holds the inbound one separately.
        /// </summary>
        public string OutColorBatch
        {
            get { return GetProperty(OutColorBatchProperty); }
            set { SetProperty(OutColorBatchProperty, value); }
        }

        /// <summary>
        /// 入库色母号
        /// </summary>
        [Label("入库色母号")]
        public static readonly Property<string> InColorBatchProperty = P<ProductionNote>.Register(e => e.InColorBatch);

        /// <summary>
        /// Inbound masterbatch number, independent of OutColorBatch.
        /// </summary>
        public string InColorBatch
        {
            get { return GetProperty(InColorBatchProperty); }
            set { SetProperty(InColorBatchProperty, value); }
        }

        /// <summary>
        /// 编制备注
        /// </summary>
        [Label("KDK编织备注")]
        public static readonly Property<string> WeaveRemarkProperty = P<ProductionNote>.Register(e => e.WeaveRemark);

        /// <summary>
        /// Weaving remark, uncapped text.
        /// </summary>
        public string WeaveRemark
        {
            get { return GetProperty(WeaveRemarkProperty); }
            set { SetProperty(WeaveRemarkProperty, value); }
        }

        /// <summary>
        /// 编制类型
        /// </summary>
        [Label("编织类型")]
        public static readonly Property<WeaveType?> WeaveTypeProperty = P<ProductionNote>.Register(e => e.WeaveType);

        /// <summary>
        /// Nullable WeaveType enum, alongside the text WeavingTypeNotMap.
        /// </summary>
        public WeaveType? WeaveType
        {
            get { return GetProperty(WeaveTypeProperty); }
            set { SetProperty(WeaveTypeProperty, value); }
        }

        /// <summary>
        /// 编织针数
        /// </summary>
        [Label("编织针数")]
        public static readonly Property<string> NeedlesNumProperty = P<ProductionNote>.Register(e => e.NeedlesNum);

        /// <summary>
        /// Needle count stored as text, not as a number.
        /// </summary>
        public string NeedlesNum
        {
            get { return GetProperty(NeedlesNumProperty); }
            set { SetProperty(NeedlesNumProperty, value); }
        }

        /// <summary>
        /// 一次热处理
        /// </summary>
        [Label("一次热处理℃")]
        public static readonly Property<string> HeatTreat1Property = P<ProductionNote>.Register(e => e.HeatTreat1);

        /// <summary>
        /// Temperature as text, whereas its duration HeatTime1 is a nullable int.
        /// </summary>
        public string HeatTreat1
        {
            get { return GetProperty(HeatTreat1Property); }
            set { SetProperty(HeatTreat1Property, value); }
        }

        /// <summary>
        /// 二次热处理
        /// </summary>
        [Label("二次热处理℃")]
        public static readonly Property<string> HeatTreat2Property = P<ProductionNote>.Register(e => e.HeatTreat2);

        /// <summary>
        /// Second temperature as text, paired with HeatTime2.
        /// </summary>
        public string HeatTreat2
        {
            get { return GetProperty(HeatTreat2Property); }
            set { SetProperty(HeatTreat2Property, value); }
        }

        /// <summary>
        /// 一次热处理时长
        /// </summary>
        [Label("一次热处理时长（分钟）")]
        public static readonly Property<int?> HeatTime1Property = P<ProductionNote>.Register(e => e.HeatTime1);

        /// <summary>
        /// Nullable int; the label gives the unit as minutes.
        /// </summary>
        public int? HeatTime1
        {
            get { return GetProperty(HeatTime1Property); }
            set { SetProperty(HeatTime1Property, value); }
        }

        /// <summary>
        /// 二次热处理时长
        /// </summary>
        [Label("二次热处理时长（分钟）")]
        public static readonly Property<int?> HeatTime2Property = P<ProductionNote>.Register(e => e.HeatTime2);

        /// <summary>
        /// Nullable int in minutes, paired with HeatTreat2.
        /// </summary>
        public int? HeatTime2
        {
            get { return GetProperty(HeatTime2Property); }
            set { SetProperty(HeatTime2Property, value); }
        }

        /// <summary>
        /// 热处理备注
        /// </summary>
        [Label("KDK热处理备注")]
        public static readonly Property<string> HeatTreatRemarkProperty = P<ProductionNote>.Register(e => e.HeatTreatRemark);

        /// <summary>
        /// Heat-treatment remark, uncapped text.
        /// </summary>
        public string HeatTreatRemark
        {
            get { return GetProperty(HeatTreatRemarkProperty); }
            set { SetProperty(HeatTreatRemarkProperty, value); }
        }

        /// <summary>
        /// 废丝编码
        /// </summary>
        [Label("废丝编码")]
        public static readonly Property<string> ScrapSilkCodeProperty = P<ProductionNote>.Register(e => e.ScrapSilkCode);

        /// <summary>
        /// Code held as text, not as a reference to an item.
        /// </summary>
        public string ScrapSilkCode
        {
            get { return GetProperty(ScrapSilkCodeProperty); }
            set { SetProperty(ScrapSilkCodeProperty, value); }
        }

        /// <summary>
        /// 废丝名称
        /// </summary>
        [Label("废丝名称")]
        public static readonly Property<string> ScrapSilkNameProperty = P<ProductionNote>.Register(e => e.ScrapSilkName);

        /// <summary>
        /// Name held as text beside ScrapSilkCode; the two are not cross-checked.
        /// </summary>
        public string ScrapSilkName
        {
            get { return GetProperty(ScrapSilkNameProperty); }
            set { SetProperty(ScrapSilkNameProperty, value); }
        }

        /// <summary>
        /// 废丝造粒备注
        /// </summary>
        [Label("废丝造粒备注")]
        public static readonly Property<string> PelletingRemarkProperty = P<ProductionNote>.Register(e => e.PelletingRemark);

        /// <summary>
        /// Free-text remark.
        /// </summary>
        public string PelletingRemark
        {
            get { return GetProperty(PelletingRemarkProperty); }
            set { SetProperty(PelletingRemarkProperty, value); }
        }

        /// <summary>
        /// 喷丝板信息列表
        /// </summary>
        [Label("喷丝板信息")]
        public static readonly ListProperty<EntityList<ProductSpinPlate>> ProductSpinPlateListProperty =
            P<ProductionNote>.RegisterList(e => e.ProductSpinPlateList);

        /// <summary>
        /// Read-only child list of ProductSpinPlate rows obtained through GetLazyList.
        /// SpinPlateTime and SpinPlateOver at the end are separate scalar fields on the note.
        /// </summary>
        public EntityList<ProductSpinPlate> ProductSpinPlateList
        {
            get { return GetLazyList(ProductSpinPlateListProperty); }
        }

        /// <summary>
        /// 流动卡类型
        /// </summary>
        [Label("流动卡类型")]
        public static readonly Property<FlowCardType?> FlowCardTypeProperty = P<ProductionNote>.Register(e => e.FlowCardType);

        /// <summary>
        /// Nullable FlowCardType enum; null means not set.
        /// </summary>
        public FlowCardType? FlowCardType
        {
            get { return GetProperty(FlowCardTypeProperty); }
            set { SetProperty(FlowCardTypeProperty, value); }
        }

        /// <summary>
        /// 原料备注
        /// </summary>
        [Label("原料备注")]
        public static readonly Property<string> RawMatRemarkProperty = P<ProductionNote>.Register(e => e.RawMatRemark);

        /// <summary>
        /// Raw material remark, uncapped text.
        /// </summary>
        public string RawMatRemark
        {
            get { return GetProperty(RawMatRemarkProperty); }
            set { SetProperty(RawMatRemarkProperty, value); }
        }

        /// <summary>
        /// 需求工厂
        /// </summary>
        [Label("需求工厂")]
        public static readonly Property<string> DemandFactoryProperty = P<ProductionNote>.Register(e => e.DemandFactory);

        /// <summary>
        /// Factory as a plain string, unlike the Enterprise references.
        /// </summary>
        public string DemandFactory
        {
            get { return GetProperty(DemandFactoryProperty); }
            set { SetProperty(DemandFactoryProperty, value); }
        }

        /// <summary>
        /// 特殊合同ID
        /// </summary>
        [Label("特殊合同ID")]
        public static readonly Property<string> SpecialContractProperty = P<ProductionNote>.Register(e => e.SpecialContract);

        /// <summary>
        /// Contract id kept as text, paired with the enum HasSpclContract.
        /// </summary>
        public string SpecialContract
        {
            get { return GetProperty(SpecialContractProperty); }
            set { SetProperty(SpecialContractProperty, value); }
        }

        /// <summary>
        /// 备料时间
        /// </summary>
        [Label("备料时间")]
        public static readonly Property<DateTime?> PreItemDateProperty = P<ProductionNote>.Register(e => e.PreItemDate);

        /// <summary>
        /// Nullable preparation time, stored apart from PreItemState.
        /// </summary>
        public DateTime? PreItemDate
        {
            get { return GetProperty(PreItemDateProperty); }
            set { SetProperty(PreItemDateProperty, value); }
        }

        /// <summary>
        /// 排序序号
        /// </summary>
        [Label("排序序号")]
        public static readonly Property<double> INDEX_Property = P<ProductionNote>.Register(e => e.INDEX_);

        /// <summary>
        /// Ordering number typed as double, separate from the int SortIndex.
        /// </summary>
        public double INDEX_
        {
            get { return GetProperty(INDEX_Property); }
            set { SetProperty(INDEX_Property, value); }
        }

        /// <summary>
        /// 签单时间
        /// </summary>
        [Label("签单时间")]
        public static readonly Property<DateTime?> SigningTimeProperty = P<ProductionNote>.Register(e => e.SigningTime);

        /// <summary>
        /// Nullable signing time, independent of ResignDate.
        /// </summary>
        public DateTime? SigningTime
        {
            get { return GetProperty(SigningTimeProperty); }
            set { SetProperty(SigningTimeProperty, value); }
        }

        /// <summary>
        /// 重签次数
        /// </summary>
        [Label("重签次数")]
        public static readonly Property<int> ResignTimesProperty = P<ProductionNote>.Register(e => e.ResignTimes);

        /// <summary>
        /// Non-nullable int counter of re-signs. Nothing here increments it, so it changes only
        /// when a caller sets it.
        /// </summary>
        public int ResignTimes
        {
            get { return GetProperty(ResignTimesProperty); }
            set { SetProperty(ResignTimesProperty, value); }
        }

        /// <summary>
        /// 重签时间
        /// </summary>
        [Label("重签时间")]
        public static readonly Property<DateTime?> ResignDateProperty = P<ProductionNote>.Register(e => e.ResignDate);

        /// <summary>
        /// Nullable time kept beside ResignState and ResignTimes.
        /// </summary>
        public DateTime? ResignDate
        {
            get { return GetProperty(ResignDateProperty); }
            set { SetProperty(ResignDateProperty, value); }
        }

        /// <summary>
        /// 完工时间
        /// </summary>
        [Label("完工时间")]
        public static readonly Property<DateTime?> FinishDateProperty = P<ProductionNote>.Register(e => e.FinishDate);

        /// <summary>
        /// Nullable completion time, set independently of FinishQty.
        /// </summary>
        public DateTime? FinishDate
        {
            get { return GetProperty(FinishDateProperty); }
            set { SetProperty(FinishDateProperty, value); }
        }

        /// <summary>
        /// 是否额外面积计算
        /// </summary>
        [Label("是否额外面积计算")]
        public static readonly Property<bool> IsExtAreaCalcProperty = P<ProductionNote>.Register(e => e.IsExtAreaCalc);

        /// <summary>
        /// Flag only. The area values themselves are Area and SinglePieceArea, and no area is
        /// computed in this class.
        /// </summary>
        public bool IsExtAreaCalc
        {
            get { return GetProperty(IsExtAreaCalcProperty); }
            set { SetProperty(IsExtAreaCalcProperty, value); }
        }

        /// <summary>
        /// 直丝批次确认
        /// </summary>
        [Label("直丝批次确认")]
        public static readonly Property<ConfirmState> FlatBatchConfirmProperty = P<ProductionNote>.Register(e => e.FlatBatchConfirm);

        /// <summary>
        /// ConfirmState for the straight-silk batch, paired with CurveBatchConfirm below.
        /// </summary>
        public ConfirmState FlatBatchConfirm
        {
            get { return GetProperty(FlatBatchConfirmProperty); }
            set { SetProperty(FlatBatchConfirmProperty, value); }
        }

        /// <summary>
        /// 曲丝批次确认
        /// </summary>
        [Label("曲丝批次确认")]
        public static readonly Property<ConfirmState> CurveBatchConfirmProperty = P<ProductionNote>.Register(e => e.CurveBatchConfirm);

        /// <summary>
        /// ConfirmState for the curved-silk batch.
        /// </summary>
        public ConfirmState CurveBatchConfirm
        {
            get { return GetProperty(CurveBatchConfirmProperty); }
            set { SetProperty(CurveBatchConfirmProperty, value); }
        }

        /// <summary>
        /// 草坪工艺确认
        /// </summary>
        [Label("草坪工艺审核")]
        public static readonly Property<ConfirmState> LawnTechConfirmProperty = P<ProductionNote>.Register(e => e.LawnTechConfirm);

        /// <summary>
        /// ConfirmState for LawnTech, stored separately from that text.
        /// </summary>
        public ConfirmState LawnTechConfirm
        {
            get { return GetProperty(LawnTechConfirmProperty); }
            set { SetProperty(LawnTechConfirmProperty, value); }
        }

        /// <summary>
        /// 是否需退料
        /// </summary>
        [Label("是否需退料")]
        public static readonly Property<bool> IsNeedMtlRtnProperty = P<ProductionNote>.Register(e => e.IsNeedMtlRtn);

        /// <summary>
        /// The only property the constructor presets, to true, so new notes need a material return
        /// unless a caller clears it.
        /// </summary>
        public bool IsNeedMtlRtn
        {
            get { return GetProperty(IsNeedMtlRtnProperty); }
            set { SetProperty(IsNeedMtlRtnProperty, value); }
        }

        /// <summary>
        /// 是否已触发退料安灯
        /// </summary>
        [Label("是否已触发退料安灯")]
        public static readonly Property<bool> IsMtlRtnAndonOnProperty = P<ProductionNote>.Register(e => e.IsMtlRtnAndonOn);

        /// <summary>
        /// Non-nullable bool recorded next to IsNeedMtlRtn; it is not set from that flag here.
        /// </summary>
        public bool IsMtlRtnAndonOn
        {
            get { return GetProperty(IsMtlRtnAndonOnProperty); }
            set { SetProperty(IsMtlRtnAndonOnProperty, value); }
        }

        /// <summary>
        /// 是否拆单
        /// </summary>
        [Label("是否拆单")]
        public static readonly Property<bool> IsSplitOrderProperty = P<ProductionNote>.Register(e => e.IsSplitOrder);

        /// <summary>
        /// Split-order flag. SplitOrderBy and ReleaseMachineDontMap record who split the note and
        /// where it was released.
        /// </summary>
        public bool IsSplitOrder
        {
            get { return GetProperty(IsSplitOrderProperty); }
            set { SetProperty(IsSplitOrderProperty, value); }
        }

        /// <summary>
        /// 是否指派
        /// </summary>
        [Label("是否指派")]
        public static readonly Property<string> IsAppointProperty = P<ProductionNote>.Register(e => e.IsAppoint);

        /// <summary>
        /// Typed as string despite the flag-like name.
        /// </summary>
        public string IsAppoint
        {
            get { return GetProperty(IsAppointProperty); }
            set { SetProperty(IsAppointProperty, value); }
        }

        /// <summary>
        /// 拆单人
        /// </summary>
        [Label("拆单人")]
        public static readonly IRefIdProperty SplitOrderByIdProperty = P<ProductionNote>.RegisterRefId<double>(e => e.SplitOrderById);

        /// <summary>
        /// Nullable Employee id for the person who split the note, with SplitOrderBy as its entity
        /// side.
        /// </summary>
        public double? SplitOrderById
        {
            get { return (double?)GetRefNullableId(SplitOrderByIdProperty); }
            set { SetRefNullableId(SplitOrderByIdProperty, value); }
        }

        /// <summary>
        /// 拆单人
        /// </summary>
        public static readonly RefEntityProperty<Employee> SplitOrderByProperty =
            P<ProductionNote>.RegisterRef(e => e.SplitOrderBy, SplitOrderByIdProperty);

        /// <summary>
        /// Entity side of the splitter link.
        /// </summary>
        public Employee SplitOrderBy
        {
            get { return GetRefEntity(SplitOrderByProperty); }
            set { SetRefEntity(SplitOrderByProperty, value); }
        }

        /// <summary>
        /// 拆单下发机台号
        /// </summary>
        [Label("拆单下发机台号")]
        public static readonly Property<string> ReleaseMachineDontMapProperty = P<ProductionNote>.Register(e => e.ReleaseMachineDontMap);

        /// <summary>
        /// Release machine held as text, independent of the CurrMachineDontMap reference in the
        /// view region.
        /// </summary>
        public string ReleaseMachineDontMap
        {
            get { return GetProperty(ReleaseMachineDontMapProperty); }
            set { SetProperty(ReleaseMachineDontMapProperty, value); }
        }


        /// <summary>
        /// 外卖草丝
        /// </summary>
        [Label("外卖草丝")]
        public static readonly Property<YesNo?> IsSaleOutGrassProperty
            = P<ProductionNote>.Register(e => e.IsSaleOutGrass);

        /// <summary>
        /// Three-state YesNo?, with the text details SoGrassDiameter and SoGrassGroupWeight below.
        /// </summary>
        public YesNo? IsSaleOutGrass
        {
            get { return GetProperty(IsSaleOutGrassProperty); }
            set { SetProperty(IsSaleOutGrassProperty, value); }
        }

        /// <summary>
        /// 外卖草丝卷径
        /// </summary>
        [Label("外卖草丝卷径")]
        public static readonly Property<string> SoGrassDiameterProperty
            = P<ProductionNote>.Register(e => e.SoGrassDiameter);

        /// <summary>
        /// Diameter as text rather than a number.
        /// </summary>
        public string SoGrassDiameter
        {
            get { return GetProperty(SoGrassDiameterProperty); }
            set { SetProperty(SoGrassDiameterProperty, value); }
        }

        /// <summary>
        /// 外卖草丝团重
        /// </summary>
        [Label("外卖草丝团重")]
        public static readonly Property<string> SoGrassGroupWeightProperty
            = P<ProductionNote>.Register(e => e.SoGrassGroupWeight);

        /// <summary>
        /// Group weight as text, unlike the decimal GroupWeightReqs.
        /// </summary>
        public string SoGrassGroupWeight
        {
            get { return GetProperty(SoGrassGroupWeightProperty); }
            set { SetProperty(SoGrassGroupWeightProperty, value); }
        }

        /// <summary>
        /// 色母号变更
        /// </summary>
        [Label("色母号变更")]
        public static readonly Property<string> ColorMotherChangedProperty
            = P<ProductionNote>.Register(e => e.ColorMotherChanged);

        /// <summary>
        /// Change record held as a single string.
        /// </summary>
        public string ColorMotherChanged
        {
            get { return GetProperty(ColorMotherChangedProperty); }
            set { SetProperty(ColorMotherChangedProperty, value); }
        }

        /// <summary>
        /// 合同行号
        /// </summary>
        [Label("合同行号")]
        public static readonly Property<string> ContractLineNoProperty = P<ProductionNote>.Register(e => e.ContractLineNo);

        /// <summary>
        /// Contract line as text, used with ContractNo.
        /// </summary>
        public string ContractLineNo
        {
            get { return GetProperty(ContractLineNoProperty); }
            set { SetProperty(ContractLineNoProperty, value); }
        }

        /// <summary>
        ///  检验进度
        /// </summary>
        [Label("检验进度")]
        public static readonly Property<InspectProgress?> InspectProgressProperty = P<ProductionNote>.Register(e => e.InspectProgress);

        /// <summary>
        /// Nullable InspectProgress enum; null means no progress recorded.
        /// </summary>
        public InspectProgress? InspectProgress
        {
            get { return GetProperty(InspectProgressProperty); }
            set { SetProperty(InspectProgressProperty, value); }
        }

        /// <summary>
        /// 包装版本号
        /// </summary>
        [Label("包装要求版号")]
        public static readonly Property<string> PackageVersionProperty = P<ProductionNote>.Register(e => e.PackageVersion);

        /// <summary>
        /// Packaging version text, separate from Version.
        /// </summary>
        public string PackageVersion
        {
            get { return GetProperty(PackageVersionProperty); }
            set { SetProperty(PackageVersionProperty, value); }
        }

        /// <summary>
        /// 是否库存
        /// </summary>
        [Label("是否库存")]
        public static readonly Property<bool> IsInventoryProperty = P<ProductionNote>.Register(e => e.IsInventory);

        /// <summary>
        /// Non-nullable bool, with InvType and InvRemark further down giving detail.
        /// </summary>
        public bool IsInventory
        {
            get { return GetProperty(IsInventoryProperty); }
            set { SetProperty(IsInventoryProperty, value); }
        }

        /// <summary>
        /// 委外裁切
        /// </summary>
        [Label("委外裁切")]
        public static readonly Property<bool?> IsOutCutProperty
            = P<ProductionNote>.Register(e => e.IsOutCut);

        /// <summary>
        /// Nullable bool, so outsourced cutting can also be unrecorded. It is independent of
        /// CutType.
        /// </summary>
        public bool? IsOutCut
        {
            get { return GetProperty(IsOutCutProperty); }
            set { SetProperty(IsOutCutProperty, value); }
        }

        /// <summary>
        /// 卷长
        /// </summary>
        [Label("卷长(m)")]
        public static readonly Property<decimal> VolumeLongProperty
            = P<ProductionNote>.Register(e => e.VolumeLong);

        /// <summary>
        /// Decimal roll length whose label gives metres.
        /// </summary>
        public decimal VolumeLong
        {
            get { return GetProperty(VolumeLongProperty); }
            set { SetProperty(VolumeLongProperty, value); }
        }

        /// <summary>
        /// 幅宽
        /// </summary>
        [Label("幅宽(m)")]
        public static readonly Property<decimal> WidthProperty
            = P<ProductionNote>.Register(e => e.Width);

        /// <summary>
        /// Decimal width in metres. JoinWidths below is a text alternative with nearly the same
        /// label.
        /// </summary>
        public decimal Width
        {
            get { return GetProperty(WidthProperty); }
            set { SetProperty(WidthProperty, value); }
        }

        /// <summary>
        /// 拼接幅宽
        /// </summary>
        [Label("幅宽")]
        public static readonly Property<string> JoinWidthsProperty
            = P<ProductionNote>.Register(e => e.JoinWidths);

        /// <summary>
        /// Text form, so several joined widths can be listed in one value. It is not derived from
        /// Width.
        /// </summary>
        public string JoinWidths
        {
            get { return GetProperty(JoinWidthsProperty); }
            set { SetProperty(JoinWidthsProperty, value); }
        }

        /// <summary>
        /// 面积
        /// </summary>
        [Label("单卷面积(㎡)")]
        public static readonly Property<decimal> AreaProperty
            = P<ProductionNote>.Register(e => e.Area);

        /// <summary>
        /// Per-roll area held as its own decimal; it is not calculated from VolumeLong and Width in
        /// this class.
        /// </summary>
        public decimal Area
        {
            get { return GetProperty(AreaProperty); }
            set { SetProperty(AreaProperty, value); }
        }

        /// <summary>
        /// 标签数量
        /// </summary>
        [Label("标签数量")]
        public static readonly Property<string> LabelNumberProperty
            = P<ProductionNote>.Register(e => e.LabelNumber);

        /// <summary>
        /// Label count kept as text.
        /// </summary>
        public string LabelNumber
        {
            get { return GetProperty(LabelNumberProperty); }
            set { SetProperty(LabelNumberProperty, value); }
        }

        /// <summary>
        /// 箱打印数量
        /// </summary>
        [Label("箱号已打印数量")]
        public static readonly Property<int> BoxPrintedQtyProperty
            = P<ProductionNote>.Register(e => e.BoxPrintedQty);

        /// <summary>
        /// Int counter of printed box numbers. Nothing here increments it, so it changes only when
        /// callers set it.
        /// </summary>
        public int BoxPrintedQty
        {
            get { return GetProperty(BoxPrintedQtyProperty); }
            set { SetProperty(BoxPrintedQtyProperty, value); }
        }

        /// <summary>
        /// 卷打印数量
        /// </summary>
        [Label("卷号已打印数量")]
        public static readonly Property<int> VolumePrintedQtyProperty
            = P<ProductionNote>.Register(e => e.VolumePrintedQty);

        /// <summary>
        /// Int counter of printed roll numbers, maintained like BoxPrintedQty.
        /// </summary>
        public int VolumePrintedQty
        {
            get { return GetProperty(VolumePrintedQtyProperty); }
            set { SetProperty(VolumePrintedQtyProperty, value); }
        }

        /// <summary>
        /// 包装类型
        /// </summary>
        [Label("包装类型")]
        public static readonly Property<PackType?> PackTypeProperty
            = P<ProductionNote>.Register(e => e.PackType);

        /// <summary>
        /// Nullable PackType enum; null means not chosen.
        /// </summary>
        public PackType? PackType
        {
            get { return GetProperty(PackTypeProperty); }
            set { SetProperty(PackTypeProperty, value); }
        }

        /// <summary>
        /// 背胶完工数量
        /// </summary>
        [Label("背胶完工数量")]
        public static readonly Property<string> SuperFinishQtyProperty
            = P<ProductionNote>.Register(e => e.SuperFinishQty);

        /// <summary>
        /// Backing-glue completion kept as text, while GlueFinishQty holds a decimal with a similar
        /// label.
        /// </summary>
        public string SuperFinishQty
        {
            get { return GetProperty(SuperFinishQtyProperty); }
            set { SetProperty(SuperFinishQtyProperty, value); }
        }

        /// <summary>
        /// 背胶不合格数
        /// </summary>
        [Label("背胶不合格数")]
        public static readonly Property<string> SuperNgQtyProperty
          = P<ProductionNote>.Register(e => e.SuperNgQty);

        /// <summary>
        /// NG count kept as text, unlike the decimal NgQty.
        /// </summary>
        public string SuperNgQty
        {
            get { return GetProperty(SuperNgQtyProperty); }
            set { SetProperty(SuperNgQtyProperty, value); }
        }

        /// <summary>
        /// 单片面积
        /// </summary>
        [Label("单片面积")]
        public static readonly Property<decimal> SinglePieceAreaProperty
          = P<ProductionNote>.Register(e => e.SinglePieceArea);

        /// <summary>
        /// Decimal area per piece, stored apart from Area and ChipNumbers.
        /// </summary>
        public decimal SinglePieceArea
        {
            get { return GetProperty(SinglePieceAreaProperty); }
            set { SetProperty(SinglePieceAreaProperty, value); }
        }

        /// <summary>
        /// 片数
        /// </summary>
        [Label("片数")]
        public static readonly Property<int> ChipNumbersProperty
          = P<ProductionNote>.Register(e => e.ChipNumbers);

        /// <summary>
        /// Int piece count; it is not multiplied into any area here.
        /// </summary>
        public int ChipNumbers
        {
            get { return GetProperty(ChipNumbersProperty); }
            set { SetProperty(ChipNumbersProperty, value); }
        }

        /// <summary>
        /// 网丝宽度
        /// </summary>
        [Label("网丝宽度")]
        public static readonly Property<string> MeshWidthProperty
          = P<ProductionNote>.Register(e => e.MeshWidth);

        /// <summary>
        /// Width as text, one of three mesh dimension strings next to IsMesh.
        /// </summary>
        public string MeshWidth
        {
            get { return GetProperty(MeshWidthProperty); }
            set { SetProperty(MeshWidthProperty, value); }
        }

        /// <summary>
        /// 网丝厚度
        /// </summary>
        [Label("网丝厚度")]
        public static readonly Property<string> MeshThicknessProperty
          = P<ProductionNote>.Register(e => e.MeshThickness);

        /// <summary>
        /// Thickness as text.
        /// </summary>
        public string MeshThickness
        {
            get { return GetProperty(MeshThicknessProperty); }
            set { SetProperty(MeshThicknessProperty, value); }
        }

        /// <summary>
        /// 开网长度
        /// </summary>
        [Label("开网长度")]
        public static readonly Property<string> MeshLengthProperty
          = P<ProductionNote>.Register(e => e.MeshLength);

        /// <summary>
        /// Length as text.
        /// </summary>
        public string MeshLength
        {
            get { return GetProperty(MeshLengthProperty); }
            set { SetProperty(MeshLengthProperty, value); }
        }

        /// <summary>
        /// 制单人
        /// </summary>
        [Label("制单人")]
        public static readonly Property<string> BillerProperty
          = P<ProductionNote>.Register(e => e.Biller);

        /// <summary>
        /// Biller as a name string, not an Employee reference.
        /// </summary>
        public string Biller
        {
            get { return GetProperty(BillerProperty); }
            set { SetProperty(BillerProperty, value); }
        }

        /// <summary>
        /// 待审核日期
        /// </summary>
        [Label("待审核日期")]
        public static readonly Property<DateTime?> WaitCheckDateProperty =
            P<ProductionNote>.Register(e => e.WaitCheckDate);

        /// <summary>
        /// Nullable timestamp for the wait-for-check step.
        /// </summary>
        public DateTime? WaitCheckDate
        {
            get { return GetProperty(WaitCheckDateProperty); }
            set { SetProperty(WaitCheckDateProperty, value); }
        }

        /// <summary>
        /// 签单完成日期
        /// </summary>
        [Label("签单完成日期")]
        public static readonly Property<DateTime?> AuditFinishDateProperty = P<ProductionNote>.Register(e => e.AuditFinishDate);

        /// <summary>
        /// Nullable completion time for signing, stored beside AuditDate.
        /// </summary>
        public DateTime? AuditFinishDate
        {
            get { return GetProperty(AuditFinishDateProperty); }
            set { SetProperty(AuditFinishDateProperty, value); }
        }

        /// <summary>
        /// 库存类型
        /// </summary>
        [Label("库存类型")]
        public static readonly Property<ZennotiaInvType?> InvTypeProperty =
            P<ProductionNote>.Register(e => e.InvType);

        /// <summary>
        /// Nullable ZennotiaInvType enum, paired with InvRemark.
        /// </summary>
        public ZennotiaInvType? InvType
        {
            get { return GetProperty(InvTypeProperty); }
            set { SetProperty(InvTypeProperty, value); }
        }

        /// <summary>
        /// 库存备注
        /// </summary>
        [Label("库存备注")]
        public static readonly Property<string> InvRemarkProperty =
            P<ProductionNote>.Register(e => e.InvRemark);

        /// <summary>
        /// Inventory remark text.
        /// </summary>
        public string InvRemark
        {
            get { return GetProperty(InvRemarkProperty); }
            set { SetProperty(InvRemarkProperty, value); }
        }

        /// <summary>
        /// 是否指定批次
        /// </summary>
        [Label("需指定批次")]
        public static readonly Property<bool> AppointBatchProperty = P<ProductionNote>.Register(e => e.AppointBatch);

        /// <summary>
        /// Flag saying batches must be designated. The designated batches themselves are the
        /// ProductNoteBatch rows in AppointBatchList; the flag and the list are not kept in step
        /// here.
        /// </summary>
        public bool AppointBatch
        {
            get { return GetProperty(AppointBatchProperty); }
            set { SetProperty(AppointBatchProperty, value); }
        }

        /// <summary>
        /// 模头滤网
        /// </summary>
        [Label("模头滤网")]
        public static readonly Property<MoldStrainer?> OnlineChannelProperty = P<ProductionNote>.Register(e => e.OnlineChannel);

        /// <summary>
        /// Holds a nullable MoldStrainer value; null means not set.
        /// </summary>
        public MoldStrainer? OnlineChannel
        {
            get { return GetProperty(OnlineChannelProperty); }
            set { SetProperty(OnlineChannelProperty, value); }
        }

        /// <summary>
        /// 走网目数
        /// </summary>
        [Label("走网目数")]
        public static readonly Property<MeshCount?> MeshCountProperty = P<ProductionNote>.Register(e => e.MeshCount);

        /// <summary>
        /// Nullable MeshCount enum.
        /// </summary>
        public MeshCount? MeshCount
        {
            get { return GetProperty(MeshCountProperty); }
            set { SetProperty(MeshCountProperty, value); }
        }

        /// <summary>
        /// 工艺参数
        /// </summary>
        [Label("工艺参数")]
        public static readonly ListProperty<EntityList<ProductBatchCraft>> ProdBatchCraftListProperty = P<ProductionNote>.RegisterList(e => e.ProdBatchCraftList);

        /// <summary>
        /// Like the other child lists that follow, this one has only a getter backed by
        /// GetLazyList. The RegisterList descriptor ties the ProductBatchCraft rows to this note.
        /// </summary>
        public EntityList<ProductBatchCraft> ProdBatchCraftList
        {
            get { return GetLazyList(ProdBatchCraftListProperty); }
        }

        /// <summary>
        /// 卷号段
        /// </summary>
        [Label("卷号段信息")]
        public static readonly ListProperty<EntityList<ProductNoteVolume>> VolumeListProperty = P<ProductionNote>.RegisterList(e => e.VolumeList);

        /// <summary>
        /// Roll-number segments as ProductNoteVolume children.
        /// </summary>
        public EntityList<ProductNoteVolume> VolumeList
        {
            get { return GetLazyList(VolumeListProperty); }
        }

        /// <summary>
        /// 批次指定
        /// </summary>
        [Label("指定批次")]
        public static readonly ListProperty<EntityList<ProductNoteBatch>> AppointBatchListProperty = P<ProductionNote>.RegisterList(e => e.AppointBatchList);

        /// <summary>
        /// ProductNoteBatch children that AppointBatch refers to.
        /// </summary>
        public EntityList<ProductNoteBatch> AppointBatchList
        {
            get { return GetLazyList(AppointBatchListProperty); }
        }

        /// <summary>
        /// 辅材指定
        /// </summary>
        [Label("辅材指定")]
        public static readonly ListProperty<EntityList<ProductNoteAuxiliaryItem>> AuxiliaryItemListProperty = P<ProductionNote>.RegisterList(e => e.AuxiliaryItemList);

        /// <summary>
        /// Structured auxiliary items; AuxiliaryMaterial holds a separate free-text description.
        /// </summary>
        public EntityList<ProductNoteAuxiliaryItem> AuxiliaryItemList
        {
            get { return GetLazyList(AuxiliaryItemListProperty); }
        }

        /// <summary>
        /// 附件管理
        /// </summary>
        [Label("附件")]
        public static readonly ListProperty<EntityList<ProductionNoteAttachment>> AttachmentListProperty = P<ProductionNote>.RegisterList(e => e.AttachmentList);

        /// <summary>
        /// Attachment rows for the note.
        /// </summary>
        public EntityList<ProductionNoteAttachment> AttachmentList
        {
            get { return GetLazyList(AttachmentListProperty); }
        }

        /// <summary>
        /// 批次管理
        /// </summary>
        [Label("批次列表")]
        public static readonly ListProperty<EntityList<ProductLot>> ProductLotListProperty = P<ProductionNote>.RegisterList(e => e.ProductLotList);

        /// <summary>
        /// ProductLot children, independent of the single ProductBatch string.
        /// </summary>
        public EntityList<ProductLot> ProductLotList
        {
            get { return GetLazyList(ProductLotListProperty); }
        }
        #endregion

        #region ViewProperty
        /// <summary>
        /// 单位名称
        /// </summary>
        [Label("单位名称")]
        public static readonly Property<string> UnitNameProperty =
            P<ProductionNote>.RegisterView(e => e.UnitName, p => p.Unit.Name);

        /// <summary>
        /// Registered with RegisterView and the path p.Unit.Name, so its value follows the Unit
        /// reference. It is the only view property here that also has a setter.
        /// </summary>
        public string UnitName
        {
            get { return GetProperty(UnitNameProperty); }
            set { SetProperty(UnitNameProperty, value); }
        }

        /// <summary>
        /// 工序名称
        /// </summary>
        [Label("工序名称")]
        public static readonly Property<string> ProcessNameProperty = P<ProductionNote>.RegisterView(e => e.ProcessName, p => p.Process.Name);

        /// <summary>
        /// Read-only view through p.Process.Name; it gives the name of whatever process ProcessId
        /// links.
        /// </summary>
        public string ProcessName
        {
            get { return GetProperty(ProcessNameProperty); }
        }

        /// <summary>
        /// 工序编码
        /// </summary>
        [Label("工序编码")]
        public static readonly Property<string> ProcessCodeProperty =
            P<ProductionNote>.RegisterView(e => e.ProcessCode, p => p.Process.Code);

        /// <summary>
        /// Read-only view of p.Process.Code.
        /// </summary>
        public string ProcessCode
        {
            get { return GetProperty(ProcessCodeProperty); }
        }

        /// <summary>
        /// 工序标识
        /// </summary>
        [Label("工序标识符")]
        public static readonly Property<ProcessNameEnum> PrimaryNameProperty = P<ProductionNote>.RegisterView(e => e.PrimaryName, p => p.Process.PrimaryName);

        /// <summary>
        /// Exposes the linked process's PrimaryName as a ProcessNameEnum on the note itself.
        /// </summary>
        public ProcessNameEnum PrimaryName
        {
            get { return GetProperty(PrimaryNameProperty); }
        }

        /// <summary>
        /// 机台名称
        /// </summary>
        [Label("机台名称")]
        public static readonly Property<string> MachineNameProperty = P<ProductionNote>.RegisterView(e => e.MachineName, p => p.Machine.Name);

        /// <summary>
        /// Read-only view of p.Machine.Name. It follows the Machine link, not WireMachineName or
        /// TuftingMachine.
        /// </summary>
        public string MachineName
        {
            get { return GetProperty(MachineNameProperty); }
        }

        /// <summary>
        /// 机台编码
        /// </summary>
        [Label("机台编码")]
        public static readonly Property<string> MachineCodeProperty = P<ProductionNote>.RegisterView(e => e.MachineCode, p => p.Machine.Code);

        /// <summary>
        /// Read-only view of p.Machine.Code.
        /// </summary>
        public string MachineCode
        {
            get { return GetProperty(MachineCodeProperty); }
        }

        /// <summary>
        /// 下发人名称
        /// </summary>
        [Label("下发人名称")]
        public static readonly Property<string> ReleaserNameProperty =
            P<ProductionNote>.RegisterView(e => e.ReleaserName, p => p.Releaser.Name);

        /// <summary>
        /// Read-only view of p.Releaser.Name.
        /// </summary>
        public string ReleaserName
        {
            get { return GetProperty(ReleaserNameProperty); }
        }

        /// <summary>
        /// 审核人名称
        /// </summary>
        [Label("审核人名称")]
        public static readonly Property<string> AuditEmployeeNameProperty =
            P<ProductionNote>.RegisterView(e => e.AuditEmployeeName, p => p.AuditEmployee.Name);

        /// <summary>
        /// Read-only view of p.AuditEmployee.Name.
        /// </summary>
        public string AuditEmployeeName
        {
            get { return GetProperty(AuditEmployeeNameProperty); }
        }

        /// <summary>
        /// 是否需要工艺审核
        /// </summary>
        [Label("是否需工艺审核")]
        public static readonly Property<YesNo> NeedProcsAuditViewProperty = P<ProductionNote>.RegisterView(e => e.NeedProcsAuditView, p => p.Process.NeedProcsAudit);

        /// <summary>
        /// YesNo taken from p.Process.NeedProcsAudit. It reflects the linked process's setting and
        /// has no setter on the note.
        /// </summary>
        public YesNo NeedProcsAuditView
        {
            get { return GetProperty(NeedProcsAuditViewProperty); }
        }

        /// <summary>
        /// 工单编号
        /// </summary>
        [Label("工单号")]
        public static readonly Property<string> WorkOrderNoProperty = P<ProductionNote>.Register(e => e.WorkOrderNo);

        /// <summary>
        /// Although it sits in the view region, this field and those after it up to TuftingMachine
        /// are registered with Register, RegisterRefId or RegisterRef, not RegisterView, so they
        /// are stored on the note rather than projected.
        /// </summary>
        public string WorkOrderNo
        {
            get { return GetProperty(WorkOrderNoProperty); }
            set { SetProperty(WorkOrderNoProperty, value); }
        }

        /// <summary>
        /// 草丝型号
        /// </summary>
        [Label("草丝型号")]
        public static readonly Property<string> SilkModelProperty = P<ProductionNote>.Register(e => e.SilkModel);

        /// <summary>
        /// Silk model copied onto the note as text.
        /// </summary>
        public string SilkModel
        {
            get { return GetProperty(SilkModelProperty); }
            set { SetProperty(SilkModelProperty, value); }
        }

        /// <summary>
        /// 颜色
        /// </summary>
        [Label("颜色")]
        public static readonly Property<string> ColorProperty = P<ProductionNote>.Register(e => e.Color);

        /// <summary>
        /// Colour held as text.
        /// </summary>
        public string Color
        {
            get { return GetProperty(ColorProperty); }
            set { SetProperty(ColorProperty, value); }
        }

        /// <summary>
        /// 产品物料编码
        /// </summary>
        [Label("产品编码")]
        public static readonly Property<string> ProductCodeProperty = P<ProductionNote>.Register(e => e.ProductCode);

        /// <summary>
        /// Product code stored as text on the note, with no Item reference behind it.
        /// </summary>
        public string ProductCode
        {
            get { return GetProperty(ProductCodeProperty); }
            set { SetProperty(ProductCodeProperty, value); }
        }

        /// <summary>
        /// 产品物料名称
        /// </summary>
        [Label("产品名称")]
        public static readonly Property<string> ProductNameProperty = P<ProductionNote>.Register(e => e.ProductName);

        /// <summary>
        /// Product name stored as text, alongside ProductCode.
        /// </summary>
        public string ProductName
        {
            get { return GetProperty(ProductNameProperty); }
            set { SetProperty(ProductNameProperty, value); }
        }

        /// <summary>
        /// 产品物料名称
        /// </summary>
        [Label("产品名称")]
        public static readonly Property<string> ProductNameHeadProperty = P<ProductionNote>.Register(e => e.ProductNameHead);

        /// <summary>
        /// Carries the same label as ProductName but uses its own descriptor, so the two can hold
        /// different text.
        /// </summary>
        public string ProductNameHead
        {
            get { return GetProperty(ProductNameHeadProperty); }
            set { SetProperty(ProductNameHeadProperty, value); }
        }

        /// <summary>
        /// 标准克重范围
        /// </summary>
        [Label("标准克重范围")]
        public static readonly Property<string> SilkWeightRangeProperty = P<ProductionNote>.Register(e => e.SilkWeightRange);

        /// <summary>
        /// Range text, separate from WeightRange further down and from the decimal SilkWeight.
        /// </summary>
        public string SilkWeightRange
        {
            get { return GetProperty(SilkWeightRangeProperty); }
            set { SetProperty(SilkWeightRangeProperty, value); }
        }

        /// <summary>
        /// 产品型号
        /// </summary>
        [Label("产品型号")]
        public static readonly Property<string> ProductModelProperty = P<ProductionNote>.Register(e => e.ProductModel);

        /// <summary>
        /// Model as text.
        /// </summary>
        public string ProductModel
        {
            get { return GetProperty(ProductModelProperty); }
            set { SetProperty(ProductModelProperty, value); }
        }

        /// <summary>
        /// 当前拆单下发机台ID
        /// </summary>
        [Label("当前机台号")]
        public static readonly IRefIdProperty CurrMachineDontMapIdProperty = P<ProductionNote>.RegisterRefId<double>(e => e.CurrMachineDontMapId);

        /// <summary>
        /// Second machine reference, independent of MachineId. ReleaseMachineDontMap holds the
        /// split-release machine as text beside it.
        /// </summary>
        public double? CurrMachineDontMapId
        {
            get { return (double?)GetRefNullableId(CurrMachineDontMapIdProperty); }
            set { SetRefNullableId(CurrMachineDontMapIdProperty, value); }
        }

        /// <summary>
        /// 当前拆单下发机台
        /// </summary>
        public static readonly RefEntityProperty<WipResource> CurrMachineDontMapProperty = P<ProductionNote>.RegisterRef(e => e.CurrMachineDontMap, CurrMachineDontMapIdProperty);

        /// <summary>
        /// Entity side of the CurrMachineDontMapId link.
        /// </summary>
        public WipResource CurrMachineDontMap
        {
            get { return GetRefEntity(CurrMachineDontMapProperty); }
            set { SetRefEntity(CurrMachineDontMapProperty, value); }
        }

        /// <summary>
        /// 内控克重范围
        /// </summary>
        [Label("内控克重范围")]
        public static readonly Property<string> WeightRangeProperty = P<ProductionNote>.Register(e => e.WeightRange);

        /// <summary>
        /// Range text, stored apart from SilkWeightRange.
        /// </summary>
        public string WeightRange
        {
            get { return GetProperty(WeightRangeProperty); }
            set { SetProperty(WeightRangeProperty, value); }
        }

        /// <summary>
        /// 界面待产量
        /// </summary>
        [Label("界面待产量")]
        public static readonly Property<string> NoteUnproducedQtyProperty = P<ProductionNote>.Register(e => e.NoteUnproducedQty);

        /// <summary>
        /// Pending quantity as a string, separate from the decimal ToBeProduceQty.
        /// </summary>
        public string NoteUnproducedQty
        {
            get { return GetProperty(NoteUnproducedQtyProperty); }
            set { SetProperty(NoteUnproducedQtyProperty, value); }
        }

        /// <summary>
        /// 簇绒机台号
        /// </summary>
        [Label("簇绒机台号")]
        public static readonly Property<string> TuftingMachineProperty = P<ProductionNote>.Register(e => e.TuftingMachine);

        /// <summary>
        /// Tufting machine as text, not a WipResource reference.
        /// </summary>
        public string TuftingMachine
        {
            get { return GetProperty(TuftingMachineProperty); }
            set { SetProperty(TuftingMachineProperty, value); }
        }
        #endregion

        /// <summary>
        /// 计划跟单人
        /// </summary>
        [Label("计划跟单人")]
        public static readonly Property<string> FacCreateProperty = P<ProductionNote>.Register(e => e.FacCreate);

        /// <summary>
        /// Plan follower held as a name string.
        /// </summary>
        public string FacCreate
        {
            get { return GetProperty(FacCreateProperty); }
            set { SetProperty(FacCreateProperty, value); }
        }

        /// <summary>
        /// 筛选班组
        /// </summary>
        [Label("筛选班组")]
        public static readonly Property<string> SelectWorkGroupProperty = P<ProductionNote>.Register(e => e.SelectWorkGroup);

        /// <summary>
        /// Work group filter held as text.
        /// </summary>
        public string SelectWorkGroup
        {
            get { return GetProperty(SelectWorkGroupProperty); }
            set { SetProperty(SelectWorkGroupProperty, value); }
        }

        /// <summary>
        /// 直丝色母号
        /// </summary>
        [Label("直丝色母号")]
        public static readonly Property<string> StraightColorBatchProperty = P<ProductionNote>.Register(e => e.StraightColorBatch);

        /// <summary>
        /// Straight-side masterbatch number, paired with CurveColorBatch below.
        /// </summary>
        public string StraightColorBatch
        {
            get { return GetProperty(StraightColorBatchProperty); }
            set { SetProperty(StraightColorBatchProperty, value); }
        }

        /// <summary>
        /// 曲丝色母号
        /// </summary>
        [Label("曲丝色母号")]
        public static readonly Property<string> CurveColorBatchProperty = P<ProductionNote>.Register(e => e.CurveColorBatch);

        /// <summary>
        /// Curved-side masterbatch number.
        /// </summary>
        public string CurveColorBatch
        {
            get { return GetProperty(CurveColorBatchProperty); }
            set { SetProperty(CurveColorBatchProperty, value); }
        }

        /// <summary>
        /// 特殊客户要求
        /// </summary>
        [Label("特殊客户要求")]
        public static readonly Property<string> CusSpecialRequireProperty = P<ProductionNote>.Register(e => e.CusSpecialRequire);

        /// <summary>
        /// Separate from SpecialRequirement and, unlike it, carries no MaxLength.
        /// </summary>
        public string CusSpecialRequire
        {
            get { return GetProperty(CusSpecialRequireProperty); }
            set { SetProperty(CusSpecialRequireProperty, value); }
        }

        /// <summary>
        /// 喷丝板更换时间
        /// </summary>
        [Label("喷丝板更换时间")]
        public static readonly Property<DateTime?> SpinPlateTimeProperty = P<ProductionNote>.Register(e => e.SpinPlateTime);

        /// <summary>
        /// Nullable time, paired with the text SpinPlateOver below.
        /// </summary>
        public DateTime? SpinPlateTime
        {
            get { return GetProperty(SpinPlateTimeProperty); }
            set { SetProperty(SpinPlateTimeProperty, value); }
        }

        /// <summary>
        /// 喷丝板更换超期
        /// </summary>
        [Label("喷丝板更换超期")]
        public static readonly Property<string> SpinPlateOverProperty = P<ProductionNote>.Register(e => e.SpinPlateOver);

        /// <summary>
        /// Overdue indicator held as text next to SpinPlateTime. This class does not compare that
        /// time with anything to fill it.
        /// </summary>
        public string SpinPlateOver
        {
            get { return GetProperty(SpinPlateOverProperty); }
            set { SetProperty(SpinPlateOverProperty, value); }
        }
    }
}
