using System;
using System.Collections.Generic;
using CYVIVO.EventMessages.WMS.Shipment;

namespace CYVIVO.EventMessages
{
    /// <summary>
    /// MES 按标签更新库存的数据。OpType：0、2 出库（2 为倒扣料），1、3 入库（1 为正常消耗反转）
    /// </summary>
    [Serializable]
    public class MesUpdateOnhandData
    {
        /// <summary>
        /// 操作类型
        /// </summary>
        public int OpType { get; set; }

        /// <summary>
        /// 工单Id
        /// </summary>
        public double? WoId { get; set; }

        /// <summary>
        /// 工单号
        /// </summary>
        public string WoNo { get; set; }

        /// <summary>
        /// 员工编码
        /// </summary>
        public string EmpCode { get; set; }

        /// <summary>
        /// 车间（组织）Id
        /// </summary>
        public double? EnterpriseId { get; set; }

        /// <summary>
        /// 标签
        /// </summary>
        public List<MesLabelData> LabelDatas { get; set; } = new List<MesLabelData>();
    }

    /// <summary>
    /// MES 按标签移库的数据：标签从各自的库位移到目标库位
    /// </summary>
    [Serializable]
    public class MesMoveUpdateOnhandData : MesUpdateOnhandData
    {
        /// <summary>
        /// 目标库位Id
        /// </summary>
        public double TargetStorageLocationId { get; set; }
    }

    /// <summary>
    /// MES 按批次扣减物料库存的数据
    /// </summary>
    [Serializable]
    public class MesDeductItemOnhandData
    {
        /// <summary>
        /// 操作类型
        /// </summary>
        public int OpType { get; set; }

        /// <summary>
        /// 单据Id
        /// </summary>
        public double? WoId { get; set; }

        /// <summary>
        /// 单据号
        /// </summary>
        public string WoNo { get; set; }

        /// <summary>
        /// 单据明细Id
        /// </summary>
        public double? BillDtlId { get; set; }

        /// <summary>
        /// 单据明细行号
        /// </summary>
        public string BillDetailNo { get; set; }

        /// <summary>
        /// 事务Id
        /// </summary>
        public double? TransactionId { get; set; }

        /// <summary>
        /// 员工编码
        /// </summary>
        public string EmpCode { get; set; }

        /// <summary>
        /// 组织Id
        /// </summary>
        public double? EnterpriseId { get; set; }

        /// <summary>
        /// 批次
        /// </summary>
        public List<MesLotData> LotDatas { get; set; } = new List<MesLotData>();
    }

    /// <summary>
    /// MES 传入的批次数据
    /// </summary>
    [Serializable]
    public class MesLotData
    {
        /// <summary>
        /// 物料Id
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 批次号
        /// </summary>
        public string LotCode { get; set; }

        /// <summary>
        /// 库位Id
        /// </summary>
        public double StorageLocationId { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 是否不良
        /// </summary>
        public bool IsFail { get; set; }
    }

    /// <summary>
    /// 批次LPN库存服务：MES 按标签、批次更新库存
    /// </summary>
    public interface ILotLpnOnhand
    {
        /// <summary>
        /// 按标签入库或出库
        /// </summary>
        void MesUpdateOnhand(MesUpdateOnhandData mesUpdateOnhandData);

        /// <summary>
        /// 按标签移库
        /// </summary>
        void MesMoveUpdateOnhand(MesMoveUpdateOnhandData mesUpdateOnhandData);

        /// <summary>
        /// 按批次扣减物料库存
        /// </summary>
        void MesDeductItemOnhand(MesDeductItemOnhandData mesDeductItemOnhandData);
    }
}
