using System;

namespace CYVIVO.ERPInterface.Common.Datas.OA
{
    /// <summary>
    /// Delivery plan line from the OA side. PlanDeliveryDate is required. ActualDeliveryDate stays
    /// null until the goods are shipped.
    /// </summary>
    [Serializable]
    public class OADeliveryPlanData
    {
        /// <summary>
        /// Factory area as an integer code. Other classes carry the same concept as a string, so
        /// convert it when mapping between them.
        /// </summary>
        public int FactoryArea { get; set; }
        /// <summary>
        /// 单据关联 OA 表单编号
        /// </summary>
        public string AudiNo { get; set; }

        /// <summary>
        /// 机柜编码
        /// </summary>
        public string MachineCode { get; set; }

        /// <summary>
        /// 销售订单编号
        /// </summary>
        public string SaleOrder { get; set; }


        /// <summary>
        /// 合同订单明细编号
        /// </summary>
        public string SaleOrderLineNo { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public string Unit { get; set; }

        /// <summary>
        /// 发货数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 柜子型号
        /// </summary>
        public string CabinetType { get; set; }

        /// <summary>
        /// 计划出货日期
        /// </summary>
        public DateTime PlanDeliveryDate { get; set; }

        /// <summary>
        /// 实际出货日期
        /// </summary>
        public DateTime? ActualDeliveryDate { get; set; }

        /// <summary>
        /// 车号
        /// </summary>
        public string CarNumber { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
    }
}
