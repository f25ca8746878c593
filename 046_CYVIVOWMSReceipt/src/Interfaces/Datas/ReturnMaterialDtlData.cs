using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;

namespace CYVIVO.WMS.Receipt.Interfaces.Datas
{
    /// <summary>
    /// One line of a material return document. It carries the quantities that are due, not yet
    /// returned and already returned, plus the item, supplier and customer names.
    /// </summary>
    public class ReturnMaterialDtlData
    {
        /// <summary>
        /// 单据表ID
        /// </summary>
        public double BillId { get; set; }

        /// <summary>
        /// 单据单号
        /// </summary>
        public string BillNo { get; set; }

        /// <summary>
        /// 单据明细ID
        /// </summary>
        public double BillDtlId { get; set; }

        /// <summary>
        /// 行号
        /// </summary>
        public string LineNo { get; set; }

        /// <summary>
        /// 物料ID
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode { get; set; }

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName { get; set; }

        /// <summary>
        /// 型号规格
        /// </summary>
        public string ItemSpecificationModel { get; set; }

        /// <summary>
        /// 管控方式
        /// </summary>
        public string ItemManagerName { get; set; }

        /// <summary>
        /// 批号
        /// </summary>
        public string LotCode { get; set; }

        /// <summary>
        /// 物料属性
        /// </summary>
        public string ItemExtPropName { get; set; }

        /// <summary>
        /// 应退数量
        /// </summary>
        public decimal ExpectQty { get; set; }

        /// <summary>
        /// 未退数量
        /// </summary>
        public decimal UnReceiveQty { get; set; }

        /// <summary>
        /// 已退数量
        /// </summary>
        public decimal ReceiveQty { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public string ItemUnitName { get; set; }

        /// <summary>
        /// 供应商
        /// </summary>
        public string SupplierName { get; set; }

        /// <summary>
        /// 客户
        /// </summary>
        public string CustomerName { get; set; }

        /// <summary>
        /// 厂区
        /// </summary>
        public string EnterpriseName { get; set; }
    }
}
