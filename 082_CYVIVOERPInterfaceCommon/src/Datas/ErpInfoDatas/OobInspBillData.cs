using System;

namespace CYVIVO.ERPInterface.Common.Datas.ErpInfoDatas
{
    /// <summary>
    /// Outbound sample inspection bill. SaleOrderId is a double, so very large ids lose precision.
    /// </summary>
    [Serializable]
    public class OobInspBillData
    {
        /// <summary>
        /// 关联销售订单
        /// </summary>
        public double SaleOrderId { get; set; }

        /// <summary>
        /// 客户大区
        /// </summary>
        public string Area { get; set; }

        /// <summary>
        /// 样品要求
        /// </summary>
        public int Requirement { get; set; }

        /// <summary>
        /// 样品分类
        /// </summary>
        public int Classification { get; set; }

        /// <summary>
        /// 合同编号
        /// </summary>
        public string ContractNumber { get; set; }

        /// <summary>
        /// 产品型号
        /// </summary>
        public string ModelNo { get; set; }

        /// <summary>
        /// 生产地区
        /// </summary>
        public int ProductionArea { get; set; }

        /// <summary>
        /// 忍受样品需求及特殊
        /// </summary>
        public string Specific { get; set; }

        /// <summary>
        /// 业务人员
        /// </summary>
        public string Business { get; set; }

        /// <summary>
        /// 需求时间
        /// </summary>
        public DateTime DemandTime { get; set; }


        /// <summary>
        /// OA下单时间
        /// </summary>
        public DateTime OACreateTime { get; set; }

        /// <summary>
        /// OA流程单号
        /// </summary>
        public string ProcessNumber { get; set; }
    }
}
