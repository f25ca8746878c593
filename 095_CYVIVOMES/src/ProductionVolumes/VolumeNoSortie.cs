/*
 * Defines a stored record used in box sorting that ties a roll number and a box number to a
 * production note, a production volume and two machines, and maps that record to a table. Each
 * value has a static descriptor registered through P<VolumeNoSortie>, and its instance property
 * reads or writes through GetProperty/SetProperty or the reference helpers. Reference ids and
 * reference entities come in pairs that share one link. Several read-only values are derived from
 * MergeType, the linked Volume or the two machines. VolumeNoSortieConfig maps the class to
 * VOLUME_NO_SORTIE and keeps six properties out of the table columns.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.ProductionNotes.ProductNodeVolumns;
using CYVIVO.MES.ProductionVolumes.Enums;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.WipResources;
using CYVIVO.Items.Items.Enums;
using CYVIVO.Core.Processs.Enums;

namespace CYVIVO.MES.ProductionVolumes
{
    /// <summary>
    /// 装箱分拣-箱号分拣卷号数据。
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("箱号/卷号"), DisplayMember(nameof(No))]
    [ConditionQueryType(typeof(VolumeNoSortieCriteria))]
    public class VolumeNoSortie : DataEntity
    {
        #region 属性

        /// <summary>
        /// 生产通知单。
        /// </summary>
        [Label("生产通知单")]
        public static readonly IRefIdProperty ProductionNoteIdProperty = P<VolumeNoSortie>.RegisterRefId<double>(e => e.ProductionNoteId);

        /// <summary>
        /// Nullable, so a record can exist with no production note linked. The value goes through
        /// the reference-id helpers rather than GetProperty, which keeps it tied to the
        /// ProductionNote entity property below.
        /// </summary>
        public double? ProductionNoteId
        {
            get { return GetRefNullableId(ProductionNoteIdProperty); }
            set { SetRefNullableId(ProductionNoteIdProperty, value); }
        }

        /// <summary>
        /// Registered against ProductionNoteIdProperty, so ProductionNote and ProductionNoteId
        /// describe the same reference: one gives the loaded entity and the other gives its id.
        /// </summary>
        public static readonly RefEntityProperty<ProductionNote> ProductionNoteProperty = P<VolumeNoSortie>.RegisterRef(e => e.ProductionNote, ProductionNoteIdProperty);

        public ProductionNote ProductionNote
        {
            get { return GetRefEntity<ProductionNote>(ProductionNoteProperty); }
            set { SetRefEntity(ProductionNoteProperty, value); }
        }

        /// <summary>
        /// 卷号。
        /// </summary>
        [Label("卷号")]
        public static readonly Property<string> NoProperty = P<VolumeNoSortie>.Register(e => e.No);

        /// <summary>
        /// The class attributes name No as the display member, so this roll number is the text that
        /// represents the record when it is shown.
        /// </summary>
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// 箱号
        /// </summary>
        [Label("箱号")]
        public static readonly Property<string> BoxNoProperty = P<VolumeNoSortie>.Register(e => e.BoxNo);

        public string BoxNo
        {
            get { return GetProperty(BoxNoProperty); }
            set { SetProperty(BoxNoProperty, value); }
        }

        /// <summary>
        /// 货品状态
        /// </summary>
        [Label("货品状态")]
        public static readonly Property<ProductGoodsStatus> GoodsStatusProperty = P<VolumeNoSortie>.Register(e => e.GoodsStatus);
        public ProductGoodsStatus GoodsStatus
        {
            get { return GetProperty(GoodsStatusProperty); }
            set { SetProperty(GoodsStatusProperty, value); }
        }

        /// <summary>
        /// 合并类型
        /// </summary>
        [Label("合并类型")]
        public static readonly Property<VolumeSortieMergeType> MergeTypeProperty = P<VolumeNoSortie>.Register(e => e.MergeType);

        /// <summary>
        /// MergeType is the only input that GetIsMerge reads, so changing it changes IsMerge.
        /// </summary>
        public VolumeSortieMergeType MergeType
        {
            get { return GetProperty(MergeTypeProperty); }
            set { SetProperty(MergeTypeProperty, value); }
        }

        /// <summary>
        /// 类型 : 卷状态 或 箱子
        /// </summary>
        [Label("类型")]
        public static readonly Property<VolumeSortieType> VolumeTypeProperty = P<VolumeNoSortie>.Register(e => e.VolumeType);

        public VolumeSortieType VolumeType
        {
            get { return GetProperty(VolumeTypeProperty); }
            set { SetProperty(VolumeTypeProperty, value); }
        }

        /// <summary>
        /// 卷号段
        /// </summary>
        [Label("卷号段")]
        public static readonly Property<string> VolumeNoSegProperty = P<VolumeNoSortie>.Register(e => e.VolumeNoSeg);

        /// <summary>
        /// Kept as free text, not as a reference. The actual link to the ProductionVolume is held
        /// by VolumeId further down.
        /// </summary>
        public string VolumeNoSeg
        {
            get { return GetProperty(VolumeNoSegProperty); }
            set { SetProperty(VolumeNoSegProperty, value); }
        }

        /// <summary>
        /// 卷号段ID
        /// </summary>
        [Label("卷号段ID")]
        public static readonly Property<string> VolumeNoCodeProperty = P<VolumeNoSortie>.Register(e => e.VolumeNoCode);

        /// <summary>
        /// Also a plain string, despite the "ID" label. Nothing in this class relates it to
        /// VolumeId.
        /// </summary>
        public string VolumeNoCode
        {
            get { return GetProperty(VolumeNoCodeProperty); }
            set { SetProperty(VolumeNoCodeProperty, value); }
        }

        /// <summary>
        /// 草卷类型
        /// </summary>
        [Label("草卷类型")]
        public static readonly Property<GrassVolumeType> GrassVolumeTypeProperty = P<VolumeNoSortie>.Register(e => e.GrassVolumeType);

        public GrassVolumeType GrassVolumeType
        {
            get { return GetProperty(GrassVolumeTypeProperty); }
            set { SetProperty(GrassVolumeTypeProperty, value); }
        }

        /// <summary>
        /// 合并标识，参考卷号段查询窗体，列；合并。只有是空（空代表单卷）的时候，否则有号段代表合并
        /// </summary>
        [Label("合并标识")]
        public static readonly Property<bool> IsMergeProperty = P<VolumeNoSortie>.RegisterReadOnly(e => e.IsMerge, p => p.GetIsMerge());

        /// <summary>
        /// There is no setter. The property is registered read-only with GetIsMerge as its value
        /// source, so its value always follows MergeType and can't be assigned.
        /// </summary>
        public bool IsMerge
        {
            get { return GetProperty(IsMergeProperty); }
        }

        /// <summary>
        /// Returns true for every MergeType except Simple. For example, Simple gives false and any
        /// other VolumeSortieMergeType member gives true. VolumeNoSeg is not read here.
        /// </summary>
        public bool GetIsMerge()
        {
            return MergeType != VolumeSortieMergeType.Simple;
        }

        /// <summary>
        /// 卷号段。
        /// </summary>
        [Label("卷号段")]
        public static readonly IRefIdProperty VolumeIdProperty = P<VolumeNoSortie>.RegisterRefId<double>(e => e.VolumeId);

        /// <summary>
        /// This link is the source for every view value taken from Volume below: roll length,
        /// width, production length, production width, estimated diameter, merged roll number and
        /// contract line number.
        /// </summary>
        public double? VolumeId
        {
            get { return GetRefNullableId(VolumeIdProperty); }
            set { SetRefNullableId(VolumeIdProperty, value); }
        }

        public static readonly RefEntityProperty<ProductionVolume> VolumeProperty = P<VolumeNoSortie>.RegisterRef(e => e.Volume, VolumeIdProperty);

        public ProductionVolume Volume
        {
            get { return GetRefEntity<ProductionVolume>(VolumeProperty); }
            set { SetRefEntity(VolumeProperty, value); }
        }

        /// <summary>
        /// 工序Id。
        /// </summary>
        [Label("工序Id")]
        public static readonly Property<double?> ProcessIdDontMapProperty = P<VolumeNoSortie>.Register(e => e.ProcessIdDontMap);

        /// <summary>
        /// The DontMap suffix matches the properties that the config excludes from column mapping.
        /// This process id is therefore held on the entity but has no column in VOLUME_NO_SORTIE.
        /// </summary>
        public double? ProcessIdDontMap
        {
            get { return GetProperty(ProcessIdDontMapProperty); }
            set { SetProperty(ProcessIdDontMapProperty, value); }
        }

        /// <summary>
        /// 通知单的状态
        /// </summary>
        [Label("通知单状态")]
        public static readonly Property<ProdNoteState?> ProdNoteStateDontMapProperty = P<VolumeNoSortie>.Register(e => e.ProdNoteStateDontMap);

        /// <summary>
        /// Nullable and excluded from column mapping in the config, like the process id above. Null
        /// leaves the production note state unset on this record.
        /// </summary>
        public ProdNoteState? ProdNoteStateDontMap
        {
            get { return GetProperty(ProdNoteStateDontMapProperty); }
            set { SetProperty(ProdNoteStateDontMapProperty, value); }
        }

        /// <summary>
        /// 卷号段页签状态。
        /// </summary>
        [Label("卷号段页签状态")]
        public static readonly Property<ProdNoteVolumeState?> ProdNoteVolumeStateDontMapProperty = P<VolumeNoSortie>.Register(e => e.ProdNoteVolumeStateDontMap);

        /// <summary>
        /// Another value with no column mapping. It holds a roll-segment tab state as a nullable
        /// ProdNoteVolumeState.
        /// </summary>
        public ProdNoteVolumeState? ProdNoteVolumeStateDontMap
        {
            get { return GetProperty(ProdNoteVolumeStateDontMapProperty); }
            set { SetProperty(ProdNoteVolumeStateDontMapProperty, value); }
        }

        /// <summary>
        /// 当前机台号Id。
        /// </summary>
        [Label("当前机台号Id")]
        public static readonly Property<double?> CurrMachineIdDontMapProperty = P<VolumeNoSortie>.Register(e => e.CurrMachineIdDontMap);

        /// <summary>
        /// Excluded from column mapping in the config. Null means no current machine id is set.
        /// </summary>
        public double? CurrMachineIdDontMap
        {
            get { return GetProperty(CurrMachineIdDontMapProperty); }
            set { SetProperty(CurrMachineIdDontMapProperty, value); }
        }

        /// <summary>
        /// 工序类型。
        /// </summary>
        [Label("工序类型")]
        public static readonly Property<ProcessNameEnum?> PrimaryNameDontMapProperty = P<VolumeNoSortie>.Register(e => e.PrimaryNameDontMap);

        /// <summary>
        /// Excluded from column mapping in the config. It is nullable, so the process type can be
        /// left empty.
        /// </summary>
        public ProcessNameEnum? PrimaryNameDontMap
        {
            get { return GetProperty(PrimaryNameDontMapProperty); }
            set { SetProperty(PrimaryNameDontMapProperty, value); }
        }

        /// <summary>
        /// 生产通知单卷号。
        /// </summary>
        [Label("生产通知单卷号")]
        public static readonly IRefIdProperty ProductNoteVolumeIdProperty = P<VolumeNoSortie>.RegisterRefId<double>(e => e.ProductNoteVolumeId,ReferenceType.Soft);

        /// <summary>
        /// Registered with ReferenceType.Soft, and the config also excludes it from column mapping,
        /// even though its name lacks the DontMap suffix.
        /// </summary>
        public double? ProductNoteVolumeId
        {
            get { return GetRefNullableId(ProductNoteVolumeIdProperty); }
            set { SetRefNullableId(ProductNoteVolumeIdProperty, value); }
        }

        /// <summary>
        /// Paired with ProductNoteVolumeIdProperty, so this entity follows the same soft, unmapped
        /// id.
        /// </summary>
        public static readonly RefEntityProperty<ProductNoteVolume> ProductNoteVolumeProperty = P<VolumeNoSortie>.RegisterRef(e => e.ProductNoteVolume, ProductNoteVolumeIdProperty);

        public ProductNoteVolume ProductNoteVolume
        {
            get { return GetRefEntity<ProductNoteVolume>(ProductNoteVolumeProperty); }
            set { SetRefEntity(ProductNoteVolumeProperty, value); }
        }

        /// <summary>
        /// 簇绒机台
        /// </summary>
        [Label("簇绒机台")]
        public static readonly IRefIdProperty TuftingMachineIdProperty = P<VolumeNoSortie>.RegisterRefId<double>(e => e.TuftingMachineId);

        /// <summary>
        /// Nullable reference id for the tufting machine, which is a WipResource.
        /// TuftingMachineView reads this machine's Code.
        /// </summary>
        public double? TuftingMachineId
        {
            get { return GetRefNullableId(TuftingMachineIdProperty); }
            set { SetRefNullableId(TuftingMachineIdProperty, value); }
        }

        /// <summary>
        /// Paired with TuftingMachineIdProperty, so the entity and the id describe one reference.
        /// </summary>
        public static readonly RefEntityProperty<WipResource> TuftingMachineProperty = P<VolumeNoSortie>.RegisterRef(e => e.TuftingMachine, TuftingMachineIdProperty);

        public WipResource TuftingMachine
        {
            get { return GetRefEntity<WipResource>(TuftingMachineProperty); }
            set { SetRefEntity(TuftingMachineProperty, value); }
        }

        /// <summary>
        /// 背胶机台
        /// </summary>
        [Label("背胶机台")]
        public static readonly IRefIdProperty BackGlueMachineIdProperty = P<VolumeNoSortie>.RegisterRefId<double>(e => e.BackGlueMachineId);

        /// <summary>
        /// Nullable reference id for the backing-glue machine, which is also a WipResource.
        /// BackGlueMachineView reads its Code.
        /// </summary>
        public double? BackGlueMachineId
        {
            get { return GetRefNullableId(BackGlueMachineIdProperty); }
            set { SetRefNullableId(BackGlueMachineIdProperty, value); }
        }

        /// <summary>
        /// Paired with BackGlueMachineIdProperty, the same way the tufting machine pair works.
        /// </summary>
        public static readonly RefEntityProperty<WipResource> BackGlueMachineProperty = P<VolumeNoSortie>.RegisterRef(e => e.BackGlueMachine, BackGlueMachineIdProperty);

        public WipResource BackGlueMachine
        {
            get { return GetRefEntity<WipResource>(BackGlueMachineProperty); }
            set { SetRefEntity(BackGlueMachineProperty, value); }
        }

        /// <summary>
        /// 卷长
        /// </summary>
        [Label("卷长")]
        public static readonly Property<decimal> VolumeLongProperty = P<VolumeNoSortie>.RegisterView(e => e.VolumeLong, p => p.Volume.VolumeLong);

        /// <summary>
        /// Registered as a view of Volume.VolumeLong and has no setter. The roll length is not
        /// stored here; it comes through the linked ProductionVolume.
        /// </summary>
        public decimal VolumeLong
        {
            get { return GetProperty(VolumeLongProperty); }
        }

        /// <summary>
        /// 幅宽
        /// </summary>
        [Label("幅宽")]
        public static readonly Property<decimal> WidthProperty = P<VolumeNoSortie>.RegisterView(e => e.Width, p => p.Volume.Width);

        /// <summary>
        /// Read-only view of Volume.Width. It is a non-nullable decimal, like VolumeLong.
        /// </summary>
        public decimal Width
        {
            get { return GetProperty(WidthProperty); }
        }

        /// <summary>
        /// 生产卷长
        /// </summary>
        [Label("生产卷长")]
        public static readonly Property<decimal?> ProductionVolumeLongProperty = P<VolumeNoSortie>.RegisterView(e => e.ProductionVolumeLong, p => p.Volume.ProductionVolumeLong);

        /// <summary>
        /// Unlike VolumeLong and Width, this view and ProductionWidth are nullable decimals,
        /// matching the type declared for the value taken from Volume.
        /// </summary>
        public decimal? ProductionVolumeLong
        {
            get { return GetProperty(ProductionVolumeLongProperty); }
        }

        /// <summary>
        /// 生产幅宽
        /// </summary>
        [Label("生产幅宽")]
        public static readonly Property<decimal?> ProductionWidthProperty = P<VolumeNoSortie>.RegisterView(e => e.ProductionWidth, p => p.Volume.ProductionWidth);

        /// <summary>
        /// Read-only view of Volume.ProductionWidth. It has no setter, so the value can only be
        /// changed on the ProductionVolume.
        /// </summary>
        public decimal? ProductionWidth
        {
            get { return GetProperty(ProductionWidthProperty); }
        }

        /// <summary>
        /// 预估卷径
        /// </summary>
        [Label("预估卷径")]
        public static readonly Property<string> PreDiameterProperty = P<VolumeNoSortie>.RegisterView(e => e.PreDiameter, p => p.Volume.PreDiameter);

        /// <summary>
        /// A string view of the volume's estimated diameter, so it is shown as text, not as a
        /// number.
        /// </summary>
        public string PreDiameter
        {
            get { return GetProperty(PreDiameterProperty); }
        }

        /// <summary>
        /// 合并卷号
        /// </summary>
        [Label("合并卷号")]
        public static readonly Property<string> MergeVolumeNoProperty = P<VolumeNoSortie>.RegisterView(e => e.MergeVolumeNo, p => p.Volume.MergeVolumeNo);

        /// <summary>
        /// Read-only view of Volume.MergeVolumeNo. It is separate from IsMerge, which depends only
        /// on MergeType.
        /// </summary>
        public string MergeVolumeNo
        {
            get { return GetProperty(MergeVolumeNoProperty); }
        }

        /// <summary>
        /// 合同行号
        /// </summary>
        [Label("合同行号")]
        public static readonly Property<string> ContractLineNoProperty = P<VolumeNoSortie>.RegisterView(e => e.ContractLineNo, p => p.Volume.ContractLineNo);

        /// <summary>
        /// Read-only view of the contract line number on the linked ProductionVolume.
        /// </summary>
        public string ContractLineNo
        {
            get { return GetProperty(ContractLineNoProperty); }
        }

        /// <summary>
        /// 簇绒机台编码
        /// </summary>
        [Label("簇绒机台编码")]
        public static readonly Property<string> TuftingMachineViewProperty = P<VolumeNoSortie>.RegisterView(e => e.TuftingMachineView, p => p.TuftingMachine.Code);

        /// <summary>
        /// Shows the Code of the TuftingMachine resource instead of its numeric id. It has no
        /// setter.
        /// </summary>
        public string TuftingMachineView
        {
            get { return GetProperty(TuftingMachineViewProperty); }
        }

        /// <summary>
        /// 背胶机台编码
        /// </summary>
        [Label("背胶机台编码")]
        public static readonly Property<string> BackGlueMachineViewProperty = P<VolumeNoSortie>.RegisterView(e => e.BackGlueMachineView, p => p.BackGlueMachine.Code);

        /// <summary>
        /// Same pattern as TuftingMachineView, applied to BackGlueMachine.
        /// </summary>
        public string BackGlueMachineView
        {
            get { return GetProperty(BackGlueMachineViewProperty); }
        }

        #endregion 属性

        #region 构造
        /// <summary>
        /// Sets nothing itself, so each property starts from whatever its registration supplies.
        /// </summary>
        public VolumeNoSortie()
        {
        }


        #endregion 构造
    }

    /// <summary>
    /// Supplies the persistence metadata for VolumeNoSortie through ConfigMeta.
    /// </summary>
    class VolumeNoSortieConfig : EntityConfig<VolumeNoSortie>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every registered property first. The DontMapColumn calls that
            // follow then remove six of them from the column mapping, so these lines assume the
            // full mapping already exists.
            Meta.MapTable("VOLUME_NO_SORTIE").MapAllProperties();

            // Of the six exclusions, five are the DontMap-suffixed fields and the last is
            // ProductNoteVolumeIdProperty.
            Meta.Property(VolumeNoSortie.ProcessIdDontMapProperty).DontMapColumn();
            Meta.Property(VolumeNoSortie.ProdNoteStateDontMapProperty).DontMapColumn();
            Meta.Property(VolumeNoSortie.ProdNoteVolumeStateDontMapProperty).DontMapColumn();
            Meta.Property(VolumeNoSortie.CurrMachineIdDontMapProperty).DontMapColumn();
            Meta.Property(VolumeNoSortie.PrimaryNameDontMapProperty).DontMapColumn();
            // Excludes the soft reference id, so the ProductNoteVolume link has no column of its
            // own in this table.
            Meta.Property(VolumeNoSortie.ProductNoteVolumeIdProperty).DontMapColumn();

            // Enables phantoms for this entity after the table and column mappings are set up.
            Meta.EnablePhantoms();
        }
    }

}
