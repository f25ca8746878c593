using CYVIVO.Domain;
using System;
using System.Collections.Generic;
using CYVIVO;
using CYVIVO.Data;
using CYVIVO.Domain.Validation;
using CYVIVO.QMS.ApiModel;

namespace CYVIVO.IQC.IqcPickBills.ApiModel
{
    /// <summary>
    /// 来料挑选信息
    /// </summary>
    [Serializable]
    public class IqcPickBillInfo
    {
        /// <summary>
        /// 来料挑选Id
        /// </summary>
        public double Id { get; set; }

        /// <summary>
        /// 来料挑选编码
        /// </summary>
        public string No { get; set; }

        /// <summary>
        /// 原检验单据
        /// </summary>
        public string SourceIqcBillNo { get; set; }

        /// <summary>
        /// 供应商Id
        /// </summary>
        public double SupplierId { get; set; }

        /// <summary>
        /// 供应商编码
        /// </summary>
        public string SupplierCode { get; set; }

        /// <summary>
        /// 供应商名称
        /// </summary>
        public string SupplierName { get; set; }

        /// <summary>
        /// 物料Id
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
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 已完成数量
        /// </summary>
        public decimal PickedQty { get; set; }

        /// <summary>
        /// 待挑选数量
        /// </summary>
        public decimal ToPickQty { get; set; }

        /// <summary>
        /// 挑选状态
        /// </summary>
        public PickStatus PickStatus { get; set; }

        /// <summary>
        /// 挑选状态名称
        /// </summary>
        public string PickStatusLabel { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// 送货单号，如果是创建，就是用来表单，如果是查询，就是用来过滤
        /// </summary>
        public string AsnNo { get; set; }

        /// <summary>
        /// 挑选明细
        /// </summary>
        public List<IqcPickDetailInfo> PickDetails { get; set; }

        /// <summary>
        /// 不合格物料SN信息
        /// </summary>
        public List<IqcPickFailSnInfo> FailSnList { get; set; }

    }

    /// <summary>
    /// 来料挑选批量操作
    /// </summary>
    [Serializable]
    public class IqcPickBillInfoList : InfoList
    {
        /// <summary>
        /// The bills handled by one batch call.
        /// </summary>
        public List<IqcPickBillInfo> IqcPickBillList { get; set; }
    }

    /// <summary>
    /// 来料挑选明细
    /// </summary>
    [Serializable]
    public class IqcPickDetailInfo
    {
        /// <summary>
        /// 来料挑选明细Id
        /// </summary>
        public double Id { get; set; }

        /// <summary>
        /// 挑选次序
        /// </summary>
        public int PickIndex { get; set; }

        /// <summary>
        /// 挑选数量
        /// </summary>
        public decimal? PickedQty { get; set; }

        /// <summary>
        /// 合格数量
        /// </summary>
        public decimal? PassQty { get; set; }

        /// <summary>
        /// 不良数量
        /// </summary>
        public decimal? FailQty { get; set; }

        /// <summary>
        /// 挑选工时
        /// </summary>
        public decimal? PickHours { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 挑选时间
        /// </summary>
        public DateTime? PickTime { get; set; }

        /// <summary>
        /// 是否已发送
        /// </summary>
        public bool IsSended { get; set; }
    }

    /// <summary>
    /// 来料挑选不合格物料SN
    /// </summary>
    [Serializable]
    public class IqcPickFailSnInfo
    {
        /// <summary>
        /// SN
        /// </summary>
        public string SN { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal? Qty { get; set; }

        /// <summary>
        /// 联合的缺陷代码Ids
        /// </summary>
        public List<double> DefectIdList { get; set; }

        /// <summary>
        /// 联合的缺陷代码Code
        /// </summary>
        public List<string> DefectCodeList { get; set; }

        /// <summary>
        /// 联合的缺陷代码描述
        /// </summary>
        public List<string> DefectCodeDescriptionList { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 已发送
        /// </summary>
        public bool IsSended { get; set; }

        /// <summary>
        /// 挑选次序
        /// </summary>
        public int PickIndex { get; set; }
    }

    /// <summary>
    /// 来料挑选单查询条件
    /// </summary>
    [Serializable]
    public class PickBillQueryInfo : InspBillQueryInfo
    {
        /// <summary>
        /// 挑选状态
        /// </summary>
        public PickStatus? PickStatus { get; set; }
    }
}
