using System;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.ErpUpdaLoad.Data.ShippingOrderParams
{
    /// <summary>
    /// 委外领料上传参数
    /// </summary>
    [Serializable]
    public class OutWorkFeedSOParam
    {
        /// <summary>
        /// 单据内码
        /// </summary>
        public string FID { get; set; }

        /// <summary>
        /// 明细（更新分录与新增分录）
        /// </summary>
        public List<object> FEntity { get; set; } = new List<object>();
    }

    /// <summary>
    /// 委外领料更新分录
    /// </summary>
    [Serializable]
    public class OutWorkFeedSODetailParam
    {
        /// <summary>
        /// 明细内码
        /// </summary>
        public string FEntryID { get; set; }

        /// <summary>
        /// 仓库
        /// </summary>
        public Number FStockId { get; set; }

        /// <summary>
        /// 批号
        /// </summary>
        public Number FLOT { get; set; }

        /// <summary>
        /// BOM版本
        /// </summary>
        public Number FBomId { get; set; }

        /// <summary>
        /// 申请数量
        /// </summary>
        public decimal FAppQty { get; set; }

        /// <summary>
        /// 实发数量
        /// </summary>
        public decimal FActualQty { get; set; }

        /// <summary>
        /// 序列号
        /// </summary>
        public List<BaseSerialSubEntity> FSerialSubEntity { get; set; }
    }

    /// <summary>
    /// 委外领料分录查询结果
    /// </summary>
    [Serializable]
    public class PickMtrlQueryParam
    {
        /// <summary>
        /// 转换规则
        /// </summary>
        public string FEntity_Link_FRuleId { get; set; }

        /// <summary>
        /// 源单携带数量
        /// </summary>
        public decimal FEntity_Link_FBaseActualQty { get; set; }

        /// <summary>
        /// 源单携带数量（旧）
        /// </summary>
        public decimal FEntity_Link_FBaseActualQtyOld { get; set; }

        /// <summary>
        /// 源单内码
        /// </summary>
        public string FEntity_Link_FSBillId { get; set; }

        /// <summary>
        /// 源单分录内码
        /// </summary>
        public string FEntity_Link_FSId { get; set; }

        /// <summary>
        /// 源单表名
        /// </summary>
        public string FEntity_Link_FSTableName { get; set; }

        /// <summary>
        /// 父项物料编码
        /// </summary>
        public string FParentMaterialId__FNumber { get; set; }

        /// <summary>
        /// 基本单位编码
        /// </summary>
        public string FBaseUnitId__FNumber { get; set; }

        /// <summary>
        /// 库存单位编码
        /// </summary>
        public string FStockUnitId__FNumber { get; set; }

        /// <summary>
        /// 货主编码
        /// </summary>
        public string FOwnerId__FNumber { get; set; }

        /// <summary>
        /// 产品货主类型
        /// </summary>
        public string FParentOwnerTypeId { get; set; }

        /// <summary>
        /// 产品货主编码
        /// </summary>
        public string FParentOwnerId__FNumber { get; set; }

        /// <summary>
        /// 委外订单行号
        /// </summary>
        public string FSubReqEntrySeq { get; set; }

        /// <summary>
        /// 委外订单分录内码
        /// </summary>
        public string FSubReqEntryId { get; set; }

        /// <summary>
        /// 单位编码
        /// </summary>
        public string FUnitID__FNumber { get; set; }

        /// <summary>
        /// 采购订单编号
        /// </summary>
        public string FPOOrderBillNo { get; set; }

        /// <summary>
        /// 采购订单行号
        /// </summary>
        public string FPOOrderSeq { get; set; }

        /// <summary>
        /// 供应商编码
        /// </summary>
        public string FSupplierId0__FNumber { get; set; }

        /// <summary>
        /// 源单类型
        /// </summary>
        public string FSrcBillType { get; set; }

        /// <summary>
        /// 源单编号
        /// </summary>
        public string FSrcBillNo { get; set; }

        /// <summary>
        /// 源单行号
        /// </summary>
        public string FSrcEntrySeq { get; set; }

        /// <summary>
        /// 委外订单编号
        /// </summary>
        public string FSubReqBillNo { get; set; }

        /// <summary>
        /// 源单内码
        /// </summary>
        public string FSrcInterId { get; set; }

        /// <summary>
        /// 源单分录内码
        /// </summary>
        public string FSrcEntryId { get; set; }

        /// <summary>
        /// 委外订单内码
        /// </summary>
        public string FSubReqId { get; set; }

        /// <summary>
        /// 用料清单编号
        /// </summary>
        public string FPPbomBillNo { get; set; }

        /// <summary>
        /// 用料清单分录内码
        /// </summary>
        public string FPPbomEntryId { get; set; }
    }

    /// <summary>
    /// 委外领料上下游关联
    /// </summary>
    [Serializable]
    public class PickMtrlLinkParam
    {
        /// <summary>
        /// 转换规则
        /// </summary>
        public string FEntity_Link_FRuleId { get; set; }

        /// <summary>
        /// 源单携带数量
        /// </summary>
        public decimal FEntity_Link_FBaseActualQty { get; set; }

        /// <summary>
        /// 源单携带数量（旧）
        /// </summary>
        public decimal FEntity_Link_FBaseActualQtyOld { get; set; }

        /// <summary>
        /// 源单内码
        /// </summary>
        public string FEntity_Link_FSBillId { get; set; }

        /// <summary>
        /// 源单分录内码
        /// </summary>
        public string FEntity_Link_FSId { get; set; }

        /// <summary>
        /// 源单表名
        /// </summary>
        public string FEntity_Link_FSTableName { get; set; }
    }

    /// <summary>
    /// 委外领料新增分录
    /// </summary>
    [Serializable]
    public class PickMtrlCreateParam
    {
        /// <summary>
        /// 物料
        /// </summary>
        public Number FMaterialId { get; set; }

        /// <summary>
        /// 仓库
        /// </summary>
        public Number FStockId { get; set; }

        /// <summary>
        /// 批号
        /// </summary>
        public Number FLOT { get; set; }

        /// <summary>
        /// BOM版本
        /// </summary>
        public Number FBomId { get; set; }

        /// <summary>
        /// 申请数量
        /// </summary>
        public decimal FAppQty { get; set; }

        /// <summary>
        /// 实发数量
        /// </summary>
        public decimal FActualQty { get; set; }

        /// <summary>
        /// 父项物料
        /// </summary>
        public Number FParentMaterialId { get; set; }

        /// <summary>
        /// 基本单位
        /// </summary>
        public Number FBaseUnitId { get; set; }

        /// <summary>
        /// 库存单位
        /// </summary>
        public Number FStockUnitId { get; set; }

        /// <summary>
        /// 货主
        /// </summary>
        public Number FOwnerId { get; set; }

        /// <summary>
        /// 产品货主类型
        /// </summary>
        public string FParentOwnerTypeId { get; set; }

        /// <summary>
        /// 产品货主
        /// </summary>
        public Number FParentOwnerId { get; set; }

        /// <summary>
        /// 委外订单行号
        /// </summary>
        public string FSubReqEntrySeq { get; set; }

        /// <summary>
        /// 委外订单分录内码
        /// </summary>
        public string FSubReqEntryId { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public Number FUnitID { get; set; }

        /// <summary>
        /// 采购订单编号
        /// </summary>
        public string FPOOrderBillNo { get; set; }

        /// <summary>
        /// 采购订单行号
        /// </summary>
        public string FPOOrderSeq { get; set; }

        /// <summary>
        /// 供应商
        /// </summary>
        public Number FSupplierId0 { get; set; }

        /// <summary>
        /// 源单类型
        /// </summary>
        public string FSrcBillType { get; set; }

        /// <summary>
        /// 源单编号
        /// </summary>
        public string FSrcBillNo { get; set; }

        /// <summary>
        /// 源单行号
        /// </summary>
        public string FSrcEntrySeq { get; set; }

        /// <summary>
        /// 委外订单编号
        /// </summary>
        public string FSubReqBillNo { get; set; }

        /// <summary>
        /// 源单内码
        /// </summary>
        public string FSrcInterId { get; set; }

        /// <summary>
        /// 源单分录内码
        /// </summary>
        public string FSrcEntryId { get; set; }

        /// <summary>
        /// 委外订单内码
        /// </summary>
        public string FSubReqId { get; set; }

        /// <summary>
        /// 用料清单编号
        /// </summary>
        public string FPPbomBillNo { get; set; }

        /// <summary>
        /// 用料清单分录内码
        /// </summary>
        public string FPPbomEntryId { get; set; }

        /// <summary>
        /// 上下游关联
        /// </summary>
        public List<PickMtrlLinkParam> FEntity_Link { get; set; }

        /// <summary>
        /// 序列号
        /// </summary>
        public List<BaseSerialSubEntity> FSerialSubEntity { get; set; }
    }

    /// <summary>
    /// 生产领料单保存参数
    /// </summary>
    [Serializable]
    public class PickMtrlSaveParam
    {
        /// <summary>
        /// 单据内码
        /// </summary>
        public string FID { get; set; }

        /// <summary>
        /// 明细
        /// </summary>
        public List<PickMtrlSaveDtl> FEntity { get; set; } = new List<PickMtrlSaveDtl>();
    }

    /// <summary>
    /// 生产领料单保存明细
    /// </summary>
    [Serializable]
    public class PickMtrlSaveDtl
    {
        /// <summary>
        /// 明细内码
        /// </summary>
        public string FEntryID { get; set; }

        /// <summary>
        /// 物料
        /// </summary>
        public Number FMaterialId { get; set; }

        /// <summary>
        /// 实发数量
        /// </summary>
        public decimal FActualQty { get; set; }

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
