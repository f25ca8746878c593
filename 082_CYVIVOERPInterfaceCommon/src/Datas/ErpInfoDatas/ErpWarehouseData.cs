using System;

namespace CYVIVO.ERPInterface.Common.Datas.ErpInfoDatas
{
    /// <summary>
    /// ERP warehouse master record. It holds the warehouse, area and location codes together in one
    /// flat row.
    /// </summary>
    [Serializable]
    public class ErpWarehouseData : ErpInfoData
    {
        /// <summary>
        /// 仓库编码
        /// </summary>
        public string WarehouseCode { get; set; }

        /// <summary>
        /// 仓库名称
        /// </summary>
        public string WarehouseName { get; set; }
        /// <summary>
        /// 库区编码
        /// </summary>
        public string AreaCode { get; set; }
        /// <summary>
        /// 库区名称
        /// </summary>
        public string AreaName { get; set; }

        /// <summary>
        /// 货位编码
        /// </summary>
        public string LocationCode { get; set; }

        /// <summary>
        /// 货位名称
        /// </summary>
        public string LocationName { get; set; }

        /// <summary>
        /// 库存组织
        /// </summary>
        public string WmsInvOrg { get; set; }

        /// <summary>
        /// Default is 0 because int defaults to 0, so a record that was never set reads as created.
        /// </summary>
        public int State { get; set; }    //状态 0创建 1已审核 2已取消 (默认为0  )

        /// <summary>
        /// 关联组织Id(erp系统关联id)
        /// </summary>
        public string ErpOrgId { get; set; }

        /// <summary>
        /// 关联组织编码(erp系统关联Code)
        /// </summary>
        public string ErpOrgCode { get; set; }
        /// <summary>
        /// 关联组织名称(erp系统关联名称)
        /// </summary>
        public string ErpOrgName { get; set; }
    }
}
