namespace CYVIVO.WMS.Receipt.Pickup.Models
{
    /// <summary>
    /// 送货计划上传ERP模型
    /// </summary>
    public class PickupPlanUploadErpModel
    {
        /// <summary>
        /// 创建组织
        /// </summary>
        public Fcreateorgid FCreateOrgId { get; set; } = new Fcreateorgid() { FNumber = "EVTATRO" };

        /// <summary>
        /// 使用组织
        /// </summary>
        public Fuseorgid FUseOrgId { get; set; } = new Fuseorgid() { FNumber = "EVTATRO" };

        /// <summary>
        /// FID:MES系统中送货计划的单据Id
        /// </summary>
        public string FID { get; set; }

        /// <summary>
        /// 单据编号
        /// </summary>
        public string F_evtatro_MOMSJID { get; set; }

        /// <summary>
        /// No field-name doc; it is not listed among the upload update fields.
        /// </summary>
        public string FDescription { get; set; }

        /// <summary>
        /// 实送数量
        /// </summary>
        public decimal F_evtatro_shsl { get; set; }

        /// <summary>
        /// 实送日期
        /// </summary>
        public string F_evtatro_shrq { get; set; }

        /// <summary>
        /// 到货日期
        /// </summary>
        public string F_evtatro_dhrq { get; set; }

        /// <summary>
        /// 物料编码
        /// </summary>
        public F_Evtatro_Wlbm F_evtatro_wlbm { get; set; }

        /// <summary>
        /// 元素送货数量
        /// </summary>
        public decimal? F_evtatro_yssl { get; internal set; }
    }


    /// <summary>
    /// Wrapper types give the nested {"FNumber": ...} shape the ERP expects for reference fields.
    /// </summary>
    public class Fcreateorgid
    {
        public string FNumber { get; set; }
    }

    public class Fuseorgid
    {
        public string FNumber { get; set; }
    }

    public class F_Evtatro_Wlbm
    {
        public string FNumber { get; set; }

    }
}
