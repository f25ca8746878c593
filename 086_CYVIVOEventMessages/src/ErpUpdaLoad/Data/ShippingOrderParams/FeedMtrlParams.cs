using System;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.ErpUpdaLoad.Data.ShippingOrderParams
{
    /// <summary>
    /// 工单补料单保存参数
    /// </summary>
    [Serializable]
    public class FeedMtrlSaveParam
    {
        /// <summary>
        /// 单据内码
        /// </summary>
        public string FID { get; set; }

        /// <summary>
        /// 明细
        /// </summary>
        public List<FeedMtrlSaveDtl> FEntity { get; set; } = new List<FeedMtrlSaveDtl>();
    }

    /// <summary>
    /// 工单补料单保存明细
    /// </summary>
    [Serializable]
    public class FeedMtrlSaveDtl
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
        /// 申请数量
        /// </summary>
        public decimal FAppQty { get; set; }

        /// <summary>
        /// 实发数量
        /// </summary>
        public decimal FActualQty { get; set; }

        /// <summary>
        /// 补料数量
        /// </summary>
        public decimal FScrapQty { get; set; }

        /// <summary>
        /// 仓库
        /// </summary>
        public Number FStockId { get; set; }

        /// <summary>
        /// 生产订单号
        /// </summary>
        public string FMoBillNo { get; set; }

        /// <summary>
        /// 源单编号
        /// </summary>
        public string FEntrySrcBillNo { get; set; }

        /// <summary>
        /// BOM版本
        /// </summary>
        public Number FBomId { get; set; }

        /// <summary>
        /// 批号
        /// </summary>
        public Number FLot { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string FEntrtyDescription { get; set; }

        /// <summary>
        /// 补料原因
        /// </summary>
        public Number FFeedReasonId { get; set; }

        /// <summary>
        /// 序列号
        /// </summary>
        public List<BaseSerialSubEntity> FSerialSubEntity { get; set; }
    }

    /// <summary>
    /// 工单补料上传参数
    /// </summary>
    [Serializable]
    public class WorkFeedSOFeedParam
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
    /// 工单补料更新分录
    /// </summary>
    [Serializable]
    public class WorkFeedSOFeedDetailParam
    {
        /// <summary>
        /// 明细内码
        /// </summary>
        public string FEntryID { get; set; }

        /// <summary>
        /// 申请数量
        /// </summary>
        public decimal FAPPQty { get; set; }

        /// <summary>
        /// 仓库
        /// </summary>
        public Number FStockId { get; set; }

        /// <summary>
        /// 批号
        /// </summary>
        public Number FLOT { get; set; }

        /// <summary>
        /// 实发数量
        /// </summary>
        public decimal FActualQty { get; set; }

        /// <summary>
        /// 补料数量
        /// </summary>
        public decimal FScrapQty { get; set; }

        /// <summary>
        /// BOM版本
        /// </summary>
        public Number FBomId { get; set; }

        /// <summary>
        /// 序列号
        /// </summary>
        public List<BaseSerialSubEntity> FSerialSubEntity { get; set; }
    }

    /// <summary>
    /// 工单补料上下游关联
    /// </summary>
    [Serializable]
    public class WorkFeedMtrlLinkParam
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
    /// 工单补料分录查询结果
    /// </summary>
    [Serializable]
    public class WorkFeedSODetailQueryParam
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
        /// 单位编码
        /// </summary>
        public string FUnitID__FNumber { get; set; }

        /// <summary>
        /// 用料清单分录内码
        /// </summary>
        public string FPPBomEntryId { get; set; }

        /// <summary>
        /// 货主类型
        /// </summary>
        public string FOwnerTypeId { get; set; }

        /// <summary>
        /// 生产订单内码
        /// </summary>
        public string FMoId { get; set; }

        /// <summary>
        /// 生产订单分录内码
        /// </summary>
        public string FMoEntryId { get; set; }

        /// <summary>
        /// 生产订单行号
        /// </summary>
        public string FMoEntrySeq { get; set; }

        /// <summary>
        /// 用料清单编号
        /// </summary>
        public string FPPBomBillNo { get; set; }

        /// <summary>
        /// 货主编码
        /// </summary>
        public string FOwnerId__FNumber { get; set; }

        /// <summary>
        /// 车间编码
        /// </summary>
        public string FEntryWorkShopId__FNumber { get; set; }

        /// <summary>
        /// 源单编号
        /// </summary>
        public string FEntrySrcBillNo { get; set; }

        /// <summary>
        /// 保管者类型
        /// </summary>
        public string FKeeperTypeId { get; set; }

        /// <summary>
        /// 保管者编码
        /// </summary>
        public string FKeeperId__FNumber { get; set; }

        /// <summary>
        /// 产品货主类型
        /// </summary>
        public string FParentOwnerTypeId { get; set; }

        /// <summary>
        /// 产品货主编码
        /// </summary>
        public string FParentOwnerId__FNumber { get; set; }
    }

    /// <summary>
    /// 工单补料新增分录
    /// </summary>
    [Serializable]
    public class WorkFeedSOCreateDetailParam
    {
        /// <summary>
        /// 父项物料
        /// </summary>
        public Number FParentMaterialId { get; set; }

        /// <summary>
        /// 物料
        /// </summary>
        public Number FMaterialId { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public Number FUnitID { get; set; }

        /// <summary>
        /// 申请数量
        /// </summary>
        public decimal FAPPQty { get; set; }

        /// <summary>
        /// 实发数量
        /// </summary>
        public decimal FActualQty { get; set; }

        /// <summary>
        /// 补料数量
        /// </summary>
        public decimal FScrapQty { get; set; }

        /// <summary>
        /// 仓库
        /// </summary>
        public Number FStockId { get; set; }

        /// <summary>
        /// 批号
        /// </summary>
        public Number FLot { get; set; }

        /// <summary>
        /// 补料原因
        /// </summary>
        public Number FFeedReasonId { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string FEntrtyDescription { get; set; }

        /// <summary>
        /// 生产订单号
        /// </summary>
        public string FMoBillNo { get; set; }

        /// <summary>
        /// 用料清单分录内码
        /// </summary>
        public string FPPBomEntryId { get; set; }

        /// <summary>
        /// 货主类型
        /// </summary>
        public string FOwnerTypeId { get; set; }

        /// <summary>
        /// 生产订单内码
        /// </summary>
        public string FMoId { get; set; }

        /// <summary>
        /// 生产订单分录内码
        /// </summary>
        public string FMoEntryId { get; set; }

        /// <summary>
        /// 生产订单行号
        /// </summary>
        public string FMoEntrySeq { get; set; }

        /// <summary>
        /// 用料清单编号
        /// </summary>
        public string FPPBomBillNo { get; set; }

        /// <summary>
        /// 货主
        /// </summary>
        public Number FOwnerId { get; set; }

        /// <summary>
        /// 基本单位
        /// </summary>
        public Number FBaseUnitId { get; set; }

        /// <summary>
        /// 库存单位
        /// </summary>
        public Number FStockUnitId { get; set; }

        /// <summary>
        /// 车间
        /// </summary>
        public Number FEntryWorkShopId { get; set; }

        /// <summary>
        /// 源单编号
        /// </summary>
        public string FEntrySrcBillNo { get; set; }

        /// <summary>
        /// 保管者类型
        /// </summary>
        public string FKeeperTypeId { get; set; }

        /// <summary>
        /// 保管者
        /// </summary>
        public Number FKeeperId { get; set; }

        /// <summary>
        /// 产品货主类型
        /// </summary>
        public string FParentOwnerTypeId { get; set; }

        /// <summary>
        /// 产品货主
        /// </summary>
        public Number FParentOwnerId { get; set; }

        /// <summary>
        /// 上下游关联
        /// </summary>
        public List<WorkFeedMtrlLinkParam> FEntity_Link { get; set; }

        /// <summary>
        /// 序列号
        /// </summary>
        public List<BaseSerialSubEntity> FSerialSubEntity { get; set; }
    }

    /// <summary>
    /// 委外补料上传参数
    /// </summary>
    [Serializable]
    public class OutWorkFeedSOFeedParam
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
    /// 委外补料更新分录
    /// </summary>
    [Serializable]
    public class OutWorkFeedSOFeedDetailParam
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
        public decimal FAPPQty { get; set; }

        /// <summary>
        /// 序列号
        /// </summary>
        public List<BaseSerialSubEntity> FSerialSubEntity { get; set; }
    }

    /// <summary>
    /// 委外补料上下游关联
    /// </summary>
    [Serializable]
    public class FeedMtrlLinkParam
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
    /// 委外补料分录查询结果
    /// </summary>
    [Serializable]
    public class OutWorkFeedSODetailQueryParam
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
        /// 委外订单分录内码
        /// </summary>
        public string FSubReqEntryId { get; set; }

        /// <summary>
        /// 委外订单编号
        /// </summary>
        public string FSUBReqBillNo { get; set; }

        /// <summary>
        /// 源单编号
        /// </summary>
        public string FSrcBillNo { get; set; }

        /// <summary>
        /// 保管者类型
        /// </summary>
        public string FKeeperTypeId { get; set; }

        /// <summary>
        /// 保管者编码
        /// </summary>
        public string FKeeperId__FNumber { get; set; }

        /// <summary>
        /// 产品货主类型
        /// </summary>
        public string FParentOwnerTypeId { get; set; }

        /// <summary>
        /// 产品货主编码
        /// </summary>
        public string FParentOwnerId__FNumber { get; set; }
    }

    /// <summary>
    /// 委外补料新增分录
    /// </summary>
    [Serializable]
    public class OutWorkFeedSOCreateDetailParam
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
        public Number FLot { get; set; }

        /// <summary>
        /// BOM版本
        /// </summary>
        public Number FBomId { get; set; }

        /// <summary>
        /// 申请数量
        /// </summary>
        public decimal FAPPQty { get; set; }

        /// <summary>
        /// 父项物料
        /// </summary>
        public Number FParentMaterialId { get; set; }

        /// <summary>
        /// 委外订单分录内码
        /// </summary>
        public string FSubReqEntryId { get; set; }

        /// <summary>
        /// 委外订单编号
        /// </summary>
        public string FSUBReqBillNo { get; set; }

        /// <summary>
        /// 实发数量
        /// </summary>
        public decimal FActualQty { get; set; }

        /// <summary>
        /// 补料数量
        /// </summary>
        public decimal FScrapQty { get; set; }

        /// <summary>
        /// 源单编号
        /// </summary>
        public string FSrcBillNo { get; set; }

        /// <summary>
        /// 保管者类型
        /// </summary>
        public string FKeeperTypeId { get; set; }

        /// <summary>
        /// 保管者
        /// </summary>
        public Number FKeeperId { get; set; }

        /// <summary>
        /// 产品货主类型
        /// </summary>
        public string FParentOwnerTypeId { get; set; }

        /// <summary>
        /// 产品货主
        /// </summary>
        public Number FParentOwnerId { get; set; }

        /// <summary>
        /// 上下游关联
        /// </summary>
        public List<FeedMtrlLinkParam> FEntity_Link { get; set; }

        /// <summary>
        /// 序列号
        /// </summary>
        public List<BaseSerialSubEntity> FSerialSubEntity { get; set; }
    }
}
