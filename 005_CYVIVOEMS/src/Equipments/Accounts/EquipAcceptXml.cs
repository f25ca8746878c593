using System;
using System.Collections.Generic;
using CYVIVO.EventMessages.ErpUpdaLoad.Data.ShippingOrderParams;
using CYVIVO.EventMessages.ErpUpdaLoad.Data;

namespace CYVIVO.EMS.Equipments.Accounts
{
    /// <summary>
    /// 设备验收保存反馈参数
    /// </summary>
    [Serializable]
    public class EquipAcceptInfo
    {
        /// <summary>
        /// 是否生成spm
        /// </summary>
        public bool IsCreateAsn { get; set; }

        /// <summary>
        /// Spm 单号
        /// </summary>
        public string AsnNo { get; set; }
    }

    /// <summary>
    /// 设备验收保存参数
    /// </summary>
    [Serializable]
    public class EquipAcceptSaveParam
    {
        /// <summary>
        /// FEquipReceiveID:内码
        /// </summary>
        public string FID { get; set; }

        /// <summary>
        /// 设备编码
        /// </summary>
        public string F_evtatro_SBBM { get; set; }

        /// <summary>
        /// 设备名称
        /// </summary>
        public string F_evtatro_SBMC { get; set; }

        /// <summary>
        /// 设备型号
        /// </summary>
        public string F_evtatro_SBXH { get; set; }

        /// <summary>
        /// 设备生产厂家
        /// </summary>
        public string F_evtatro_SBSCCJ { get; set; }

        /// <summary>
        /// 设备生产日期
        /// </summary>
        public string F_evtatro_SBSCRQ { get; set; }

        /// <summary>
        /// 承运商
        /// </summary>
        public StaffNumber F_evtatro_SLRY { get; set; }

        /// <summary>
        /// 接收部门
        /// </summary>
        public Number FReceiveDeptId { get; set; }

        /// <summary>
        /// 单据头行
        /// </summary>
        public List<FDetailEntity> FDetailEntity { get; set; } = new List<FDetailEntity>();

    }

    /// <summary>
    /// One detail line of the acceptance being saved. FActReceiveQty is the quantity received at
    /// acceptance confirmation and FActlandQty the quantity arrived when the acceptance task is
    /// split, so a caller fills the one matching its flow.
    /// </summary>
    [Serializable]
    public class FDetailEntity
    {

        /// <summary>
        /// 分录ID
        /// </summary>
        public string FEntryID { get; set; }

        /// <summary>
        /// 本次实收数量,验收确认
        /// </summary>
        public decimal FActReceiveQty { get; set; }

        /// <summary>
        /// 本次实到数量,拆分任务验收
        /// </summary>
        public decimal FActlandQty { get; set; }

        /// <summary>
        /// 是否赠品
        /// </summary>
        public bool FGiveAway { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string FDescription { get; set; }

    }


    /// <summary>
    /// 设备验收提交参数
    /// </summary>
    [Serializable]
    public class EquipAcceptSubmitParam
    {
        /// <summary>
        /// 设备验收的内码
        /// </summary>
        public string Ids { get; set; }
    }
}
