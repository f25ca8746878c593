using System;
using System.ComponentModel.DataAnnotations;

namespace CYVIVO.Core.Interfases.Datas
{
    /// <summary>
    /// 工单传递实体类
    /// </summary>
    [Serializable]
    public class CreateOrderData
    {
        /// <summary>
        /// 工单单号
        /// </summary>
        public string WORKORDERNO { get; set; }
        /// <summary>
        /// 工单类型
        /// </summary>
        public string WORKORDERTYPE { get; set; }
        /// <summary>
        /// 工厂
        /// </summary>
        public string PLANT { get; set; }
        /// <summary>
        /// 产品
        /// </summary>
        public string PRODUCTCODE { get; set; }
        /// <summary>
        /// 计划开工日期
        /// </summary>
        public string PLANBEGINDATE { get; set; }
        /// <summary>
        /// 计划结束日期
        /// </summary>
        public string PLANENDDATE { get; set; }
        /// <summary>
        /// 计划数量
        /// </summary>
        public decimal BASICQTY { get; set; }
        /// <summary>
        /// 销售订单号
        /// </summary>
        public string SALEORDERNO { get; set; }
        /// <summary>
        /// 销售订单行号
        /// </summary>
        public string SALEORDERLINENO { get; set; }
        /// <summary>
        /// 物料组
        /// </summary>
        public string MRPCONTROLLER { get; set; }
        /// <summary>
        /// 存储地点
        /// </summary>
        public string RECEIVEINVLOCATION { get; set; }
        /// <summary>
        /// 设备编号
        /// </summary>
        public string MACHINENO { get; set; }
        /// <summary>
        /// 源ID
        /// </summary>
        public string SOURCEID { get; set; }
        /// <summary>
        /// 收货人
        /// </summary>
        public string GOODSRECIPIENT { get; set; }
    }
}
