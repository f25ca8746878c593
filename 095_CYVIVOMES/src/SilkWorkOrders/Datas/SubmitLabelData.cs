using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Common;
using CYVIVO.Core.Enums;
using CYVIVO.Items;
using CYVIVO.Items.ItemInbounds.Enums;
using CYVIVO.LES.LinesideWarehouses;
using CYVIVO.MES.ProductionNotes.ProductLots;
using CYVIVO.MES.SilkWorkOrders.ViewModels;
using CYVIVO.Packages.ItemLabels;
using System;
using System.Collections.Generic;
using WorkGroupEnum = CYVIVO.ZENNOTIA.BaseData.Enums.WorkGroupEnum;
namespace CYVIVO.MES.SilkWorkOrders.Datas
{
    /// <summary>
    /// 下料标签更新参数
    /// </summary>
    [Serializable]
    public class SubmitLabelData
    {
        /// <summary>
        /// 撑膜膜重
        /// </summary>
        public decimal StretchFilmTypeWeight { get; set; }

        /// <summary>
        /// 卷数
        /// </summary>
        public int VolumeQty { get; set; }

        /// <summary>
        /// 分隔纸片数
        /// </summary>
        public int PartitionQty { get; set; }

        /// <summary>
        /// 层数
        /// </summary>
        public int LayerQty { get; set; }

        /// <summary>
        /// 班次
        /// </summary>
        public WorkShift? WorkShift { get; set; }

        /// <summary>
        /// 小组
        /// </summary>
        public CYVIVO.ZENNOTIA.BaseData.Enums.WorkGroupEnum? WorkGroup { get; set; }
        /// <summary>
        /// 小组
        /// </summary>
        public double? WorkGroupId { get; set; }
        /// <summary>
        /// 筒管种类，用于记录打印标签应该贴靠哪种筒管重量；
        /// </summary>
        public string FixtureType { get; set; }
        /// <summary>
        /// 用于记录锭子筒管类型
        /// </summary>
        public string IngotCylinderType { get; set; }
        /// <summary>
        /// 锭子筒管类型重量
        /// </summary>
        public decimal IngotCylinderWeight { get; set; }
        /// <summary>
        /// 用于记录锭子纸片类型
        /// </summary>
        public string PartitionType { get; set; }
        /// <summary>
        /// 纸片类型重量
        /// </summary>
        public decimal PartitionWeight { get; set; }
        /// <summary>
        /// 包装皮重 kg
        /// </summary>
        public decimal TareWeight { get; set; }
        /// <summary>
        /// 最小包装标准数量
        /// </summary>
        public decimal? MinPkgStdQty { get; set; }
        /// <summary>
        /// 总实际包装数量
        /// </summary>
        public decimal ReportQty { get; set; }
        /// <summary>
        /// 筒管重量 kg
        /// </summary>
        public decimal FixtureWeight { get; set; }
        /// <summary>
        /// 批
        /// </summary>
        public string ProductBatch { get; set; }
        /// <summary>
        /// 物料id
        /// </summary>
        public double ItemId { get; set; }
        /// <summary>
        /// 物料编号
        /// </summary>
        public string ItemCode { get; set; }
        /// <summary>
        /// 业务类型
        /// </summary>
        public ItemLabelBusinessType BusinessType { get; set; }
        /// <summary>
        /// 入库类型
        /// </summary>
        public InboundType InboundType { get; set; }
        /// <summary>
        /// 是否需要收货
        /// </summary>
        public bool IsAutotCollectAsn { get; set; } = true;
        /// <summary>
        /// 成本中心ID
        /// </summary>
        public double? CostCenterId { get; set; }
        /// <summary>
        /// 操作人
        /// </summary>
        public string Operator { get; set; }

