/*
 * Keeps one row that ties a production note to a volume-number segment. The row holds its own
 * counters (pass, NG, reported rolls, cumulative lengths and areas), machine links, a state, a
 * pre-cut flag, a packed flag and lock fields. Each value lives in a property registered once as a
 * static field and is read or written through GetProperty/SetProperty, GetRefEntity/SetRefEntity
 * or the id accessors, never through backing fields. Most descriptive columns are view properties
 * whose values follow the paths given at registration through the ProdNote, ProductionVolume or
 * ReleaseMachine references, so they depend on those links being set. Two list properties get
 * their contents from loader methods on this class, and the ProductNoteVolumeAdditional wrapper
 * reads and writes the lock fields of the row it wraps.
 */
using System;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.Services;
using ProductionDesigns = CYVIVO.MES.ProductionDesigns;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.Resources.WipResources;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Items.Items.Enums;
using CYVIVO.MES.ProductionVolumes;
using CYVIVO.MES.ProductionVolumes.Enums;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.MES.ProductionNotes.ProductNoteVolumns;

namespace CYVIVO.MES.ProductionNotes.ProductNodeVolumns
{
    /// <summary>
    /// 生产通知单卷号信息
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("生产通知单卷号信息")]
    public class ProductNoteVolume : DataEntity
    {
        #region 属性

        /// <summary>
        /// 行号 
        /// </summary>
        [Label("行号")]
        public static readonly Property<int> LineNoProperty = P<ProductNoteVolume>.Register(e => e.LineNo);

        /// <summary>
        /// 行号:行号 
        /// </summary>
        public int LineNo
        {
            // Reads the line number from the value store behind LineNoProperty. Nothing in this
            // class assigns or renumbers it, so ordering and uniqueness among the rows of one note
            // are up to whoever sets it.
            get { return GetProperty(LineNoProperty); }
            // Writes through SetProperty against LineNoProperty, so the change is recorded by the
            // entity's property store like every other field here.
            set { SetProperty(LineNoProperty, value); }
        }

        /// <summary>
        /// 生产通知单id 
        /// </summary>
        [Label("生产通知单")]
        public static readonly IRefIdProperty ProdNoteIdProperty = P<ProductNoteVolume>.RegisterRefId(e => e.ProdNoteId, ReferenceType.Reference);
        /// <summary>
        /// Pairs the ProdNote entity reference with ProdNoteIdProperty, so the numeric id and the
        /// ProdNote object are two sides of one link. It is registered as ReferenceType.Reference,
        /// while the segment and both machine links below use Assotiate.
        /// </summary>
        public static readonly RefEntityProperty<ProductionNote> ProdNoteProperty = P<ProductNoteVolume>.RegisterRef(e => e.ProdNote, ProdNoteIdProperty);

        /// <summary>
        /// Exposed as a non-nullable double, unlike ProductionVolumeId, MachineId and
        /// ReleaseMachineId, which are double? and may be left empty.
        /// </summary>
        public double ProdNoteId
        {
            // GetRefId hands back the stored id, which is cast to double here. The other three id
            // getters use GetRefNullableId and a double? cast instead.
            get { return (double)GetRefId(ProdNoteIdProperty); }
            // Goes through SetRefId on the same id property that ProdNoteProperty is bound to, so
            // setting the id and setting ProdNote both act on one link.
            set { SetRefId(ProdNoteIdProperty, value); }
        }

        /// <summary>
        /// 卷号段id 
        /// </summary>
        [Label("卷号段")]
        public static readonly IRefIdProperty ProductionVolumeIdProperty = P<ProductNoteVolume>.RegisterRefId(e => e.ProductionVolumeId, ReferenceType.Assotiate);
        /// <summary>
        /// Binds ProductionVolume to ProductionVolumeIdProperty. Nearly every view property in this
        /// class, from VolumeNo through the yarn, cloth and raw-note columns, reads its value along
        /// a path that starts at this reference.
        /// </summary>
        public static readonly RefEntityProperty<ProductionVolume> ProductionVolumeProperty = P<ProductNoteVolume>.RegisterRef(e => e.ProductionVolume, ProductionVolumeIdProperty);
        /// <summary>
        /// 合格量 
        /// </summary>
        [Label("合格量")]
        public static readonly Property<decimal> PassQtyProperty = P<ProductNoteVolume>.Register(e => e.PassQty);
        /// <summary>
        /// 不合格量 
        /// </summary>
        [Label("不合格量")]
        public static readonly Property<decimal> NgQtyProperty = P<ProductNoteVolume>.Register(e => e.NgQty);
        /// <summary>
        /// 报工卷数 
        /// </summary>
        [Label("报工卷数")]
        public static readonly Property<decimal> WorkQtyProperty = P<ProductNoteVolume>.Register(e => e.WorkQty);
        /// <summary>
        /// 累计理论报工卷长 
        /// </summary>
        [Label("累计理论报工卷长")]
        public static readonly Property<decimal> TotalTheoryMeterProperty = P<ProductNoteVolume>.Register(e => e.TotalTheoryMeter);
        /// <summary>
        /// 累计实际报工卷长 
        /// </summary>
        [Label("累计实际报工卷长")]
        public static readonly Property<decimal> TotalWorkMeterProperty = P<ProductNoteVolume>.Register(e => e.TotalWorkMeter);
        /// <summary>
        /// 累计理论完工面积 
        /// </summary>
        [Label("累计理论完工面积")]
        public static readonly Property<decimal> TotalTheoryAreaProperty = P<ProductNoteVolume>.Register(e => e.TotalTheoryArea);
        /// <summary>
        /// 累计实际完工面积 
        /// </summary>
        [Label("累计实际完工面积")]
        public static readonly Property<decimal> TotalActualAreaProperty = P<ProductNoteVolume>.Register(e => e.TotalActualArea);
        /// <summary>
        /// 机台号 
        /// </summary>
        [Label("机台号")]
        public static readonly IRefIdProperty MachineIdProperty = P<ProductNoteVolume>.RegisterRefId(e => e.MachineId, ReferenceType.Assotiate);
        /// <summary>
        /// 机台号:机台号 
        /// </summary>
        [Label("机台号")]
        public static readonly RefEntityProperty<WipResource> MachineProperty = P<ProductNoteVolume>.RegisterRef(e => e.Machine, MachineIdProperty);
        /// <summary>
        /// 状态 
        /// </summary>
        [Label("状态")]
        public static readonly Property<ProdNoteVolumeState> StateProperty = P<ProductNoteVolume>.Register(e => e.State);
        /// <summary>
        /// 下发机台号 
        /// </summary>
        [Label("下发机台号")]
        public static readonly IRefIdProperty ReleaseMachineIdProperty = P<ProductNoteVolume>.RegisterRefId(e => e.ReleaseMachineId, ReferenceType.Assotiate);
        /// <summary>
        /// Binds ReleaseMachine to ReleaseMachineIdProperty, a second WipResource link kept apart
        /// from MachineProperty. ReleaseMachineCodeViewProperty reads Code through this link, not
        /// through Machine.
        /// </summary>
        public static readonly RefEntityProperty<WipResource> ReleaseMachineProperty = P<ProductNoteVolume>.RegisterRef(e => e.ReleaseMachine, ReleaseMachineIdProperty);
        /// <summary>
        /// 是否修改 
        /// </summary>
        [Label("是否修改")]
        public static readonly Property<string> IsChangeProperty = P<ProductNoteVolume>.Register(e => e.IsChange);
        /// <summary>
        /// 是否背胶预裁切 
        /// </summary>
        [Label("是否背胶预裁切")]
        public static readonly Property<bool> IsPreCutProperty = P<ProductNoteVolume>.Register(e => e.IsPreCut);
        /// <summary>
        /// 通知单卷号明细-列
        /// </summary>
        [Label("箱号/卷号")]
        public static readonly ListProperty<EntityList<VolumeNoSortie>> VolumeNoSortiesAttachListProperty =
            P<ProductNoteVolume>.RegisterList(e => e.VolumeNoSortiesAttachList, new ListPropertyMeta { HasManyType = HasManyType.Composition, DataProvider = new ListLoaderProvider(e => (e as ProductNoteVolume).LoadVolumeNoSortiesDontMap()) });

        /// <summary>
        /// 工单列表
        /// </summary>
        [Label("工单列表")]
        public static readonly ListProperty<EntityList<LawnWorkOrderViewModel>> WorkOrderDontMapListProperty =
       P<ProductNoteVolume>.RegisterList(e => e.WorkOrderDontMapList, new ListPropertyMeta { HasManyType = HasManyType.Composition, DataProvider = new ListLoaderProvider(e => (e as ProductNoteVolume).LoadWorkOrdersDontMap()) });

        /// <summary>
        /// 通知单类型
        /// </summary>
        [Label("通知单类型")]
        public static readonly Property<ProdNoteType> NoteTypeProperty = P<ProductNoteVolume>.RegisterView(e => e.NoteType, p => p.ProdNote.NoteType);

        /// <summary>
        /// 通知单号
        /// </summary>
        [Label("通知单号")]
        public static readonly Property<string> NoteNoViewProperty = P<ProductNoteVolume>.RegisterView(e => e.NoteNoView, p => p.ProdNote.No);

        /// <summary>
        /// 生产类型
        /// </summary>
        [Label("生产类型")]
        public static readonly Property<ProductionDesigns.ProductionType> ProductionTypeViewProperty = P<ProductNoteVolume>.RegisterView(e => e.ProductionTypeView, p => p.ProdNote.ProductionType);

        /// <summary>
        /// 卷号段
        /// </summary>
        [Label("卷号段")]
        public static readonly Property<string> VolumeNoProperty = P<ProductNoteVolume>.RegisterView(e => e.VolumeNo, p => p.ProductionVolume.VolumeNo);

        /// <summary>
        /// 前缀
        /// </summary>
        [Label("前缀")]
        public static readonly Property<string> PrefixProperty = P<ProductNoteVolume>.RegisterView(e => e.Prefix, p => p.ProductionVolume.Prefix);

        /// <summary>
        /// 开始卷/箱号
        /// </summary>
        [Label("开始卷/箱号")]
        public static readonly Property<decimal> StartBoxNumProperty = P<ProductNoteVolume>.RegisterView(e => e.StartBoxNum, p => p.ProductionVolume.StartBoxNum);

        /// <summary>
        /// 结束卷/箱号
        /// </summary>
        [Label("结束卷/箱号")]
        public static readonly Property<decimal> EndBoxNumProperty = P<ProductNoteVolume>.RegisterView(e => e.EndBoxNum, p => p.ProductionVolume.EndBoxNum);

        /// <summary>
        /// 卷/箱数
        /// </summary>
        [Label("卷/箱数")]
        public static readonly Property<decimal> BoxQtyProperty = P<ProductNoteVolume>.RegisterView(e => e.BoxQty, p => p.ProductionVolume.BoxQty);

        /// <summary>
        /// 单箱卷数
        /// </summary>
        [Label("单箱卷数")]
        public static readonly Property<string> SingleBoxQtyProperty = P<ProductNoteVolume>.RegisterView(e => e.SingleBoxQty, p => p.ProductionVolume.SingleBoxQty);

        /// <summary>
        /// 箱装总卷数
        /// </summary>
        [Label("箱装总卷数")]
        public static readonly Property<decimal> BoxTotalQtyProperty = P<ProductNoteVolume>.RegisterView(e => e.BoxTotalQty, p => p.ProductionVolume.BoxTotalQty);

        /// <summary>
        /// 颜色
        /// </summary>
        [Label("颜色")]
        public static readonly Property<string> ColorProperty = P<ProductNoteVolume>.RegisterView(e => e.Color, p => p.ProductionVolume.Color);

        /// <summary>
        /// 颜色(行)
        /// </summary>
        [Label("颜色(行)")]
        public static readonly Property<string> ColorTProperty = P<ProductNoteVolume>.RegisterView(e => e.ColorT, p => p.ProductionVolume.ColorT);

        /// <summary>
        /// 卷长(m)
        /// </summary>
        [Label("卷长(m)")]
        public static readonly Property<decimal> VolumeLongProperty = P<ProductNoteVolume>.RegisterView(e => e.VolumeLong, p => p.ProductionVolume.VolumeLong);

        /// <summary>
        /// 幅宽(m)
        /// </summary>
        [Label("幅宽(m)")]
        public static readonly Property<decimal> WidthProperty = P<ProductNoteVolume>.RegisterView(e => e.Width, p => p.ProductionVolume.Width);

        /// <summary>
        /// 面积(㎡)
        /// </summary>
        [Label("面积(㎡)")]
        public static readonly Property<decimal> AreaProperty = P<ProductNoteVolume>.RegisterView(e => e.Area, p => p.ProductionVolume.Area);

        /// <summary>
        /// 预估卷径(m)
        /// </summary>
        [Label("预估卷径(m)")]
        public static readonly Property<string> PreDiameterProperty = P<ProductNoteVolume>.RegisterView(e => e.PreDiameter, p => p.ProductionVolume.PreDiameter);

        /// <summary>
        /// 理论放耗(m)
        /// </summary>
        [Label("理论放耗(m)")]
        public static readonly Property<decimal> SingleTheoryCostProperty = P<ProductNoteVolume>.RegisterView(e => e.SingleTheoryCost, p => p.ProductionVolume.TheoryCost);

        /// <summary>
        /// 单卷放耗(m)
        /// </summary>
        [Label("单卷放耗(m)")]
        public static readonly Property<decimal> SingleExtraCostProperty = P<ProductNoteVolume>.RegisterView(e => e.SingleExtraCost, p => p.ProductionVolume.SingleCost);

        /// <summary>
        /// 放耗面积(㎡)
        /// </summary>
        [Label("放耗面积(㎡)")]
        public static readonly Property<decimal> CostAreaProperty = P<ProductNoteVolume>.RegisterView(e => e.CostArea, p => p.ProductionVolume.CostArea);

        /// <summary>
        /// 免费样品尺寸
        /// </summary>
        [Label("免费样品尺寸")]
        public static readonly Property<string> FreeSampleSizeProperty = P<ProductNoteVolume>.RegisterView(e => e.FreeSampleSize, p => p.ProductionVolume.FreeSampleSize);

        /// <summary>
        /// 免费样品卷长
        /// </summary>
        [Label("免费样品卷长")]
        public static readonly Property<string> FreeSampleVolumeLongProperty = P<ProductNoteVolume>.RegisterView(e => e.FreeSampleVolumeLong, p => p.ProductionVolume.FreeSampleVolumeLong);

        /// <summary>
        /// 样品放耗面积(㎡)
        /// </summary>
        [Label("样品放耗面积(㎡)")]
        public static readonly Property<decimal> FreeSampleSizeAreaProperty = P<ProductNoteVolume>.RegisterView(e => e.FreeSampleSizeArea, p => p.ProductionVolume.FreeSampleSizeArea);

        /// <summary>
        /// 草坪型号
        /// </summary>
        [Label("草坪型号")]
        public static readonly Property<string> LawnModelProperty = P<ProductNoteVolume>.RegisterView(e => e.LawnModel, p => p.ProductionVolume.LawnModel);

        /// <summary>
        /// 草卷类型
        /// </summary>
        [Label("草卷类型")]
        public static readonly Property<GrassVolumeType> GrassVolumeTypeProperty = P<ProductNoteVolume>.RegisterView(e => e.GrassVolumeType, p => p.ProductionVolume.GrassVolumeType);

        /// <summary>
        /// 理论单卷卷长
        /// </summary>
        [Label("理论单卷卷长")]
        public static readonly Property<decimal> SingleRollLenProperty = P<ProductNoteVolume>.RegisterView(e => e.SingleRollLen, p => p.ProductionVolume.SingleRollLen);

        /// <summary>
        /// 理论单卷面积
        /// </summary>
        [Label("理论单卷面积")]
        public static readonly Property<decimal> SingleRollAreaProperty = P<ProductNoteVolume>.RegisterView(e => e.SingleRollArea, p => p.ProductionVolume.SingleRollArea);

        /// <summary>
        /// 工厂代码
        /// </summary>
        [Label("工厂代码")]
        [Required]
        public static readonly Property<FactoryCodeType> FactoryCodeTypeProperty = P<ProductNoteVolume>.RegisterView(e => e.FactoryCodeType, p => p.ProductionVolume.FactoryCodeType);

        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<ProductNoteVolume>.RegisterView(e => e.Remark, p => p.ProductionVolume.Remark);

        /// <summary>
        /// 版本
        /// </summary>
        [Label("版本")]
        public static readonly Property<string> VersionProperty = P<ProductNoteVolume>.RegisterView(e => e.Version, p => p.ProductionVolume.Version);

        /// <summary>
        /// 原通知单号
        /// </summary>
        [Label("原通知单号")]
        public static readonly Property<string> RawProductionNoteNoProperty = P<ProductNoteVolume>.RegisterView(e => e.RawProductionNoteNo, p => p.ProductionVolume.RawProductionNoteNo);

        /// <summary>
        /// 原行号
        /// </summary>
        [Label("原行号")]
        public static readonly Property<string> RawRowNumProperty = P<ProductNoteVolume>.RegisterView(e => e.RawRowNum, p => p.ProductionVolume.RawRowNum);

        /// <summary>
        /// 原卷号
        /// </summary>
        [Label("原卷号")]
        public static readonly Property<string> RawVolumeNoProperty = P<ProductNoteVolume>.RegisterView(e => e.RawVolumeNo, p => p.ProductionVolume.RawVolumeNo);

        /// <summary>
        /// 生产卷长(m)
        /// </summary>
        [Label("生产卷长(m)")]
        public static readonly Property<decimal?> ProductionVolumeLongProperty = P<ProductNoteVolume>.RegisterView(e => e.ProductionVolumeLong, p => p.ProductionVolume.ProductionVolumeLong);

        /// <summary>
        /// 生产幅宽(m)
        /// </summary>
        [Label("生产幅宽(m)")]
        public static readonly Property<decimal?> ProductionWidthProperty = P<ProductNoteVolume>.RegisterView(e => e.ProductionWidth, p => p.ProductionVolume.ProductionWidth);

        /// <summary>
        /// 生产卷数
        /// </summary>
        [Label("生产卷数")]
        public static readonly Property<decimal?> ProductionVolumeQtyProperty = P<ProductNoteVolume>.RegisterView(e => e.ProductionVolumeQty, p => p.ProductionVolume.ProductionVolumeQty);

        /// <summary>
        /// 生产卷号段
        /// </summary>
        [Label("生产卷号段")]
        public static readonly Property<string> ProductionVolumeNoProperty = P<ProductNoteVolume>.RegisterView(e => e.ProductionVolumeNo, p => p.ProductionVolume.ProductionVolumeNo);

        /// <summary>
        /// 合并卷号
        /// </summary>
        [Label("合并卷号")]
        public static readonly Property<string> MergeVolumeNoProperty = P<ProductNoteVolume>.RegisterView(e => e.MergeVolumeNo, p => p.ProductionVolume.MergeVolumeNo);

        /// <summary>
        /// 分卷拼接
        /// </summary>
        [Label("分卷拼接")]
        public static readonly Property<SubJointType?> SubJointTypeProperty = P<ProductNoteVolume>.RegisterView(e => e.SubJointType, p => p.ProductionVolume.SubJointType);

        /// <summary>
        /// 卷号段状态
        /// </summary>
        [Label("卷号段状态")]
        public static readonly Property<ProductionVolumeState> VolumeStateProperty = P<ProductNoteVolume>.RegisterView(e => e.VolumeState, p => p.ProductionVolume.VolumeState);

        /// <summary>
        /// 织距
        /// </summary>
        [Label("织距")]
        public static readonly Property<string> StitchRateViewProperty = P<ProductNoteVolume>.RegisterView(e => e.StitchRateView, p => p.ProductionVolume.StitchRate);

        /// <summary>
        /// 行距
        /// </summary>
        [Label("行距")]
        public static readonly Property<string> GaugeViewProperty = P<ProductNoteVolume>.RegisterView(e => e.GaugeView, p => p.ProductionVolume.Gauge);

        /// <summary>
        /// 走针
        /// </summary>
        [Label("走针")]
        public static readonly Property<string> WalkNeedleViewProperty = P<ProductNoteVolume>.RegisterView(e => e.WalkNeedleView, p => p.ProductionVolume.WalkNeedle);

        /// <summary>
        /// 编织标识
        /// </summary>
        [Label("编织标识")]
        public static readonly Property<string> WeavingTypeViewProperty = P<ProductNoteVolume>.RegisterView(e => e.WeavingTypeView, p => p.ProductionVolume.WeavingType);

        /// <summary>
        /// 底布类型
        /// </summary>
        [Label("底布类型")]
        public static readonly Property<string> BaseClothTypeViewProperty = P<ProductNoteVolume>.RegisterView(e => e.BaseClothTypeView, p => p.ProductionVolume.BaseClothType);

        /// <summary>
        /// 背胶分类
        /// </summary>
        [Label("背胶分类")]
        public static readonly Property<string> ShortBackAdheWayViewProperty = P<ProductNoteVolume>.RegisterView(e => e.ShortBackAdheWayView, p => p.ProductionVolume.ShortBackAdheWay);

        /// <summary>
        /// 背胶方式
        /// </summary>
        [Label("背胶方式")]
        public static readonly Property<string> BackAdheWayViewProperty = P<ProductNoteVolume>.RegisterView(e => e.BackAdheWayView, p => p.ProductionVolume.BackAdheWay);

        /// <summary>
        /// 底布克重
        /// </summary>
        [Label("底布克重")]
        public static readonly Property<string> BaseClothViewProperty = P<ProductNoteVolume>.RegisterView(e => e.BaseClothView, p => p.ProductionVolume.BaseCloth);

        /// <summary>
        /// 草丝克重
        /// </summary>
        [Label("草丝克重")]
        public static readonly Property<string> SilkWeightViewProperty = P<ProductNoteVolume>.RegisterView(e => e.SilkWeightView, p => p.ProductionVolume.SilkWeight);

        /// <summary>
        /// 拔脱力等级
        /// </summary>
        [Label("拔脱力等级")]
        public static readonly Property<string> PulloutGradeViewProperty = P<ProductNoteVolume>.RegisterView(e => e.PulloutGradeView, p => p.ProductionVolume.PulloutGrade);

        /// <summary>
        /// 草丝名称
        /// </summary>
        [Label("草丝名称")]
        public static readonly Property<string> SilkNameViewProperty = P<ProductNoteVolume>.RegisterView(e => e.SilkNameView, p => p.ProductionVolume.SilkName);

        /// <summary>
        /// 理论耗纱(Kg)
        /// </summary>
        [Label("理论耗纱(Kg)")]
        public static readonly Property<string> TheoryYarnCostViewProperty = P<ProductNoteVolume>.RegisterView(e => e.TheoryYarnCostView, p => p.ProductionVolume.TheoryYarnCost);

        /// <summary>
        /// 草丝放耗
        /// </summary>
        [Label("草丝放耗")]
        public static readonly Property<string> ConsumptionViewProperty = P<ProductNoteVolume>.RegisterView(e => e.ConsumptionView, p => p.ProductionVolume.Consumption);

        /// <summary>
        /// 产品型号
        /// </summary>
        [Label("产品型号")]
        public static readonly Property<string> ProductTypeViewProperty = P<ProductNoteVolume>.RegisterView(e => e.ProductTypeView, p => p.ProductionVolume.ProductType);

        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> ModelViewProperty = P<ProductNoteVolume>.RegisterView(e => e.ModelView, p => p.ProductionVolume.Model);

        /// <summary>
        /// 裁切类型
        /// </summary>
        [Label("裁切类型")]
        public static readonly Property<CutType> CutTypeProperty = P<ProductNoteVolume>.RegisterView(e => e.CutType, p => p.ProductionVolume.CutType);

        /// <summary>
        /// 下发机台号编码
        /// </summary>
        [Label("下发机台号编码")]
        public static readonly Property<string> ReleaseMachineCodeViewProperty = P<ProductNoteVolume>.RegisterView(e => e.ReleaseMachineCodeView, p => p.ReleaseMachine.Code);

        /// <summary>
        /// 工序Id
        /// </summary>
        [Label("工序Id")]
        public static readonly Property<double?> ProcessIdViewProperty = P<ProductNoteVolume>.RegisterView(e => e.ProcessIdView, p => p.ProdNote.ProcessId);

        /// <summary>
        /// 工序类型
        /// </summary>
        [Label("工序类型")]
        public static readonly Property<ProcessNameEnum> PrimaryNameViewProperty = P<ProductNoteVolume>.RegisterView(e => e.PrimaryNameView, p => p.ProdNote.Process.PrimaryName);

        /// <summary>
        /// 通知单状态
        /// </summary>
        [Label("通知单状态")]
        public static readonly Property<ProdNoteState> ProdNoteStateViewProperty = P<ProductNoteVolume>.RegisterView(e => e.ProdNoteStateView, p => p.ProdNote.State);

        /// <summary>
        /// 原超市草卷长(m)
        /// </summary>
        [Label("原超市草卷长(m)")]
        public static readonly Property<decimal?> OldSupLongProperty = P<ProductNoteVolume>.RegisterView(e => e.OldSupLong, p => p.ProductionVolume.OldSupLong);

        /// <summary>
        /// 原超市草幅宽(m)
        /// </summary>
        [Label("原超市草幅宽(m)")]
        public static readonly Property<decimal?> OldSupWidthProperty = P<ProductNoteVolume>.RegisterView(e => e.OldSupWidth, p => p.ProductionVolume.OldSupWidth);

        /// <summary>
        /// 是否转换
        /// </summary>
        [Label("是否转换")]
        public static readonly Property<YesNo?> SuperToBigProperty = P<ProductNoteVolume>.RegisterView(e => e.SuperToBig, p => p.ProductionVolume.SuperToBig);

        /// <summary>
        /// 超市草通知单ID
        /// </summary>
        [Label("超市草通知单ID")]
        public static readonly Property<double?> SMGrassNoteIdViewProperty = P<ProductNoteVolume>.RegisterView(e => e.SMGrassNoteIdView, p => p.ProductionVolume.SupermarketGrassNote.Id);

        /// <summary>
        /// 超市草通知单号
        /// </summary>
        [Label("超市草通知单号")]
        public static readonly Property<string> SMGrassNoteNoViewProperty = P<ProductNoteVolume>.RegisterView(e => e.SMGrassNoteNoView, p => p.ProductionVolume.SupermarketGrassNote.No);

        /// <summary>
        /// 当前机台号Id
        /// </summary>
        [Label("当前机台号Id")]
        public static readonly Property<double?> CurrMachineIdDontMapProperty = P<ProductNoteVolume>.Register(e => e.CurrMachineIdDontMap);

        /// <summary>
        /// 查询字段
        /// </summary>
        [Label("查询字段")]
        public static readonly Property<string> SearchKeyDontMapProperty = P<ProductNoteVolume>.Register(p => p.SearchKeyDontMap);
        /// <summary>
        /// 生产针数
        /// </summary>
        [Label("生产针数")]
        public static readonly Property<string> ProductSumDontMapProperty = P<ProductNoteVolume>.Register(p => p.ProductSumDontMap);
        #endregion 属性

        #region 引用属性访问器

        /// <summary>
        /// 生产通知单
        /// </summary>
        public ProductionNote ProdNote
        {
            // Resolves the note through the entity-reference property. NoteType, NoteNoView,
            // ProductionTypeView, ProcessIdView, PrimaryNameView and ProdNoteStateView all follow
            // paths that begin at this reference.
            get
            {
                return GetRefEntity(ProdNoteProperty);
            }
            // Assigning a note and assigning ProdNoteId both act on the link registered with
            // ProdNoteIdProperty, so code needs only one of the two for a single change.
            set
            {
                SetRefEntity(ProdNoteProperty, value);
            }
        }

        /// <summary>
        /// 卷号段id
        /// </summary>
        public double? ProductionVolumeId
        {
            // Nullable id of the linked segment. Null leaves the row with no segment, and every
            // view property registered with a p.ProductionVolume path depends on this link.
            get { return (double?)GetRefNullableId(ProductionVolumeIdProperty); }
            // Writing null through SetRefNullableId clears the link. Writing an id changes which
            // segment the view properties read from.
            set { SetRefNullableId(ProductionVolumeIdProperty, value); }
        }

        /// <summary>
        /// 卷号段
        /// </summary>
        public ProductionVolume ProductionVolume
        {
            // Returns the linked ProductionVolume entity, the source object for the dimension,
            // colour, cost, yarn, cloth and raw-note columns exposed further down.
            get
            {
                return GetRefEntity(ProductionVolumeProperty);
            }
            // Setting the entity updates the same link as ProductionVolumeId, because
            // ProductionVolumeProperty was registered with ProductionVolumeIdProperty.
            set
            {
                SetRefEntity(ProductionVolumeProperty, value);
            }
        }

        /// <summary>
        /// 机台号id
        /// </summary>
        public double? MachineId
        {
            // Machine and ReleaseMachine are two separate WipResource links. This id belongs to
            // Machine only and can differ from ReleaseMachineId.
            get { return (double?)GetRefNullableId(MachineIdProperty); }
            set { SetRefNullableId(MachineIdProperty, value); }
        }

        /// <summary>
        /// 机台号
        /// </summary>
        public WipResource Machine
        {
            // Returns the WipResource bound to MachineIdProperty. No view property in this class
            // reads through this link.
            get
            {
                return GetRefEntity(MachineProperty);
            }
            // Sets the entity side of the Machine link; MachineId reflects the same registered
            // reference.
            set
            {
                SetRefEntity(MachineProperty, value);
            }
        }

        /// <summary>
        /// 下发机台号id
        /// </summary>
        public double? ReleaseMachineId
        {
            // Nullable id for the ReleaseMachine link, and it may be empty independently of
            // MachineId.
            get { return (double?)GetRefNullableId(ReleaseMachineIdProperty); }
            set { SetRefNullableId(ReleaseMachineIdProperty, value); }
        }

        /// <summary>
        /// ReleaseMachine is the only reference accessor without its own summary.
        /// ReleaseMachineCodeView reads the Code of the entity returned here.
        /// </summary>
        public WipResource ReleaseMachine
        {
            get
            {
                // Reads the entity through ReleaseMachineProperty, so it tracks whatever id
                // ReleaseMachineId currently holds.
                return GetRefEntity(ReleaseMachineProperty);
            }
            set
            {
                SetRefEntity(ReleaseMachineProperty, value);
            }
        }
        #endregion 引用属性访问器

        /// <summary>
        /// 合格量
        /// </summary>
        public decimal PassQty
        {
            // The pass quantity is a plain stored decimal. The class does not relate it to NgQty
            // or WorkQty, so keeping any totals consistent is left to callers.
            get { return GetProperty(PassQtyProperty); }
            set { SetProperty(PassQtyProperty, value); }
        }

        /// <summary>
        /// 不合格量
        /// </summary>
        public decimal NgQty
        {
            // The NG quantity is stored on its own, apart from PassQty. The setter applies no
            // range check, so the value given is stored as is.
            get { return GetProperty(NgQtyProperty); }
            set { SetProperty(NgQtyProperty, value); }
        }

        /// <summary>
        /// 报工卷数
        /// </summary>
        public decimal WorkQty
        {
            // Count of reported rolls, kept as a decimal like the other quantities, so fractional
            // values pass through unchanged.
            get { return GetProperty(WorkQtyProperty); }
            set { SetProperty(WorkQtyProperty, value); }
        }

        /// <summary>
        /// 累计理论报工卷长
        /// </summary>
        public decimal TotalTheoryMeter
        {
            // Cumulative theoretical length. The class stores it but never adds to it, so
            // accumulation happens wherever callers update it.
            get { return GetProperty(TotalTheoryMeterProperty); }
            set { SetProperty(TotalTheoryMeterProperty, value); }
        }

        /// <summary>
        /// 累计实际报工卷长
        /// </summary>
        public decimal TotalWorkMeter
        {
            // Cumulative actual length, held beside TotalTheoryMeter. Neither value is derived
            // from the other in this class.
            get { return GetProperty(TotalWorkMeterProperty); }
            set { SetProperty(TotalWorkMeterProperty, value); }
        }

        /// <summary>
        /// 累计理论完工面积
        /// </summary>
        public decimal TotalTheoryArea
        {
            // Cumulative theoretical area. This class does not compute it from TotalTheoryMeter
            // and Width, it only stores what callers set.
            get { return GetProperty(TotalTheoryAreaProperty); }
            set { SetProperty(TotalTheoryAreaProperty, value); }
        }

        /// <summary>
        /// 累计实际完工面积
        /// </summary>
        public decimal TotalActualArea
        {
            // Cumulative actual area, likewise stored as given with no derivation here.
            get { return GetProperty(TotalActualAreaProperty); }
            set { SetProperty(TotalActualAreaProperty, value); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        public ProdNoteVolumeState State
        {
            // Row state of type ProdNoteVolumeState. It is distinct from VolumeState, which is
            // read from the linked segment, and from ProdNoteStateView, which comes from the note.
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// 是否修改
        /// </summary>
        public string IsChange
        {
            // The change flag is stored as a string rather than a bool, and this class checks no
            // particular values of it.
            get { return GetProperty(IsChangeProperty); }
            set { SetProperty(IsChangeProperty, value); }
        }

        /// <summary>
        /// 是否背胶预裁切
        /// </summary>
        public bool IsPreCut
        {
            // Plain bool stored on this row. It is not taken from the segment, unlike CutType.
            get { return GetProperty(IsPreCutProperty); }
            set { SetProperty(IsPreCutProperty, value); }
        }

        /// <summary>
        /// 是否已打包（已扫描）
        /// </summary>
        [Label("是否已打包")]
        public static readonly Property<bool> PackOrNotProperty = P<ProductNoteVolume>.Register(e => e.PackOrNot);
        /// <summary>
        /// Registered next to its accessor rather than in the properties region; the value is a
        /// plain bool stored on this row.
        /// </summary>
        public bool PackOrNot
        {
            get { return GetProperty(PackOrNotProperty); }
            set { SetProperty(PackOrNotProperty, value); }
        }

        /// <summary>
        /// 通知单卷号明细-列
        /// </summary>
        public EntityList<VolumeNoSortie> VolumeNoSortiesAttachList
        {
            // Returns the list bound to VolumeNoSortiesAttachListProperty through GetLazyList.
            // That property is registered as a Composition with a ListLoaderProvider that calls
            // LoadVolumeNoSortiesDontMap. There is no setter, so callers change the list's
            // contents rather than replace it.
            get { return GetLazyList(VolumeNoSortiesAttachListProperty); }
        }

        private EntityList<VolumeNoSortie> LoadVolumeNoSortiesDontMap()
        {
            return new EntityList<VolumeNoSortie>();
        }

        /// <summary>
        /// 工单列表
        /// </summary>
        public EntityList<LawnWorkOrderViewModel> WorkOrderDontMapList
        {
            // Obtained through GetLazyList, and the provider registered for this property calls
            // LoadWorkOrdersDontMap, which queries the controller.
            get { return GetLazyList(WorkOrderDontMapListProperty); }
        }

        /// <summary>
        /// Called through the ListLoaderProvider registered with WorkOrderDontMapListProperty, and
        /// no other member of this class calls it directly.
        /// </summary>
        private EntityList<LawnWorkOrderViewModel> LoadWorkOrdersDontMap()
        {
            // Resolves VolumeNoSortieController from AppRuntime.Service at call time, passing null
            // as the first argument and this row's Id as the second. The Id is the only key this
            // method supplies. Any failure in resolving the controller or in the query propagates
            // to the code that touched WorkOrderDontMapList.
            return ((IServiceResolver)AppRuntime.Service).Resolve<VolumeNoSortieController>().GetLawnWorkOrderViewModels(null, Id);
        }

        /// <summary>
        /// 通知单类型
        /// </summary>
        public ProdNoteType NoteType
        {
            // A view over ProdNote.NoteType that still has a setter here, unlike NoteNoView and
            // ProductionTypeView, which are read-only.
            get { return GetProperty(NoteTypeProperty); }
            set { SetProperty(NoteTypeProperty, value); }
        }

        /// <summary>
        /// 通知单号
        /// </summary>
        public string NoteNoView
        {
            // Read-only view of the note number, taken from ProdNote.No.
            get
            {
                return GetProperty(NoteNoViewProperty);
            }
        }

        /// <summary>
        /// 生产类型
        /// </summary>
        public ProductionDesigns.ProductionType ProductionTypeView
        {
            // Read-only view of ProdNote.ProductionType. The ProductionDesigns alias in the usings
            // selects which ProductionType enum this is.
            get
            {
                return GetProperty(ProductionTypeViewProperty);
            }
        }

        /// <summary>
        /// 卷号段
        /// </summary>
        public string VolumeNo
        {
            // Segment number text read from ProductionVolume.VolumeNo. The row keeps no segment
            // number of its own.
            get
            {
                return GetProperty(VolumeNoProperty);
            }
            // The setter writes through the same view property the getter reads. The
            // segment-derived accessors below that have setters follow this same pattern.
            set
            {
                SetProperty(VolumeNoProperty, value);
            }
        }

        /// <summary>
        /// 前缀
        /// </summary>
        public string Prefix
        {
            // Prefix text from the linked segment. Nothing in this class joins it with StartBoxNum
            // or EndBoxNum.
            get
            {
                return GetProperty(PrefixProperty);
            }
            set
            {
                SetProperty(PrefixProperty, value);
            }
        }

        /// <summary>
        /// 开始卷/箱号
        /// </summary>
        public decimal StartBoxNum
        {
            // Start number as a decimal, read from ProductionVolume.StartBoxNum. No check here
            // keeps it at or below EndBoxNum.
            get
            {
                return GetProperty(StartBoxNumProperty);
            }
            set
            {
                SetProperty(StartBoxNumProperty, value);
            }
        }

        /// <summary>
        /// 结束卷/箱号
        /// </summary>
        public decimal EndBoxNum
        {
            // End number read from ProductionVolume.EndBoxNum, with no comparison against
            // StartBoxNum in this class.
            get
            {
                return GetProperty(EndBoxNumProperty);
            }
            set
            {
                SetProperty(EndBoxNumProperty, value);
            }
        }

        /// <summary>
        /// 卷/箱数
        /// </summary>
        public decimal BoxQty
        {
            // Read from ProductionVolume.BoxQty, not recomputed from StartBoxNum and EndBoxNum.
            // For example, a start of 1 and an end of 10 leave BoxQty at whatever the segment
            // stores.
            get
            {
                return GetProperty(BoxQtyProperty);
            }
            set
            {
                SetProperty(BoxQtyProperty, value);
            }
        }

        /// <summary>
        /// 单箱卷数
        /// </summary>
        public string SingleBoxQty
        {
            // Typed as a string, whereas BoxQty and BoxTotalQty are decimals, so no arithmetic is
            // done on it here.
            get
            {
                return GetProperty(SingleBoxQtyProperty);
            }
            set
            {
                SetProperty(SingleBoxQtyProperty, value);
            }
        }

        /// <summary>
        /// 箱装总卷数
        /// </summary>
        public decimal BoxTotalQty
        {
            // Total read from ProductionVolume.BoxTotalQty. It is not recomputed here as BoxQty
            // times SingleBoxQty.
            get
            {
                return GetProperty(BoxTotalQtyProperty);
            }
            set
            {
                SetProperty(BoxTotalQtyProperty, value);
            }
        }

        /// <summary>
        /// 颜色
        /// </summary>
        public string Color
        {
            // Colour text from ProductionVolume.Color.
            get
            {
                return GetProperty(ColorProperty);
            }
            set
            {
                SetProperty(ColorProperty, value);
            }
        }

        /// <summary>
        /// 颜色(行)
        /// </summary>
        public string ColorT
        {
            // A second colour column read from ProductionVolume.ColorT and kept separate from
            // Color.
            get
            {
                return GetProperty(ColorTProperty);
            }
            set
            {
                SetProperty(ColorTProperty, value);
            }
        }

        /// <summary>
        /// 卷长(m)
        /// </summary>
        public decimal VolumeLong
        {
            // Length in metres from the segment. ProductionVolumeLong is a separate, nullable
            // figure from the same segment.
            get
            {
                return GetProperty(VolumeLongProperty);
            }
            set
            {
                SetProperty(VolumeLongProperty, value);
            }
        }

        /// <summary>
        /// 幅宽(m)
        /// </summary>
        public decimal Width
        {
            // Width in metres from the segment, with the nullable ProductionWidth as its separate
            // counterpart.
            get
            {
                return GetProperty(WidthProperty);
            }
            set
            {
                SetProperty(WidthProperty, value);
            }
        }

        /// <summary>
        /// 面积(㎡)
        /// </summary>
        public decimal Area
        {
            // Read from ProductionVolume.Area as stored there. This class does not multiply
            // VolumeLong by Width, so a length of 50 and a width of 4 do not by themselves make
            // Area 200 here.
            get
            {
                return GetProperty(AreaProperty);
            }
            set
            {
                SetProperty(AreaProperty, value);
            }
        }

        /// <summary>
        /// 预估卷径(m)
        /// </summary>
        public string PreDiameter
        {
            // String-typed, so values pass through without numeric parsing even though the label
            // gives metres.
            get
            {
                return GetProperty(PreDiameterProperty);
            }
            set
            {
                SetProperty(PreDiameterProperty, value);
            }
        }

        /// <summary>
        /// 理论放耗(m)
        /// </summary>
        public decimal SingleTheoryCost
        {
            // Reads ProductionVolume.TheoryCost, which has a different name from this member;
            // search for TheoryCost to find where the value is set.
            get
            {
                return GetProperty(SingleTheoryCostProperty);
            }
            set
            {
                SetProperty(SingleTheoryCostProperty, value);
            }
        }

        /// <summary>
        /// 单卷放耗(m)
        /// </summary>
        public decimal SingleExtraCost
        {
            // Reads ProductionVolume.SingleCost, again under a different name from this member.
            get
            {
                return GetProperty(SingleExtraCostProperty);
            }
            set
            {
                SetProperty(SingleExtraCostProperty, value);
            }
        }

        /// <summary>
        /// 放耗面积(㎡)
        /// </summary>
        public decimal CostArea
        {
            // Read from ProductionVolume.CostArea and not computed from the two cost lengths in
            // this class.
            get
            {
                return GetProperty(CostAreaProperty);
            }
            set
            {
                SetProperty(CostAreaProperty, value);
            }
        }

        /// <summary>
        /// 免费样品尺寸
        /// </summary>
        public string FreeSampleSize
        {
            // Sample size as text from the segment, with no parsing here.
            get
            {
                return GetProperty(FreeSampleSizeProperty);
            }
            set
            {
                SetProperty(FreeSampleSizeProperty, value);
            }
        }

        /// <summary>
        /// 免费样品卷长
        /// </summary>
        public string FreeSampleVolumeLong
        {
            // String-typed, unlike VolumeLong, which is a decimal.
            get
            {
                return GetProperty(FreeSampleVolumeLongProperty);
            }
            set
            {
                SetProperty(FreeSampleVolumeLongProperty, value);
            }
        }

        /// <summary>
        /// 样品放耗面积(㎡)
        /// </summary>
        public decimal FreeSampleSizeArea
        {
            // Decimal area from ProductionVolume.FreeSampleSizeArea, not derived here from the
            // sample size or length strings.
            get
            {
                return GetProperty(FreeSampleSizeAreaProperty);
            }
            set
            {
                SetProperty(FreeSampleSizeAreaProperty, value);
            }
        }

        /// <summary>
        /// 草坪型号
        /// </summary>
        public string LawnModel
        {
            // Lawn model text from the segment.
            get
            {
                return GetProperty(LawnModelProperty);
            }
            set
            {
                SetProperty(LawnModelProperty, value);
            }
        }

        /// <summary>
        /// 草卷类型
        /// </summary>
        public GrassVolumeType GrassVolumeType
        {
            // Enum read from ProductionVolume.GrassVolumeType.
            get
            {
                return GetProperty(GrassVolumeTypeProperty);
            }
            set
            {
                SetProperty(GrassVolumeTypeProperty, value);
            }
        }

        /// <summary>
        /// 理论单卷卷长
        /// </summary>
        public decimal SingleRollLen
        {
            // Read-only here with no setter, unlike most segment views such as VolumeLong.
            get
            {
                return GetProperty(SingleRollLenProperty);
            }
        }

        /// <summary>
        /// 理论单卷面积
        /// </summary>
        public decimal SingleRollArea
        {
            // Read-only like SingleRollLen, and taken from ProductionVolume.SingleRollArea rather
            // than computed.
            get
            {
                return GetProperty(SingleRollAreaProperty);
            }
        }

        /// <summary>
        /// 工厂代码
        /// </summary>
        public FactoryCodeType FactoryCodeType
        {
            // FactoryCodeTypeProperty is the only view property carrying [Required]. Its value
            // comes from ProductionVolume.FactoryCodeType, so whatever checks the attribute drives
            // see the segment's value.
            get
            {
                return GetProperty(FactoryCodeTypeProperty);
            }
            set
            {
                SetProperty(FactoryCodeTypeProperty, value);
            }
        }


        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            // This is the linked segment's remark, not this row's. The class has no remark field
            // of its own.
            get
            {
                return GetProperty(RemarkProperty);
            }
            set
            {
                SetProperty(RemarkProperty, value);
            }
        }

        /// <summary>
        /// 版本
        /// </summary>
        public string Version
        {
            // Version text from ProductionVolume.Version.
            get
            {
                return GetProperty(VersionProperty);
            }
            set
            {
                SetProperty(VersionProperty, value);
            }
        }

        /// <summary>
        /// 原通知单号
        /// </summary>
        public string RawProductionNoteNo
        {
            // Raw note number from the segment. The three Raw* members are all strings.
            get
            {
                return GetProperty(RawProductionNoteNoProperty);
            }
            set
            {
                SetProperty(RawProductionNoteNoProperty, value);
            }
        }

        /// <summary>
        /// 原行号
        /// </summary>
        public string RawRowNum
        {
            // A row number typed as a string, so values compare as text, not as numbers.
            get
            {
                return GetProperty(RawRowNumProperty);
            }
            set
            {
                SetProperty(RawRowNumProperty, value);
            }
        }

        /// <summary>
        /// 原卷号
        /// </summary>
        public string RawVolumeNo
        {
            // Raw volume number from the segment, a separate column from VolumeNo and
            // ProductionVolumeNo.
            get
            {
                return GetProperty(RawVolumeNoProperty);
            }
            set
            {
                SetProperty(RawVolumeNoProperty, value);
            }
        }

        /// <summary>
        /// 生产卷长(m)
        /// </summary>
        public decimal? ProductionVolumeLong
        {
            // Nullable, so callers must handle null. VolumeLong, its non-nullable counterpart, is
            // read from a different segment member.
            get
            {
                return GetProperty(ProductionVolumeLongProperty);
            }
            set
            {
                SetProperty(ProductionVolumeLongProperty, value);
            }
        }

        /// <summary>
        /// 生产幅宽(m)
        /// </summary>
        public decimal? ProductionWidth
        {
            // Nullable width read from ProductionVolume.ProductionWidth, a separate value from
            // Width.
            get
            {
                return GetProperty(ProductionWidthProperty);
            }
            set
            {
                SetProperty(ProductionWidthProperty, value);
            }
        }

        /// <summary>
        /// 生产卷数
        /// </summary>
        public decimal? ProductionVolumeQty
        {
            // Nullable roll count from the segment, independent of BoxQty and WorkQty.
            get
            {
                return GetProperty(ProductionVolumeQtyProperty);
            }
            set
            {
                SetProperty(ProductionVolumeQtyProperty, value);
            }
        }

        /// <summary>
        /// 生产卷号段
        /// </summary>
        public string ProductionVolumeNo
        {
            // String segment number for production, read separately from VolumeNo.
            get
            {
                return GetProperty(ProductionVolumeNoProperty);
            }
            set
            {
                SetProperty(ProductionVolumeNoProperty, value);
            }
        }

        /// <summary>
        /// 合并卷号
        /// </summary>
        public string MergeVolumeNo
        {
            // Merged volume number text from ProductionVolume.MergeVolumeNo.
            get
            {
                return GetProperty(MergeVolumeNoProperty);
            }
            set
            {
                SetProperty(MergeVolumeNoProperty, value);
            }
        }

        /// <summary>
        /// 分卷拼接
        /// </summary>
        public SubJointType? SubJointType
        {
            // Nullable enum, so besides the defined values there is an empty state to handle.
            get
            {
                return GetProperty(SubJointTypeProperty);
            }
            set
            {
                SetProperty(SubJointTypeProperty, value);
            }
        }

        /// <summary>
        /// 卷号段状态
        /// </summary>
        public ProductionVolumeState VolumeState
        {
            // Segment state from ProductionVolume.VolumeState, separate from this row's own State.
            get
            {
                return GetProperty(VolumeStateProperty);
            }
            set
            {
                SetProperty(VolumeStateProperty, value);
            }
        }

        /// <summary>
        /// 织距
        /// </summary>
        public string StitchRateView
        {
            // Reads ProductionVolume.StitchRate. Like the other *View members through ModelView,
            // it is read-only and drops the View suffix in the segment member it reads.
            get
            {
                return GetProperty(StitchRateViewProperty);
            }
        }

        /// <summary>
        /// 行距
        /// </summary>
        public string GaugeView
        {
            // Reads ProductionVolume.Gauge.
            get
            {
                return GetProperty(GaugeViewProperty);
            }
        }

        /// <summary>
        /// 走针
        /// </summary>
        public string WalkNeedleView
        {
            // Reads ProductionVolume.WalkNeedle.
            get
            {
                return GetProperty(WalkNeedleViewProperty);
            }
        }

        /// <summary>
        /// 编织标识
        /// </summary>
        public string WeavingTypeView
        {
            // Reads ProductionVolume.WeavingType.
            get
            {
                return GetProperty(WeavingTypeViewProperty);
            }
        }

        /// <summary>
        /// 底布类型
        /// </summary>
        public string BaseClothTypeView
        {
            // Reads ProductionVolume.BaseClothType, which is not the same member as BaseClothView
            // reads.
            get
            {
                return GetProperty(BaseClothTypeViewProperty);
            }
        }

        /// <summary>
        /// 背胶分类
        /// </summary>
        public string ShortBackAdheWayView
        {
            // Reads ProductionVolume.ShortBackAdheWay, a separate segment field from the
            // BackAdheWay read below.
            get
            {
                return GetProperty(ShortBackAdheWayViewProperty);
            }
        }

        /// <summary>
        /// 背胶方式
        /// </summary>
        public string BackAdheWayView
        {
            // Reads ProductionVolume.BackAdheWay.
            get
            {
                return GetProperty(BackAdheWayViewProperty);
            }
        }

        /// <summary>
        /// 底布克重
        /// </summary>
        public string BaseClothView
        {
            // Reads ProductionVolume.BaseCloth as text, with no unit parsing here.
            get
            {
                return GetProperty(BaseClothViewProperty);
            }
        }

        /// <summary>
        /// 草丝克重
        /// </summary>
        public string SilkWeightView
        {
            // Reads ProductionVolume.SilkWeight as text.
            get
            {
                return GetProperty(SilkWeightViewProperty);
            }
        }

        /// <summary>
        /// 拔脱力等级
        /// </summary>
        public string PulloutGradeView
        {
            // Reads ProductionVolume.PulloutGrade.
            get
            {
                return GetProperty(PulloutGradeViewProperty);
            }
        }


        /// <summary>
        /// 草丝名称
        /// </summary>
        public string SilkNameView
        {
            // Reads ProductionVolume.SilkName.
            get
            {
                return GetProperty(SilkNameViewProperty);
            }
        }



        /// <summary>
        /// 理论耗纱(Kg)
        /// </summary>
        public string TheoryYarnCostView
        {
            // String-typed even though the label gives kilograms, so no arithmetic on it is
            // possible without parsing.
            get
            {
                return GetProperty(TheoryYarnCostViewProperty);
            }
        }

        /// <summary>
        /// 草丝放耗
        /// </summary>
        public string ConsumptionView
        {
            // Reads ProductionVolume.Consumption.
            get
            {
                return GetProperty(ConsumptionViewProperty);
            }
        }

        /// <summary>
        /// 产品型号
        /// </summary>
        public string ProductTypeView
        {
            // Reads ProductionVolume.ProductType.
            get
            {
                return GetProperty(ProductTypeViewProperty);
            }
        }

        /// <summary>
        /// 规格型号
        /// </summary>
        public string ModelView
        {
            // Reads ProductionVolume.Model.
            get
            {
                return GetProperty(ModelViewProperty);
            }
        }

        /// <summary>
        /// 裁切类型
        /// </summary>
        public CutType CutType
        {
            // Read-only enum from ProductionVolume.CutType. Unlike IsPreCut, it is not stored on
            // this row.
            get
            {
                return GetProperty(CutTypeProperty);
            }
        }

        /// <summary>
        /// 下发机台号编码
        /// </summary>
        public string ReleaseMachineCodeView
        {
            // Code of the release machine, read through ReleaseMachine rather than Machine.
            get
            {
                return GetProperty(ReleaseMachineCodeViewProperty);
            }
            set
            {
                SetProperty(ReleaseMachineCodeViewProperty, value);
            }
        }

        /// <summary>
        /// 工序Id
        /// </summary>
        public double? ProcessIdView
        {
            // Nullable process id from ProdNote.ProcessId.
            get
            {
                return GetProperty(ProcessIdViewProperty);
            }
        }

        /// <summary>
        /// 工序类型
        /// </summary>
        public ProcessNameEnum PrimaryNameView
        {
            // Follows two references, ProdNote and then its Process, to reach PrimaryName.
            get
            {
                return GetProperty(PrimaryNameViewProperty);
            }
        }

        /// <summary>
        /// 通知单状态
        /// </summary>
        public ProdNoteState ProdNoteStateView
        {
            // The note's state from ProdNote.State, not this row's State.
            get
            {
                return GetProperty(ProdNoteStateViewProperty);
            }
        }

        /// <summary>
        /// 原超市草卷长(m)
        /// </summary>
        public decimal? OldSupLong
        {
            // Nullable original length from ProductionVolume.OldSupLong.
            get
            {
                return GetProperty(OldSupLongProperty);
            }
            set
            {
                SetProperty(OldSupLongProperty, value);
            }
        }

        /// <summary>
        /// 原超市草幅宽(m)
        /// </summary>
        public decimal? OldSupWidth
        {
            // Nullable original width from ProductionVolume.OldSupWidth.
            get
            {
                return GetProperty(OldSupWidthProperty);
            }
            set
            {
                SetProperty(OldSupWidthProperty, value);
            }
        }
        /// <summary>
        /// 是否转换
        /// </summary>
        public YesNo? SuperToBig
        {
            // Nullable YesNo, so there is an empty state beside the enum's values.
            get
            {
                return GetProperty(SuperToBigProperty);
            }
            set
            {
                SetProperty(SuperToBigProperty, value);
            }
        }

        /// <summary>
        /// 超市草通知单ID
        /// </summary>
        public double? SMGrassNoteIdView
        {
            // Follows ProductionVolume and then SupermarketGrassNote to reach Id, exposed as
            // double?.
            get
            {
                return GetProperty(SMGrassNoteIdViewProperty);
            }
        }

        /// <summary>
        /// 超市草通知单号
        /// </summary>
        public string SMGrassNoteNoView
        {
            // Follows the same two references to reach the note number.
            get
            {
                return GetProperty(SMGrassNoteNoViewProperty);
            }
        }

        /// <summary>
        /// 当前机台Id
        /// </summary>
        public double? CurrMachineIdDontMap
        {
            // Registered with Register, not RegisterView or RegisterRefId, so it is a plain
            // nullable double with no entity link behind it, unlike MachineId.
            get
            {
                return GetProperty(CurrMachineIdDontMapProperty);
            }
            set
            {
                SetProperty(CurrMachineIdDontMapProperty, value);
            }
        }

        /// <summary>
        /// 查询字段
        /// </summary>
        public string SearchKeyDontMap
        {
            // A plain string set by callers. No member of this class reads it.
            get
            {
                return GetProperty(SearchKeyDontMapProperty);
            }
            set
            {
                SetProperty(SearchKeyDontMapProperty, value);
            }
        }

        /// <summary>
        /// 生产针数
        /// </summary>
        public string ProductSumDontMap
        {
            // String-typed like SearchKeyDontMap, so no arithmetic is done on it here.
            get
            {
                return GetProperty(ProductSumDontMapProperty);
            }
            set
            {
                SetProperty(ProductSumDontMapProperty, value);
            }
        }

        /// <summary>
        /// 是否锁定
        /// </summary>
        [Label("是否锁定")]
        public static readonly Property<bool> IsLockedProperty = P<ProductNoteVolume>.Register(e => e.IsLocked);
        /// <summary>
        /// Stored on this row. ProductNoteVolumeAdditional reads and writes it through this
        /// accessor.
        /// </summary>
        public bool IsLocked { get { return GetProperty(IsLockedProperty); } set { SetProperty(IsLockedProperty, value); } }

        /// <summary>
        /// 锁定类型
        /// </summary>
        [Label("锁定类型")]
        public static readonly Property<ProdNoteLockType?> LockTypeProperty = P<ProductNoteVolume>.Register(e => e.LockType);
        /// <summary>
        /// Nullable lock type kept independent of IsLocked. Nothing here clears LockType when
        /// IsLocked becomes false or requires it when IsLocked is true.
        /// </summary>
        public ProdNoteLockType? LockType { get { return GetProperty(LockTypeProperty); } set { SetProperty(LockTypeProperty, value); } }

        /// <summary>
        /// 附加信息（锁定）
        /// </summary>
        public ProductNoteVolumeAdditional Additional { get { return new ProductNoteVolumeAdditional(this); } }
    }

    /// <summary>
    /// 卷号段附加信息：读写所属卷号段的锁定字段
    /// </summary>
    public class ProductNoteVolumeAdditional
    {
        /// <summary>
        /// The wrapped row, set once in the constructor and never replaced.
        /// </summary>
        private readonly ProductNoteVolume _volume;
        /// <summary>
        /// Takes the row without a null check, so a null argument surfaces as a
        /// NullReferenceException only on the first IsLocked or LockType access.
        /// </summary>
        public ProductNoteVolumeAdditional(ProductNoteVolume volume) { _volume = volume; }
        /// <summary>
        /// Forwards to the row's IsLocked. Because Additional builds a new wrapper on each access,
        /// changes made through any wrapper for the same row show on the row and on every other
        /// wrapper.
        /// </summary>
        public bool IsLocked { get { return _volume.IsLocked; } set { _volume.IsLocked = value; } }
        /// <summary>
        /// Forwards LockType the same way, and the wrapper keeps no copy of its own.
        /// </summary>
        public ProdNoteLockType? LockType { get { return _volume.LockType; } set { _volume.LockType = value; } }
    }
}
