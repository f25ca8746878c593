using System;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.ErpUpdaLoad.Data.ShippingOrderParams
{
    /// <summary>
    /// 其他出库单查询结果
    /// </summary>
    [Serializable]
    public class MisDeliveryRes
    {
        /// <summary>
        /// 单据编号
        /// </summary>
        public string FBillNo { get; set; }

        /// <summary>
        /// 分录内码
        /// </summary>
        public string FEntity_Fentryid { get; set; }

        /// <summary>
        /// 源单分录内码
        /// </summary>
        public string FEntity_Link_FSId { get; set; }
    }

    /// <summary>
    /// 其他出库单保存参数
    /// </summary>
    [Serializable]
    public class MisDeliverySaveParam
    {
        /// <summary>
        /// 单据内码
        /// </summary>
        public string FID { get; set; }

        /// <summary>
        /// 领料人
        /// </summary>
        public StaffNumber F_evtatro_LLRR { get; set; }

        /// <summary>
        /// 发料人
        /// </summary>
        public StaffNumber F_evtatro_BaseFLR { get; set; }

        /// <summary>
        /// 其他出入库业务类型
        /// </summary>
        public Number F_evtatro_QTCRKDYWLX { get; set; }

        /// <summary>
        /// 明细
        /// </summary>
        public List<MisDeliveryDtl> FEntity { get; set; } = new List<MisDeliveryDtl>();
    }

    /// <summary>
    /// 其他出库单保存明细
    /// </summary>
    [Serializable]
    public class MisDeliveryDtl
    {
        /// <summary>
        /// 明细内码
        /// </summary>
        public string FEntryID { get; set; }

        /// <summary>
        /// 实发数量
        /// </summary>
        public decimal FQty { get; set; }

        /// <summary>
        /// 仓库
        /// </summary>
        public Number FStockId { get; set; }

        /// <summary>
        /// BOM版本
        /// </summary>
        public Number FBomId { get; set; }

        /// <summary>
        /// 批号
        /// </summary>
        public Number FLot { get; set; }

        /// <summary>
        /// 生产日期
        /// </summary>
        public string FProduceDate { get; set; }

        /// <summary>
        /// 序列号
        /// </summary>
        public List<BaseSerialSubEntity> FSerialSubEntity { get; set; }
    }

    /// <summary>
    /// 其他出库单创建参数
    /// </summary>
    [Serializable]
    public class MisDeliveryCreateParam
    {
        /// <summary>
        /// 单据编号
        /// </summary>
        public string FBillNo { get; set; }

        /// <summary>
        /// 领料部门
        /// </summary>
        public Number FDeptId { get; set; }

        /// <summary>
        /// 库存组织
        /// </summary>
        public Number FStockOrgId { get; set; }

        /// <summary>
        /// 领料人
        /// </summary>
        public StaffNumber F_evtatro_LLRR { get; set; }

        /// <summary>
        /// 发料人
        /// </summary>
        public StaffNumber F_evtatro_BaseFLR { get; set; }

        /// <summary>
        /// 其他出入库业务类型
        /// </summary>
        public Number F_evtatro_QTCRKDYWLX { get; set; }

        /// <summary>
        /// 明细
        /// </summary>
        public List<MisDeliveryCreateDtl> FEntity { get; set; } = new List<MisDeliveryCreateDtl>();
    }

    /// <summary>
    /// 其他出库单创建明细
    /// </summary>
    [Serializable]
    public class MisDeliveryCreateDtl
    {
        /// <summary>
        /// 物料
        /// </summary>
        public Number FMaterialId { get; set; }

        /// <summary>
        /// 实发数量
        /// </summary>
        public decimal FQty { get; set; }

        /// <summary>
        /// 仓库
        /// </summary>
        public Number FStockId { get; set; }

        /// <summary>
        /// BOM版本
        /// </summary>
        public Number FBomId { get; set; }

        /// <summary>
        /// 批号
        /// </summary>
        public Number FLot { get; set; }

        /// <summary>
        /// 生产日期
        /// </summary>
        public string FProduceDate { get; set; }

        /// <summary>
        /// 序列号
        /// </summary>
        public List<BaseSerialSubEntity> FSerialSubEntity { get; set; }
    }
}
