using System;
using System.Collections.Generic;

namespace CYVIVO.ERPInterface.Common.Datas.ErpInfoDatas
{
    /// <summary>
    /// Inspection request from OA with item lines in itemDatas.
    /// </summary>
    [Serializable]
    public class OaInspectionData
    {
        /// <summary>
        /// 检验单号
        /// </summary>
        public string AudiNo { get; set; }

        /// <summary>
        /// 计划日期
        /// </summary>
        public DateTime PlanDate { get; set; }
        /// <summary>
        /// 工厂区分
        /// </summary>
        public int FactoryArea { get; set; }
        /// <summary>
        /// 仓库编码
        /// </summary>
        public string WareHouseCode { get; set; }

        /// <summary>
        /// 送检员
        /// </summary>
        public string Business { get; set; }

        /// <summary>
        /// 检验日期
        /// </summary>
        public DateTime AuditDate { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// Item lines. The list is initialised empty and keeps the lowercase name as it is.
        /// </summary>
        public List<OaInspectionItemData> itemDatas { get; set; } = new List<OaInspectionItemData>();
    }

    /// <summary>
    /// One inspected item line. VolumeNum is the total shipped quantity and DeliverNum is the
    /// quantity sent in this delivery.
    /// </summary>
    [Serializable]
    public class OaInspectionItemData
    {
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode { get; set; }

        /// <summary>
        /// 出厂总量
        /// </summary>
        public decimal VolumeNum { get; set; }

        /// <summary>
        /// 送厂数量
        /// </summary>
        public decimal DeliverNum { get; set; }

        /// <summary>
        /// 合同编号
        /// </summary>
        public string ContractNo { get; set; }

        /// <summary>
        /// 合同行项目号
        /// </summary>
        public string ContractLineNo { get; set; }
    }
}
