using System;

namespace CYVIVO.ERPInterface.Common.Datas.Schedulings
{
    /// <summary>
    /// One scheduling order line exchanged with the ERP. Quantity fields are non-nullable decimals
    /// and default to 0, so 0 cannot be told apart from "not sent". Dates are nullable wherever
    /// they may be unset, except PreparationDate, which defaults to DateTime.MinValue when absent.
    /// SortIndex orders lines within a schedule, and consumers rely on it for sequence.
    /// </summary>
    [Serializable]
    public class SchedulingData
    {
        /// <summary>
        /// 排产单状态
        /// </summary>
        public int State { get; set; }

        /// <summary>
        /// 排产单单号
        /// </summary>
        public string No { get; set; }

        /// <summary>
        /// 排产类型UT 草簧动拉
        /// </summary>
        public string SchedulingType { get; set; }

        /// <summary>
        /// 排产顺序
        /// </summary>
        public int SortIndex { get; set; }

        /// <summary>
        /// 工厂编码
        /// </summary>
        public string Factory { get; set; }

        /// <summary>
        /// 工序
        /// </summary>
        public string Process { get; set; }

        /// <summary>
        /// 设备编号编码
        /// </summary>
        public string Machine { get; set; }
        /// <summary>
        /// 排产单生产状态
        /// </summary>
        public int BillState { get; set; }

        /// <summary>
        /// 预计开始生产时间
        /// </summary>
        public DateTime? StartPlanDate { get; set; }

        /// <summary>
        /// 预计结束生产时间
        /// </summary>
        public DateTime? EndPlanDate { get; set; }

        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode { get; set; }

        /// <summary>
        /// 排产数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 预计消耗品数量
        /// </summary>
        public decimal DissipationQty { get; set; }

        /// <summary>
        /// 草丝批次
        /// </summary>
        public string GrassSilkLot { get; set; }

        /// <summary>
        /// 工程备注
        /// </summary>
        public string NanjingRemark { get; set; }

        /// <summary>
        /// 加工厂备注
        /// </summary>
        public string FactoryRemark { get; set; }

        /// <summary>
        /// 计划加工天数
        /// </summary>
        public int Days { get; set; }

        /// <summary>
        /// 预计交货日
        /// </summary>
        public DateTime? ExpectedDate { get; set; }

        /// <summary>
        /// 植绒日期
        /// </summary>
        public DateTime? TuftingDate { get; set; }
        /// <summary>
        /// 草丝需求数量
        /// </summary>
        public decimal GrassSilkQty { get; set; }

        /// <summary>
        /// 预计开始植绒时间
        /// </summary>
        public DateTime? TuftedStartDate { get; set; }

        /// <summary>
        /// 预计结束植绒时间
        /// </summary>
        public DateTime? TuftedEndDate { get; set; }

        /// <summary>
        /// 剩余数量
        /// </summary>
        public decimal RemainingQty { get; set; }

        /// <summary>
        /// 提示
        /// </summary>
        public string Remarks { get; set; }

        /// <summary>
        /// 单独织造
        /// </summary>
        public string SingleWeaving { get; set; }

        /// <summary>
        /// 织造数量
        /// </summary>
        public decimal TwistingQty { get; set; }

        /// <summary>
        /// 缝制数量
        /// </summary>
        public decimal CliqueQty { get; set; }

        /// <summary>
        /// 编织品编码
        /// </summary>
        public string TwistingItemCode { get; set; }

        /// <summary>
        /// 请购单
        /// </summary>
        public string RequisitionNo { get; set; }

        /// <summary>
        /// 落料数量
        /// </summary>
        public decimal BlockQty { get; set; }

        /// <summary>
        /// 入库数量
        /// </summary>
        public decimal RequisitionQty { get; set; }

        /// <summary>
        /// 装箱数量
        /// </summary>
        public decimal BoxQty { get; set; }

        /// <summary>
        /// 切边数量
        /// </summary>
        public decimal Cropped { get; set; }

        /// <summary>
        /// 卷边数量
        /// </summary>
        public decimal RolledQty { get; set; }

        /// <summary>
        /// 打包数量
        /// </summary>
        public decimal BoxPackQty { get; set; }
        /// <summary>
        /// 未完成数量
        /// </summary>
        public decimal UnfinishedQty { get; set; }
        /// <summary>
        /// 等级分类
        /// </summary>
        public string Classification { get; set; }

        /// <summary>
        /// 剪裁方式
        /// </summary>
        public string CroppingMethod { get; set; }

        /// <summary>
        /// 半成品数量
        /// </summary>
        public decimal SemiProductQty { get; set; }

        /// <summary>
        /// 鞋厂仓库差异数量
        /// </summary>
        public decimal DifferenceQty { get; set; }

        /// <summary>
        /// 技术变更
        /// </summary>
        public string Changes { get; set; }

        /// <summary>
        /// PO
        /// </summary>
        public string OrderNo { get; set; }

        /// <summary>
        /// 收厂时间
        /// </summary>
        public DateTime? ReleaseFactoryDate { get; set; }

        /// <summary>
        /// 开线时间
        /// </summary>
        public DateTime? ReleaseShopDate { get; set; }

        /// <summary>
        /// 计划出货时间
        /// </summary>
        public DateTime? PlannedShipmentDate { get; set; }

        /// <summary>
        /// 客户名称
        /// </summary>
        public string CustName { get; set; }

        /// <summary>
        /// 合同编号
        /// </summary>
        public string ContractNo { get; set; }

        /// <summary>
        /// 合同行号
        /// </summary>
        public string ContractLineNo { get; set; }

        /// <summary>
        /// 单据日期
        /// </summary>
        public DateTime PreparationDate { get; set; }

        /// <summary>
        /// 工程师
        /// </summary>
        public string Creator { get; set; }

        /// <summary>
        /// 销售订单类型
        /// </summary>
        public string SapOrderType { get; set; }

        /// <summary>
        /// 销售订单类型描述
        /// </summary>
        public string SapOrderTypeDes { get; set; }

        /// <summary>
        /// 分配工厂
        /// </summary>
        public string AllocateFactory { get; set; }

        /// <summary>
        /// 生产品种
        /// </summary>
        public string ProdItemCode { get; set; }

        /// <summary>
        /// 合同最终确认日期
        /// </summary>
        public DateTime? ContractConfirmDate { get; set; }

        /// <summary>
        /// 工单料号
        /// </summary>
        public string IawnItemCode { get; set; }

        /// <summary>
        /// 是否调换订单
        /// </summary>
        public bool IsChangeQty { get; set; }

        /// <summary>
        /// 样板型
        /// </summary>
        public string SampleModel { get; set; }
        /// <summary>
        /// Carried through as received from the ERP. The field name is kept exactly as it is,
        /// because serializers match on the property name.
        /// </summary>
        public string ZSPECIALCONTRACT { get; set; }
        /// <summary>
        /// On-hand type, passed through as a string.
        /// </summary>
        public string OnhandType { get; set; }
        /// <summary>
        /// 结存数备注
        /// </summary>
        public string OnhandRemark { get; set; }
        /// <summary>
        /// Sample label text, passed through unchanged.
        /// </summary>
        public string SampleLabel { get; set; }
    }
}
