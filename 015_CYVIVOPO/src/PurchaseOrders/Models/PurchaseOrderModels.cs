#region Using Directives


using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.Common;
using CYVIVO.WMS;
using CYVIVO.WMS.Common;
using CYVIVO.Interfaces.Pickup.Models;
using TimeScaleType = CYVIVO.WMS.Enums.ShelfLifeUnitEnum;
using ClassifyType = CYVIVO.Items.ClassifySign;
#endregion

namespace CYVIVO.PO.PurchaseOrders.Models
{
    #region View Models

    /// <summary>
    /// 创建预约单所需的字段
    /// </summary>
    public partial class CreateAsnPoDtlModel: DomainModel,IMapFrom<PurchaseOrderDetail>,CYVIVO.WMS.Stockage.IAsnPoDtlProperty
    {
        /// <summary>
        /// 主键
        /// </summary>
        public double? Id { get; set; }

        /// <summary>
        /// 采购订单明细ID
        /// </summary>
        public double PoDtlId { get; set; }

        /// <summary>
        /// 采购订单编码
        /// </summary>
        public string PoNo { get; set; }

        /// <summary>
        /// 采购订单行号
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
        /// 物料描述
        /// </summary>
        public string ItemSpecificationModel { get; set; }
        /// <summary>
        /// 到货通知单对应的采购订单明细ID
        /// </summary>
        public double DeliverId { get; set; }
        /// <summary>
        /// 采购订单数量
        /// </summary>
        public decimal PurQty { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public string UnitName { get; set; }

        /// <summary>
        /// 来料检验
        /// </summary>
        public bool IsRegister { get; set; }

        /// <summary>
        /// Z_MNYXQX有效期限
        /// </summary>
        public bool FEvtatroYxqx { get; set; }

        /// <summary>
        /// Z_MN制造厂规格1
        /// </summary>
        public bool FEvtatroZczh1{ get; set; }

        public bool FEvtatroZczyxqx { get; set; }

        /// <summary>
        /// 批号属性 Y需要可编辑 N反之
        /// </summary>
        public bool LotAttrIsOk { get; set; }

        /// <summary>
        /// 已建单数量
        /// </summary>
        public decimal UnDeliveredQty { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 物料仓库——供应区允许出库数量为物料仓库—供应区的质量状态的合格可用量
        /// </summary>
        public decimal AllowOutQty { get; set; }

        #region SPEC
        /// <summary>
        /// 是否启用批次
        /// </summary>
        public bool IsBatch { get; set; }

        /// <summary>
        /// 批次程序Id
        /// </summary>
        public double? BatchProgramId { get; set; }

        /// <summary>
        /// 保质期
        /// </summary>
        public decimal? ShelfLife { get; set; }

        /// <summary>
        /// 保质期单位
        /// </summary>
        public TimeScaleType? ShelfLifeUnit { get; set; }

        /// <summary>
        /// 生产日期
        /// </summary>
        public InputType? IsProductDate { get; set; }

        /// <summary>
        /// 失效日期
        /// </summary>
        public InputType? IsInvalidDate { get; set; }

        /// <summary>
        /// 采集日期
        /// </summary>
        public InputType? IsCollectDate { get; set; }

        /// <summary>
        /// 生产批次
        /// </summary>
        public InputType? IsProductBatch { get; set; }

        /// <summary>
        /// 库存级批次属性F1
        /// </summary>
        public InputType? IsBatchArr05 { get; set; }

        /// <summary>
        /// 库存级批次属性F2
        /// </summary>
        public InputType? IsBatchArr06 { get; set; }

        /// <summary>
        /// 库存级批次属性F3
        /// </summary>
        public InputType? IsBatchArr07 { get; set; }

        /// <summary>
        /// 库存级批次属性F4
        /// </summary>
        public InputType? IsBatchArr08 { get; set; }

        /// <summary>
        /// 库存级批次属性F5
        /// </summary>
        public InputType? IsBatchArr09 { get; set; }

        /// <summary>
        /// 库存级批次属性F6
        /// </summary>
        public InputType? IsBatchArr10 { get; set; }

        /// <summary>
        /// 库存级批次属性F7
        /// </summary>
        public InputType? IsBatchArr11 { get; set; }

        /// <summary>
        /// 库存级批次属性F8
        /// </summary>
        public InputType? IsBatchArr12 { get; set; }
        #endregion

        /// <summary>
        /// 物料属性是否框架自动带出
        /// </summary>
        public bool IsEnableItemExtProp { get; set; }

        /// <summary>
        /// 物料属性名称
        /// </summary>
        public string ItemExtPropName { get; set; }

        /// <summary>
        /// 物料属性值
        /// </summary>
        public string ItemExtProp { get; set; }

        /// <summary>
        /// 转入仓库人
        /// </summary>
        public string WarehousePeople { get; set; }

        /// <summary>
        /// 磅单号
        /// </summary>
        public string WeighingNo { get; set; }

        /// <summary>
        /// 仓位
        /// </summary>
        public double? StorageSpaceId { get; set; }

        /// <summary>
        /// 仓位
        /// </summary>
        public string StorageSpaceCode { get; set; }

        /// <summary>
        /// 是否赠品
        /// </summary>
        public bool IsGift { get; set; }

        /// <summary>
        /// This field is not nullable, so an unset rule reads as 0 rather than null.
        /// </summary>
        public double ItemPackageRuleId { get; set; }

        public string ItemPackageRuleName { get; set; }

        public decimal ItemPackQty { get; set; }

        public string PackageUnitName { get; set; }

        public ClassifyType ClassifySign { get; set; }

        /// <summary>
        /// 计划取货单 编码
        /// </summary>
        public string PickupPlanNo { get; set; }

        /// <summary>
        /// 计划取货单 ID
        /// </summary>
        public double? PickupPlanId { get; set; }

        /// <summary>
        /// 累计超量数量 传送给QM
        /// </summary>
        public decimal TotalOverInspectionQty { get;set;}
    }

    /// <summary>
    /// These filter fields mirror the parameters of GetPoDetailBySupplierId and GetPoDetails.
    /// </summary>
    public class CreateAsnPoDtlModelCriteria : Criteria
    {
        #region 
        /// <summary>
        /// GetPoDetailBySupplierId matches this as a substring, but GetPoDetails matches it
        /// exactly. When empty, the former applies no item code filter.
        /// </summary>
        public string ItemCode { get; set; }
        public string ItemName { get; set; }
        /// <summary>
        /// PO号
        /// </summary>
        public string PoNo { get; set; }
        /// <summary>
        /// This field is not nullable, so the supplier filter always applies; an unset value of 0
        /// matches only orders with supplier Id 0.
        /// </summary>
        public double SupplierId { get; set; }

        /// <summary>
        /// GetPoDetails keeps only lines whose UnCreateReturnQty is strictly greater than this
        /// value. The default of 0 keeps any line with a positive returnable quantity.
        /// </summary>
        public decimal ActualQty { get; set; }

        /// <summary>
        /// A null or empty value means GetPoDetails applies no filter on item property name.
        /// </summary>
        public string ItemExtPropName { get; set; }
        public string PoAbstract { get; set; }

        #endregion
    }

    #endregion

}
