using System.Collections.Generic;

namespace CYVIVO.EventMessages.PQC.Models
{
    /// <summary>
    /// 生成胶班巡查接口请求参数.
    /// </summary>
    public class GluePatrolInspModel
    {
        /// <summary>
        /// 生产通知单号.
        /// </summary>
        public string ProductionNoteNo { get; set; }

        /// <summary>
        /// 制品id.
        /// </summary>
        public double ProductId { get; set; }

        /// <summary>
        /// 丝名.
        /// </summary>
        public string SilkName { get; set; }

        /// <summary>
        /// 巡查报检类型.
        /// </summary>
        public GluePatrolInspType InspType { get; set; }

        /// <summary>
        /// 巡查报检明细.
        /// </summary>
        public List<GluePatrolInspDetailModel> Details { get; set; }

        /// <summary>
        /// 报检单主键
        /// </summary>
        public double BillId { get; set; }

        /// <summary>
        /// 报检单号
        /// </summary>
        public string BillNo { get; set; }
    }

    /// <summary>
    /// 胶班巡查明细.
    /// </summary>
    public class GluePatrolInspDetailModel
    {
        /// <summary>
        /// 工艺通知单.
        /// </summary>
        public string VolumeNoSortie { get; set; }

        /// <summary>
        /// 产线id.
        /// </summary>
        public double LineId { get; set; }

        /// <summary>
        /// 模组.
        /// </summary>
        public string Model { get; set; }

        /// <summary>
        /// 成品型号.
        /// </summary>
        public string ProductType { get; set; }

        /// <summary>
        /// 丝规格型号.
        /// </summary>
        public string SpecificationModel { get; set; }

        /// <summary>
        /// 丝名.
        /// </summary>
        public string SilkName { get; set; }

        /// <summary>
        /// 胶名.
        /// </summary>
        public string GlueName { get; set; }

        /// <summary>
        /// 工厂Id.
        /// </summary>
        public double WorkShopId { get; set; }

        /// <summary>
        /// 班组Id.
        /// </summary>
        public double WorkGroupId { get; set; }

        /// <summary>
        /// 工序Id.
        /// </summary>
        public double ProcessId { get; set; }

        /// <summary>
        /// 单卷长度.
        /// </summary>
        public decimal? VolumeLong { get; set; }

        /// <summary>
        /// 卷类型
        /// </summary>
        public int? GrassVolumeType { get; set; }
    }
}