        /// <summary>
        /// 检验结果
        /// </summary>
        public InspectionResult? InspectionResult { get; set; }
        /// <summary>
        /// 工序Id
        /// </summary>
        public double? ProcessId { get; set; }
        /// <summary>
        /// 母批批次
        /// </summary>
        public string ColorMasterBatch { get; set; }
        /// <summary>
        /// 本厂批次规则
        /// </summary>
        public string OnhandLot { get; set; }
        /// <summary>
        /// 分配工厂
        /// </summary>
        public FactoryEnum? AllocateFactory { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 是否自动过皮重
        /// </summary>
        public YesNo IsAutoWeight { get; set; }
        /// <summary>
        /// Nullable resource Id; null means no resource is given for this label.
        /// </summary>
        public double? WipResourceId { get; set; }

        /// <summary>
        /// 大标签份数：当为0时不打印大标签
        /// </summary>
        public int BigLabelCount { get; set; }

        /// <summary>
        /// 草丝总结单类型
        /// </summary>
        public bool IsGrassSilkSum { get; set; }

        /// <summary>
        /// 草丝总结单替换时间
        /// </summary>
        public DateTime? GrassSilkSumReportDate { get; set; }

        /// <summary>
        /// Defaults to false, so callers must set it on purpose to take the monthly path.
        /// </summary>
        public Boolean IsMonthly { get; set; } = false;

        /// <summary>
        /// 是否上传时生成打印报表任务
        /// </summary>
        public bool IsPrtReport { get; set; }

        /// <summary>
        /// 项目号
        /// </summary>
        public string ProjectNo { get; set; }
        /// <summary>
        /// 任务号
        /// </summary>
        public string TaskNo { get; set; }

        /// <summary>
        /// ?钢丝拉丝条码号
        /// </summary>
        public string WireDrawingLot { get; set; }
        /// <summary>
        /// 忽略生产通知单状态（Boolean类型）
        /// </summary>
        public Boolean IgnoreNoteState { get; set; }

        /// <summary>
        /// 工艺参数在详情页编辑（Boolean类型）
        /// </summary>
        public Boolean ParameterFirst { get; set; }
        /// <summary>
        /// 过账日期
        /// </summary>
        public DateTime? PostingDate { get; set; }

        /// <summary>
        /// 工单物料列表
        /// </summary>
        public List<WoAssemblyViewModel> WoAssemblyList { get; set; } = new List<WoAssemblyViewModel>();
        /// <summary>
        /// 混批批次
        /// </summary>
        public String MixedBatchNoRealy { get; set; }
        /// <summary>
        /// 工时(分钟)
        /// </summary>
        public decimal WorkingHours { get; set; }
        /// <summary>
        /// 线边仓
        /// </summary>
        public LinesideWarehouse LinesideWarehouse { get; set; }
        /// <summary>
        /// 母批净重
        /// </summary>
        public Decimal NetWeight { get; set; }

        /// <summary>
        /// 草丝日报打印入库 添加判断
        /// </summary>
        public Boolean? IsAuditGrasssilkDayReport {get;set;}

        /// <summary>
        /// 草丝日报过账标志位
        /// </summary>
        public Boolean? IsFromGrasssilkDayReport { get;set; }
        
        /// <summary>
        /// 是否来自PDA
        /// </summary>
        public bool IsFromPda { get; set; }

        /// <summary>
        /// 是否是加强涌出标记
        /// </summary>
        public YesNo? IsStrengthWater { get; set; }

        /// <summary>
        /// 涂胶类型
        /// </summary>
        public GlueType? GlueType { get; set; }

        /// <summary>
        /// 捻向
        /// </summary>
        public TwistDirection? TwistDirection { get; set; }
        /// <summary>
        ///  是否有翼管
        /// </summary>
        public YesNo? IsFlyer { get; set; }
        /// <summary>
        /// 帘子布工序（屏蔽芯：喷液染色工序、热定型工序、真空干燥工序、涂胶烘干工序）
        /// </summary>
        public Core.Processs.Enums.ProcessNameEnum? PrimaryName { get; set; }

        /// <summary>
        /// 是否要入库
        /// </summary>
        public YesNo IsStorage { get; set; } = YesNo.Yes;
    }
}
