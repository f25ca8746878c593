/*
 * Describes one roll-number segment row (labelled 卷号段信息) that belongs to a production note as a
 * child entity. The row holds planned roll and box numbering, sizes, loss figures, yarn and
 * backing specifications, and the figures actually produced. Every public property is a thin
 * wrapper over a static managed-property registration, and its value is read and written through
 * the DataEntity base methods GetProperty and SetProperty rather than backing fields. The links to
 * a production note, a production design and a supermarket grass note each pair an id property
 * with an entity property registered against that id. Two read-only view properties pull text from
 * the linked note and design, and the work-order detail list is obtained through GetLazyList.
 */
using Newtonsoft.Json;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Domain;
using CYVIVO.Items.Items.Enums;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.LawnWorkOrders.SupermarketGrassNotes;
using CYVIVO.MES.ProductionDesigns;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionVolumes.Enums;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.MES.ProductionVolumes
{
    /// <summary>
    /// ChildEntity marks this type as a child entity, and DisplayMember names VolumeNo as the
    /// member used to show a row. All state lives in the registered properties below, and the class
    /// declares no fields, constructor or behaviour of its own. To add a value, register a static
    /// property with P&lt;ProductionVolume&gt; and wrap it with GetProperty and SetProperty in the
    /// same pattern.
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("卷号段信息")]
    [DisplayMember("VolumeNo")]
    public class ProductionVolume : DataEntity
    {
        /// <summary>
        /// 通知单
        /// </summary>
        [Label("通知单")]
        public static readonly IRefIdProperty ProductionNoteIdProperty = P<ProductionVolume>.RegisterRefId<double>(e => e.ProductionNoteId, ReferenceType.Strong);
        /// <summary>
        /// Id of the owning production note, registered with ReferenceType.Strong. The registration
        /// is typed double but the property is exposed as double?, so callers must handle a null
        /// id.
        /// </summary>
        public double? ProductionNoteId
        {
            // This getter uses the plain GetRefId accessor, whereas SupermarketGrassNoteId below
            // uses GetRefNullableId even though both expose double?. Keep the get and set
            // accessors of a pair matched when copying this pattern.
            get { return (double?)GetRefId(ProductionNoteIdProperty); }
            set { SetRefId(ProductionNoteIdProperty, value); }
        }
        /// <summary>
        /// Entity side of the note link, registered against ProductionNoteIdProperty so that the id
        /// and the ProductionNote object describe one reference. The view path of
        /// ProductionNoteNoProperty starts from this property.
        /// </summary>
        public static readonly RefEntityProperty<ProductionNote> ProductionNoteProperty = P<ProductionVolume>.RegisterRef<ProductionNote>(e => e.ProductionNote, ProductionNoteIdProperty);
        /// <summary>
        /// Getting returns the referenced note through GetRefEntity, and setting passes the note to
        /// SetRefEntity under the same registration that pairs it with the id above.
        /// </summary>
        public ProductionNote ProductionNote { get { return GetRefEntity<ProductionNote>(ProductionNoteProperty); } set { SetRefEntity(ProductionNoteProperty, value); } }
        /// <summary>
        /// 通知单号
        /// </summary>
        [Label("通知单号")]
        public static readonly Property<string> ProductionNoteNoProperty = P<ProductionVolume>.RegisterView(e => e.ProductionNoteNo, p => p.ProductionNote.No);
        /// <summary>
        /// View value registered with RegisterView over ProductionNote.No, so the text comes from
        /// the linked note and is not stored on this row; for a linked note whose No is N, this
        /// returns N. It has no setter, so changing it means changing the note link or the note
        /// itself.
        /// </summary>
        public string ProductionNoteNo
        {
            get { return GetProperty(ProductionNoteNoProperty); }
        }

        /// <summary>
        /// 卷号段
        /// </summary>
        [Label("卷号段")]
        public static readonly Property<string> VolumeNoProperty = P<ProductionVolume>.Register(e => e.VolumeNo);
        /// <summary>
        /// Segment number. The class-level DisplayMember attribute names this member, so it is the
        /// value shown for a row, and it is free text with no format check in this class.
        /// </summary>
        public string VolumeNo
        {
            get { return GetProperty(VolumeNoProperty); }
            set { this.SetProperty(VolumeNoProperty, value); }
        }

        /// <summary>
        /// 前缀
        /// </summary>
        [Label("前缀")]
        public static readonly Property<string> PrefixProperty = P<ProductionVolume>.Register(e => e.Prefix);
        /// <summary>
        /// The prefix is held apart from the numeric start and end numbers, and nothing in this
        /// class joins it to them or to VolumeNo.
        /// </summary>
        public string Prefix
        {
            get { return GetProperty(PrefixProperty); }
            set { this.SetProperty(PrefixProperty, value); }
        }

        /// <summary>
        /// 开始卷/箱号
        /// </summary>
        [Label("开始卷/箱号")]
        public static readonly Property<decimal> StartBoxNumProperty = P<ProductionVolume>.Register(e => e.StartBoxNum);
        /// <summary>
        /// Start and end roll or box numbers are decimals, not integers, and the class enforces no
        /// order between them, so a start greater than the end is accepted here.
        /// </summary>
        public decimal StartBoxNum
        {
            get { return GetProperty(StartBoxNumProperty); }
            set { this.SetProperty(StartBoxNumProperty, value); }
        }

        /// <summary>
        /// 结束卷/箱号
        /// </summary>
        [Label("结束卷/箱号")]
        public static readonly Property<decimal> EndBoxNumProperty = P<ProductionVolume>.Register(e => e.EndBoxNum);
        /// <summary>
        /// End of the range; see StartBoxNum for the absence of any ordering check.
        /// </summary>
        public decimal EndBoxNum
        {
            get { return GetProperty(EndBoxNumProperty); }
            set { this.SetProperty(EndBoxNumProperty, value); }
        }

        /// <summary>
        /// 卷/箱数
        /// </summary>
        [Label("卷/箱数")]
        public static readonly Property<decimal> BoxQtyProperty = P<ProductionVolume>.Register(e => e.BoxQty);
        /// <summary>
        /// The roll or box count is stored, not computed from StartBoxNum and EndBoxNum. Code that
        /// changes the range must therefore also set this value itself.
        /// </summary>
        public decimal BoxQty
        {
            get { return GetProperty(BoxQtyProperty); }
            set { this.SetProperty(BoxQtyProperty, value); }
        }

        /// <summary>
        /// 单箱卷数
        /// </summary>
        [Label("单箱卷数")]
        public static readonly Property<decimal?> SingleBoxQtyProperty = P<ProductionVolume>.Register(e => e.SingleBoxQty);
        /// <summary>
        /// Rolls per box is the one nullable count in this group, so null means no per-box figure
        /// was given, while BoxQty and BoxTotalQty always hold a decimal.
        /// </summary>
        public decimal? SingleBoxQty
        {
            get { return GetProperty(SingleBoxQtyProperty); }
            set { this.SetProperty(SingleBoxQtyProperty, value); }
        }

        /// <summary>
        /// 箱装总卷数
        /// </summary>
        [Label("箱装总卷数")]
        public static readonly Property<decimal> BoxTotalQtyProperty = P<ProductionVolume>.Register(e => e.BoxTotalQty);
        /// <summary>
        /// Total rolls packed in boxes is stored independently and is not calculated from BoxQty
        /// times SingleBoxQty in this class. Whoever sets those inputs must keep this total
        /// consistent with them.
        /// </summary>
        public decimal BoxTotalQty
        {
            get { return GetProperty(BoxTotalQtyProperty); }
            set { this.SetProperty(BoxTotalQtyProperty, value); }
        }

        /// <summary>
        /// 颜色
        /// </summary>
        [Label("颜色")]
        public static readonly Property<string> ColorProperty = P<ProductionVolume>.Register(e => e.Color);
        /// <summary>
        /// Two colour texts are kept, this one and the row-level ColorT (labelled 颜色(行)); they are
        /// separate values and neither is copied from the other here.
        /// </summary>
        public string Color
        {
            get { return GetProperty(ColorProperty); }
            set { this.SetProperty(ColorProperty, value); }
        }

        /// <summary>
        /// 颜色(行)
        /// </summary>
        [Label("颜色(行)")]
        public static readonly Property<string> ColorTProperty = P<ProductionVolume>.Register(e => e.ColorT);
        public string ColorT
        {
            get { return GetProperty(ColorTProperty); }
            set { this.SetProperty(ColorTProperty, value); }
        }

        /// <summary>
        /// 卷长(m)
        /// </summary>
        [Label("卷长(m)")]
        public static readonly Property<decimal> VolumeLongProperty = P<ProductionVolume>.Register(e => e.VolumeLong);
        /// <summary>
        /// Planned roll length and width in metres are non-nullable. The produced figures are held
        /// separately in ProductionVolumeLong and ProductionWidth further down, and those may be
        /// null.
        /// </summary>
        public decimal VolumeLong
        {
            get { return GetProperty(VolumeLongProperty); }
            set { this.SetProperty(VolumeLongProperty, value); }
        }

        /// <summary>
        /// 幅宽(m)
        /// </summary>
        [Label("幅宽(m)")]
        public static readonly Property<decimal> WidthProperty = P<ProductionVolume>.Register(e => e.Width);
        public decimal Width
        {
            get { return GetProperty(WidthProperty); }
            set { this.SetProperty(WidthProperty, value); }
        }

        /// <summary>
        /// 面积(㎡)
        /// </summary>
        [Label("面积(㎡)")]
        public static readonly Property<decimal> AreaProperty = P<ProductionVolume>.Register(e => e.Area);
        /// <summary>
        /// Area in square metres is a stored figure and is not computed from VolumeLong times
        /// Width. For a 25 m roll 4 m wide, the value 100 has to be written explicitly.
        /// </summary>
        public decimal Area
        {
            get { return GetProperty(AreaProperty); }
            set { this.SetProperty(AreaProperty, value); }
        }

        /// <summary>
        /// 预估卷径(m)
        /// </summary>
        [Label("预估卷径(m)")]
        public static readonly Property<string> PreDiameterProperty = P<ProductionVolume>.Register(e => e.PreDiameter);
        /// <summary>
        /// Estimated roll diameter is labelled in metres but typed as string, so it can hold
        /// non-numeric text and must be parsed before any arithmetic.
        /// </summary>
        public string PreDiameter
        {
            get { return GetProperty(PreDiameterProperty); }
            set { this.SetProperty(PreDiameterProperty, value); }
        }

        /// <summary>
        /// 理论放耗(m)
        /// </summary>
        [Label("理论放耗(m)")]
        public static readonly Property<decimal> TheoryCostProperty = P<ProductionVolume>.Register(e => e.TheoryCost);
        /// <summary>
        /// Theoretical loss, per-roll loss and loss area are three stored decimals, and none is
        /// computed from another here; for example, CostArea is not derived from SingleCost and
        /// Width by this class.
        /// </summary>
        public decimal TheoryCost
        {
            get { return GetProperty(TheoryCostProperty); }
            set { this.SetProperty(TheoryCostProperty, value); }
        }

        /// <summary>
        /// 单卷放耗(m)
        /// </summary>
        [Label("单卷放耗(m)")]
        public static readonly Property<decimal> SingleCostProperty = P<ProductionVolume>.Register(e => e.SingleCost);
        public decimal SingleCost
        {
            get { return GetProperty(SingleCostProperty); }
            set { this.SetProperty(SingleCostProperty, value); }
        }

        /// <summary>
        /// 放耗面积(㎡)
        /// </summary>
        [Label("放耗面积(㎡)")]
        public static readonly Property<decimal> CostAreaProperty = P<ProductionVolume>.Register(e => e.CostArea);
        public decimal CostArea
        {
            get { return GetProperty(CostAreaProperty); }
            set { this.SetProperty(CostAreaProperty, value); }
        }

        /// <summary>
        /// 免费样品尺寸
        /// </summary>
        [Label("免费样品尺寸")]
        public static readonly Property<string> FreeSampleSizeProperty = P<ProductionVolume>.Register(e => e.FreeSampleSize);
        /// <summary>
        /// Free sample size and sample roll length are text, while the sample loss area below is a
        /// decimal, so only the area can be summed directly.
        /// </summary>
        public string FreeSampleSize
        {
            get { return GetProperty(FreeSampleSizeProperty); }
            set { this.SetProperty(FreeSampleSizeProperty, value); }
        }

        /// <summary>
        /// 免费样品卷长
        /// </summary>
        [Label("免费样品卷长")]
        public static readonly Property<string> FreeSampleVolumeLongProperty = P<ProductionVolume>.Register(e => e.FreeSampleVolumeLong);
        public string FreeSampleVolumeLong
        {
            get { return GetProperty(FreeSampleVolumeLongProperty); }
            set { this.SetProperty(FreeSampleVolumeLongProperty, value); }
        }

        /// <summary>
        /// 样品放耗面积(㎡)
        /// </summary>
        [Label("样品放耗面积(㎡)")]
        public static readonly Property<decimal> FreeSampleSizeAreaProperty = P<ProductionVolume>.Register(e => e.FreeSampleSizeArea);
        public decimal FreeSampleSizeArea
        {
            get { return GetProperty(FreeSampleSizeAreaProperty); }
            set { this.SetProperty(FreeSampleSizeAreaProperty, value); }
        }

        /// <summary>
        /// 草坪型号
        /// </summary>
        [Label("草坪型号")]
        public static readonly Property<string> LawnModelProperty = P<ProductionVolume>.Register(e => e.LawnModel);
        /// <summary>
        /// Lawn model text; ProductType and Model further down are separate strings and are not
        /// linked to this one.
        /// </summary>
        public string LawnModel
        {
            get { return GetProperty(LawnModelProperty); }
            set { this.SetProperty(LawnModelProperty, value); }
        }

        /// <summary>
        /// 草卷类型
        /// </summary>
        [Label("草卷类型")]
        public static readonly Property<GrassVolumeType> GrassVolumeTypeProperty = P<ProductionVolume>.Register(e => e.GrassVolumeType);
        /// <summary>
        /// Grass roll type is a non-nullable enum, so it cannot express the absence of a type;
        /// compare SubJointType, which is nullable.
        /// </summary>
        public GrassVolumeType GrassVolumeType
        {
            get { return GetProperty(GrassVolumeTypeProperty); }
            set { this.SetProperty(GrassVolumeTypeProperty, value); }
        }


        /// <summary>
        /// 理论单卷卷长
        /// </summary>
        [Label("理论单卷卷长")]
        public static readonly Property<decimal> SingleRollLenProperty = P<ProductionVolume>.Register(e => e.SingleRollLen);
        /// <summary>
        /// Theoretical single-roll length and area are stored decimals, and this class does not
        /// compute SingleRollArea from SingleRollLen.
        /// </summary>
        public decimal SingleRollLen
        {
            get { return GetProperty(SingleRollLenProperty); }
            set { this.SetProperty(SingleRollLenProperty, value); }
        }

        /// <summary>
        /// 理论单卷面积
        /// </summary>
        [Label("理论单卷面积")]
        public static readonly Property<decimal> SingleRollAreaProperty = P<ProductionVolume>.Register(e => e.SingleRollArea);
        public decimal SingleRollArea
        {
            get { return GetProperty(SingleRollAreaProperty); }
            set { this.SetProperty(SingleRollAreaProperty, value); }
        }

        /// <summary>
        /// 工厂代码
        /// </summary>
        [Label("工厂代码"), Required]
        public static readonly Property<FactoryCodeType> FactoryCodeTypeProperty = P<ProductionVolume>.Register(e => e.FactoryCodeType);
        /// <summary>
        /// Factory code carries the Required attribute and is the only property in this class so
        /// marked, so it is the one value the attribute declares mandatory.
        /// </summary>
        public FactoryCodeType FactoryCodeType
        {
            get { return GetProperty(FactoryCodeTypeProperty); }
            set { this.SetProperty(FactoryCodeTypeProperty, value); }
        }

        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<ProductionVolume>.Register(e => e.Remark);
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { this.SetProperty(RemarkProperty, value); }
        }

        /// <summary>
        /// 版本
        /// </summary>
        [Label("版本")]
        public static readonly Property<string> VersionProperty = P<ProductionVolume>.Register(e => e.Version);
        /// <summary>
        /// Version is stored as text, so values compare as strings; in ordinal order "10" sorts
        /// before "9".
        /// </summary>
        public string Version
        {
            get { return GetProperty(VersionProperty); }
            set { this.SetProperty(VersionProperty, value); }
        }

        /// <summary>
        /// 原通知单号
        /// </summary>
        [Label("原通知单号")]
        public static readonly Property<string> RawProductionNoteNoProperty = P<ProductionVolume>.Register(e => e.RawProductionNoteNo);
        /// <summary>
        /// The Raw fields hold the original note number, line number and roll number as plain text
        /// with no reference to the original entities. RawRowNum is a string even though it carries
        /// a line number.
        /// </summary>
        public string RawProductionNoteNo
        {
            get { return GetProperty(RawProductionNoteNoProperty); }
            set { this.SetProperty(RawProductionNoteNoProperty, value); }
        }

        /// <summary>
        /// 原行号
        /// </summary>
        [Label("原行号")]
        public static readonly Property<string> RawRowNumProperty = P<ProductionVolume>.Register(e => e.RawRowNum);
        public string RawRowNum
        {
            get { return GetProperty(RawRowNumProperty); }
            set { this.SetProperty(RawRowNumProperty, value); }
        }

        /// <summary>
        /// 原卷号
        /// </summary>
        [Label("原卷号")]
        public static readonly Property<string> RawVolumeNoProperty = P<ProductionVolume>.Register(e => e.RawVolumeNo);
        public string RawVolumeNo
        {
            get { return GetProperty(RawVolumeNoProperty); }
            set { this.SetProperty(RawVolumeNoProperty, value); }
        }


        /// <summary>
        /// 生产设计
        /// </summary>
        [Label("生产设计")]
        public static readonly IRefIdProperty ProductionDesignIdProperty = P<ProductionVolume>.RegisterRefId<double>(e => e.ProductionDesignId, ReferenceType.Weak);
        /// <summary>
        /// Production design id is registered with ReferenceType.Weak, unlike the two note links.
        /// It is exposed as a non-nullable double, so the property type has no null with which to
        /// signal a missing design.
        /// </summary>
        public double ProductionDesignId
        {
            get { return (double)GetRefId(ProductionDesignIdProperty); }
            set { SetRefId(ProductionDesignIdProperty, value); }
        }
        /// <summary>
        /// Entity side of the design link, registered against ProductionDesignIdProperty.
        /// ContractNoViewProperty at the end of the class reads through this property.
        /// </summary>
        public static readonly RefEntityProperty<ProductionDesign> ProductionDesignProperty = P<ProductionVolume>.RegisterRef<ProductionDesign>(e => e.ProductionDesign, ProductionDesignIdProperty);
        public ProductionDesign ProductionDesign { get { return GetRefEntity<ProductionDesign>(ProductionDesignProperty); } set { SetRefEntity(ProductionDesignProperty, value); } }
        /// <summary>
        /// 工单信息
        /// </summary>
        [Label("工单信息")]
        public static readonly ListProperty<EntityList<ProductionWorkOrderDtl>> ProductionWorkOrderDtlListProperty = P<ProductionVolume>.RegisterList<EntityList<ProductionWorkOrderDtl>>(e => e.ProductionWorkOrderDtlList);
        /// <summary>
        /// Work-order detail rows are exposed as an EntityList obtained through GetLazyList. There
        /// is no setter, so callers add or remove items on the returned list rather than assigning
        /// a new one.
        /// </summary>
        public EntityList<ProductionWorkOrderDtl> ProductionWorkOrderDtlList { get { return GetLazyList<EntityList<ProductionWorkOrderDtl>>(ProductionWorkOrderDtlListProperty); } }

        /// <summary>
        /// 生产卷长(m)
        /// </summary>
        [Label("生产卷长(m)")]
        public static readonly Property<decimal?> ProductionVolumeLongProperty = P<ProductionVolume>.Register(e => e.ProductionVolumeLong);
        /// <summary>
        /// Produced roll length, width and count are nullable decimals kept apart from the planned
        /// VolumeLong, Width and BoxQty. The produced figures can therefore be null while the
        /// planned ones always hold a decimal.
        /// </summary>
        public decimal? ProductionVolumeLong
        {
            get { return GetProperty(ProductionVolumeLongProperty); }
            set { this.SetProperty(ProductionVolumeLongProperty, value); }
        }

        /// <summary>
        /// 生产幅宽(m)
        /// </summary>
        [Label("生产幅宽(m)")]
        public static readonly Property<decimal?> ProductionWidthProperty = P<ProductionVolume>.Register(e => e.ProductionWidth);
        public decimal? ProductionWidth
        {
            get { return GetProperty(ProductionWidthProperty); }
            set { this.SetProperty(ProductionWidthProperty, value); }
        }

        /// <summary>
        /// 生产卷数
        /// </summary>
        [Label("生产卷数")]
        public static readonly Property<decimal?> ProductionVolumeQtyProperty = P<ProductionVolume>.Register(e => e.ProductionVolumeQty);
        public decimal? ProductionVolumeQty
        {
            get { return GetProperty(ProductionVolumeQtyProperty); }
            set { this.SetProperty(ProductionVolumeQtyProperty, value); }
        }

        /// <summary>
        /// 生产卷号段
        /// </summary>
        [Label("生产卷号段")]
        public static readonly Property<string> ProductionVolumeNoProperty = P<ProductionVolume>.Register(e => e.ProductionVolumeNo);
        /// <summary>
        /// The produced roll-number segment is text kept apart from VolumeNo, and the two are not
        /// compared or synchronised in this class.
        /// </summary>
        public string ProductionVolumeNo
        {
            get { return GetProperty(ProductionVolumeNoProperty); }
            set { this.SetProperty(ProductionVolumeNoProperty, value); }
        }

        /// <summary>
        /// 合并卷号
        /// </summary>
        [Label("合并卷号")]
        public static readonly Property<string> MergeVolumeNoProperty = P<ProductionVolume>.Register(e => e.MergeVolumeNo);
        /// <summary>
        /// Merge roll number is free text, and it is not validated against SubJointType or any
        /// other field here.
        /// </summary>
        public string MergeVolumeNo
        {
            get { return GetProperty(MergeVolumeNoProperty); }
            set { this.SetProperty(MergeVolumeNoProperty, value); }
        }

        /// <summary>
        /// 分卷拼接
        /// </summary>
        [Label("分卷拼接")]
        public static readonly Property<SubJointType?> SubJointTypeProperty = P<ProductionVolume>.Register(e => e.SubJointType);
        /// <summary>
        /// The split-or-join type is a nullable enum, so null is a state distinct from every
        /// SubJointType member.
        /// </summary>
        public SubJointType? SubJointType
        {
            get { return GetProperty(SubJointTypeProperty); }
            set { this.SetProperty(SubJointTypeProperty, value); }
        }

        /// <summary>
        /// 卷号段状态
        /// </summary>
        [Label("卷号段状态")]
        public static readonly Property<ProductionVolumeState> VolumeStateProperty = P<ProductionVolume>.Register(e => e.VolumeState);
        /// <summary>
        /// Segment state is a non-nullable ProductionVolumeState. No transition rules between
        /// states are enforced in this class, so any member can be set directly.
        /// </summary>
        public ProductionVolumeState VolumeState
        {
            get { return GetProperty(VolumeStateProperty); }
            set { this.SetProperty(VolumeStateProperty, value); }
        }

        /// <summary>
        /// 合同行号
        /// </summary>
        [Label("合同行号")]
        public static readonly Property<string> ContractLineNoProperty = P<ProductionVolume>.Register(e => e.ContractLineNo);
        /// <summary>
        /// The contract line number is stored on the row, while the contract number itself comes
        /// from the design through ContractNoView.
        /// </summary>
        public string ContractLineNo
        {
            get { return GetProperty(ContractLineNoProperty); }
            set { this.SetProperty(ContractLineNoProperty, value); }
        }

        /// <summary>
        /// 织距
        /// </summary>
        [Label("织距")]
        public static readonly Property<string> StitchRateProperty = P<ProductionVolume>.Register(e => e.StitchRate);
        /// <summary>
        /// Weaving parameters (stitch rate, gauge, needle walk and weaving mark) are all stored as
        /// text. Numeric-looking values are therefore not range-checked and cannot be used in
        /// arithmetic without parsing.
        /// </summary>
        public string StitchRate
        {
            get { return GetProperty(StitchRateProperty); }
            set { this.SetProperty(StitchRateProperty, value); }
        }

        /// <summary>
        /// 行距
        /// </summary>
        [Label("行距")]
        public static readonly Property<string> GaugeProperty = P<ProductionVolume>.Register(e => e.Gauge);
        public string Gauge
        {
            get { return GetProperty(GaugeProperty); }
            set { this.SetProperty(GaugeProperty, value); }
        }

        /// <summary>
        /// 走针
        /// </summary>
        [Label("走针")]
        public static readonly Property<string> WalkNeedleProperty = P<ProductionVolume>.Register(e => e.WalkNeedle);
        public string WalkNeedle
        {
            get { return GetProperty(WalkNeedleProperty); }
            set { this.SetProperty(WalkNeedleProperty, value); }
        }

        /// <summary>
        /// 编织标识
        /// </summary>
        [Label("编织标识")]
        public static readonly Property<string> WeavingTypeProperty = P<ProductionVolume>.Register(e => e.WeavingType);
        public string WeavingType
        {
            get { return GetProperty(WeavingTypeProperty); }
            set { this.SetProperty(WeavingTypeProperty, value); }
        }


        /// <summary>
        /// 底布类型
        /// </summary>
        [Label("底布类型")]
        public static readonly Property<string> BaseClothTypeProperty = P<ProductionVolume>.Register(e => e.BaseClothType);
        /// <summary>
        /// Backing cloth type, adhesive classification and method, cloth weight, yarn weight,
        /// pull-out grade and yarn name are all free text; the fields labelled as weights are
        /// strings here too.
        /// </summary>
        public string BaseClothType
        {
            get { return GetProperty(BaseClothTypeProperty); }
            set { this.SetProperty(BaseClothTypeProperty, value); }
        }


        /// <summary>
        /// 背胶分类
        /// </summary>
        [Label("背胶分类")]
        public static readonly Property<string> ShortBackAdheWayProperty = P<ProductionVolume>.Register(e => e.ShortBackAdheWay);
        public string ShortBackAdheWay
        {
            get { return GetProperty(ShortBackAdheWayProperty); }
            set { this.SetProperty(ShortBackAdheWayProperty, value); }
        }


        /// <summary>
        /// 背胶方式
        /// </summary>
        [Label("背胶方式")]
        public static readonly Property<string> BackAdheWayProperty = P<ProductionVolume>.Register(e => e.BackAdheWay);
        public string BackAdheWay
        {
            get { return GetProperty(BackAdheWayProperty); }
            set { this.SetProperty(BackAdheWayProperty, value); }
        }


        /// <summary>
        /// 底布克重
        /// </summary>
        [Label("底布克重")]
        public static readonly Property<string> BaseClothProperty = P<ProductionVolume>.Register(e => e.BaseCloth);
        public string BaseCloth
        {
            get { return GetProperty(BaseClothProperty); }
            set { this.SetProperty(BaseClothProperty, value); }
        }


        /// <summary>
        /// 草丝克重
        /// </summary>
        [Label("草丝克重")]
        public static readonly Property<string> SilkWeightProperty = P<ProductionVolume>.Register(e => e.SilkWeight);
        public string SilkWeight
        {
            get { return GetProperty(SilkWeightProperty); }
            set { this.SetProperty(SilkWeightProperty, value); }
        }


        /// <summary>
        /// 拔脱力等级
        /// </summary>
        [Label("拔脱力等级")]
        public static readonly Property<string> PulloutGradeProperty = P<ProductionVolume>.Register(e => e.PulloutGrade);
        public string PulloutGrade
        {
            get { return GetProperty(PulloutGradeProperty); }
            set { this.SetProperty(PulloutGradeProperty, value); }
        }


        /// <summary>
        /// 草丝名称
        /// </summary>
        [Label("草丝名称")]
        public static readonly Property<string> SilkNameProperty = P<ProductionVolume>.Register(e => e.SilkName);
        public string SilkName
        {
            get { return GetProperty(SilkNameProperty); }
            set { this.SetProperty(SilkNameProperty, value); }
        }


        /// <summary>
        /// 理论耗纱(Kg)
        /// </summary>
        [Label("理论耗纱(Kg)")]
        public static readonly Property<decimal?> TheoryYarnCostProperty = P<ProductionVolume>.Register(e => e.TheoryYarnCost);
        /// <summary>
        /// Theoretical yarn consumption in kilograms is a nullable decimal and the only numeric
        /// field in this yarn group; the yarn loss field that follows is text.
        /// </summary>
        public decimal? TheoryYarnCost
        {
            get { return GetProperty(TheoryYarnCostProperty); }
            set { this.SetProperty(TheoryYarnCostProperty, value); }
        }


        /// <summary>
        /// 草丝放耗
        /// </summary>
        [Label("草丝放耗")]
        public static readonly Property<string> ConsumptionProperty = P<ProductionVolume>.Register(e => e.Consumption);
        public string Consumption
        {
            get { return GetProperty(ConsumptionProperty); }
            set { this.SetProperty(ConsumptionProperty, value); }
        }


        /// <summary>
        /// 产品型号
        /// </summary>
        [Label("产品型号")]
        public static readonly Property<string> ProductTypeProperty = P<ProductionVolume>.Register(e => e.ProductType);
        /// <summary>
        /// Product type and specification model are separate strings, and neither is derived from
        /// LawnModel.
        /// </summary>
        public string ProductType
        {
            get { return GetProperty(ProductTypeProperty); }
            set { this.SetProperty(ProductTypeProperty, value); }
        }


        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> ModelProperty = P<ProductionVolume>.Register(e => e.Model);
        public string Model
        {
            get { return GetProperty(ModelProperty); }
            set { this.SetProperty(ModelProperty, value); }
        }


        /// <summary>
        /// 裁切类型
        /// </summary>
        [Label("裁切类型")]
        public static readonly Property<CutType> CutTypeProperty = P<ProductionVolume>.Register(e => e.CutType);
        /// <summary>
        /// Cut type is a non-nullable CutType enum, so unlike SubJointType it cannot be null.
        /// </summary>
        public CutType CutType
        {
            get { return GetProperty(CutTypeProperty); }
            set { this.SetProperty(CutTypeProperty, value); }
        }


        /// <summary>
        /// 原超市草卷长(m)
        /// </summary>
        [Label("原超市草卷长(m)")]
        public static readonly Property<decimal?> OldSupLongProperty = P<ProductionVolume>.Register(e => e.OldSupLong);
        /// <summary>
        /// Original supermarket-grass length and width are nullable decimals kept alongside the
        /// current VolumeLong and Width. The row can thus hold an original size next to the current
        /// one, and null means none was set.
        /// </summary>
        public decimal? OldSupLong
        {
            get { return GetProperty(OldSupLongProperty); }
            set { this.SetProperty(OldSupLongProperty, value); }
        }


        /// <summary>
        /// 原超市草幅宽(m)
        /// </summary>
        [Label("原超市草幅宽(m)")]
        public static readonly Property<decimal?> OldSupWidthProperty = P<ProductionVolume>.Register(e => e.OldSupWidth);
        public decimal? OldSupWidth
        {
            get { return GetProperty(OldSupWidthProperty); }
            set { this.SetProperty(OldSupWidthProperty, value); }
        }


        /// <summary>
        /// 是否转换
        /// </summary>
        [Label("是否转换")]
        public static readonly Property<YesNo?> SuperToBigProperty = P<ProductionVolume>.Register(e => e.SuperToBig);
        /// <summary>
        /// The conversion flag is a nullable YesNo, so null is a state of its own, distinct from
        /// every YesNo member.
        /// </summary>
        public YesNo? SuperToBig
        {
            get { return GetProperty(SuperToBigProperty); }
            set { this.SetProperty(SuperToBigProperty, value); }
        }


        /// <summary>
        /// 超市草通知单
        /// </summary>
        [Label("超市草通知单")]
        public static readonly IRefIdProperty SupermarketGrassNoteIdProperty = P<ProductionVolume>.RegisterRefId<double>(e => e.SupermarketGrassNoteId, ReferenceType.Strong);
        /// <summary>
        /// Supermarket grass note link, registered Strong like the production note link, but read
        /// and written through GetRefNullableId and SetRefNullableId so that the id may be null.
        /// </summary>
        public double? SupermarketGrassNoteId
        {
            get { return (double?)GetRefNullableId(SupermarketGrassNoteIdProperty); }
            set { SetRefNullableId(SupermarketGrassNoteIdProperty, value); }
        }
        /// <summary>
        /// Entity side of the supermarket grass note link, registered against
        /// SupermarketGrassNoteIdProperty so that both accessors address one reference.
        /// </summary>
        public static readonly RefEntityProperty<SupermarketGrassNote> SupermarketGrassNoteProperty = P<ProductionVolume>.RegisterRef<SupermarketGrassNote>(e => e.SupermarketGrassNote, SupermarketGrassNoteIdProperty);
        public SupermarketGrassNote SupermarketGrassNote { get { return GetRefEntity<SupermarketGrassNote>(SupermarketGrassNoteProperty); } set { SetRefEntity(SupermarketGrassNoteProperty, value); } }
        /// <summary>
        /// 原卷号段ID
        /// </summary>
        [Label("原卷号段ID")]
        public static readonly Property<double?> OldVolumeIdProperty = P<ProductionVolume>.Register(e => e.OldVolumeId);
        /// <summary>
        /// Original segment id is a plain nullable double registered with Register, not
        /// RegisterRefId, so it has no entity navigation. Code that needs the original
        /// ProductionVolume must look it up by this id itself.
        /// </summary>
        public double? OldVolumeId
        {
            get { return GetProperty(OldVolumeIdProperty); }
            set { this.SetProperty(OldVolumeIdProperty, value); }
        }


        /// <summary>
        /// 合同号
        /// </summary>
        [Label("合同号")]
        public static readonly Property<string> ContractNoViewProperty = P<ProductionVolume>.RegisterView(e => e.ContractNoView, p => p.ProductionDesign.ContractNo);
        /// <summary>
        /// View over ProductionDesign.ContractNo with no setter, so the value follows the linked
        /// design; for a design whose ContractNo is C, this returns C. It depends on
        /// ProductionDesignId pointing at a design.
        /// </summary>
        public string ContractNoView
        {
            get { return GetProperty(ContractNoViewProperty); }
        }

    }
}
