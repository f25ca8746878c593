/*
 * Staging row for one production work order line downloaded from the ERP, inheriting the shared
 * download fields from DownloadBaseEntity. Each field pairs a static Property descriptor
 * registered against WorkOrderInf with an expression-bodied accessor that goes through GetProperty
 * and SetProperty. The line is identified three ways at once: FID, the entry id
 * FTreeEntity_FEntryId, and the readable No with LineNo. Nothing here keeps these consistent, so
 * code joining to related rows such as WorkOrderBomInf must pick one scheme. Dates are nullable
 * DateTime values, while the quantities are non-nullable decimals.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.ERPInterface.Common.InfDataEntitys.Download
{
    /// <summary>
    /// 工单中间表：从 ERP 下载的生产工单
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("工单中间表")]
    public class WorkOrderInf : DownloadBaseEntity
    {
        /// <summary>
        /// 单据内码
        /// </summary>
        [Label("单据内码")]
        public static readonly Property<string> FIDProperty = P<WorkOrderInf>.Register(e => e.FID);
        /// <summary>
        /// FID is an ordinary text field, separate from both the entity's own string identity and
        /// the inherited ErpKey.
        /// </summary>
        public string FID { get => GetProperty(FIDProperty); set => SetProperty(FIDProperty, value); }

        /// <summary>
        /// 工单号
        /// </summary>
        [Label("工单号")]
        public static readonly Property<string> NoProperty = P<WorkOrderInf>.Register(e => e.No);
        /// <summary>
        /// The readable work order number. It pairs with LineNo to name one line, and it is the
        /// value WorkOrderBomInf stores in WoNo.
        /// </summary>
        public string No { get => GetProperty(NoProperty); set => SetProperty(NoProperty, value); }

        /// <summary>
        /// 行号
        /// </summary>
        [Label("行号")]
        public static readonly Property<string> LineNoProperty = P<WorkOrderInf>.Register(e => e.LineNo);
        /// <summary>
        /// A string, so line "10" sorts before "9" when ordered as text. Parse it to an integer if
        /// numeric order is needed.
        /// </summary>
        public string LineNo { get => GetProperty(LineNoProperty); set => SetProperty(LineNoProperty, value); }

        /// <summary>
        /// 单据类型
        /// </summary>
        [Label("单据类型")]
        public static readonly Property<string> FBillTypeProperty = P<WorkOrderInf>.Register(e => e.FBillType);
        /// <summary>
        /// Kept as text, so any bill type the ERP sends is stored without being checked against a
        /// list.
        /// </summary>
        public string FBillType { get => GetProperty(FBillTypeProperty); set => SetProperty(FBillTypeProperty, value); }

        /// <summary>
        /// 分录内码
        /// </summary>
        [Label("分录内码")]
        public static readonly Property<string> FTreeEntity_FEntryIdProperty = P<WorkOrderInf>.Register(e => e.FTreeEntity_FEntryId);
        /// <summary>
        /// The entry-level id of this line, distinct from the document-level FID. Several lines of
        /// one document can share an FID but differ here.
        /// </summary>
        public string FTreeEntity_FEntryId { get => GetProperty(FTreeEntity_FEntryIdProperty); set => SetProperty(FTreeEntity_FEntryIdProperty, value); }

        /// <summary>
        /// 计划开工时间
        /// </summary>
        [Label("计划开工时间")]
        public static readonly Property<DateTime?> PlanBeginDateProperty = P<WorkOrderInf>.Register(e => e.PlanBeginDate);
        /// <summary>
        /// Nullable, so null means the source gave no planned start.
        /// </summary>
        public DateTime? PlanBeginDate { get => GetProperty(PlanBeginDateProperty); set => SetProperty(PlanBeginDateProperty, value); }

        /// <summary>
        /// 计划完工时间
        /// </summary>
        [Label("计划完工时间")]
        public static readonly Property<DateTime?> PlanEndDateProperty = P<WorkOrderInf>.Register(e => e.PlanEndDate);
        /// <summary>
        /// PlanBeginDate and PlanEndDate are independent, and nothing here checks that the end
        /// falls after the start.
        /// </summary>
        public DateTime? PlanEndDate { get => GetProperty(PlanEndDateProperty); set => SetProperty(PlanEndDateProperty, value); }

        /// <summary>
        /// 计划数量
        /// </summary>
        [Label("计划数量")]
        public static readonly Property<decimal> PlanQtyProperty = P<WorkOrderInf>.Register(e => e.PlanQty);
        /// <summary>
        /// PlanQty and OrderQty are separate decimals and neither is computed from the other. Being
        /// non-nullable, neither can express "not supplied" as distinct from a real value.
        /// </summary>
        public decimal PlanQty { get => GetProperty(PlanQtyProperty); set => SetProperty(PlanQtyProperty, value); }

        /// <summary>
        /// 工单数量
        /// </summary>
        [Label("工单数量")]
        public static readonly Property<decimal> OrderQtyProperty = P<WorkOrderInf>.Register(e => e.OrderQty);
        public decimal OrderQty { get => GetProperty(OrderQtyProperty); set => SetProperty(OrderQtyProperty, value); }

        /// <summary>
        /// 销售订单号
        /// </summary>
        [Label("销售订单号")]
        public static readonly Property<string> SaleOrderNoProperty = P<WorkOrderInf>.Register(e => e.SaleOrderNo);
        /// <summary>
        /// SaleOrderNo, FSaleOrderEntryld and FSaleOrderSeq are three separate strings. A row can
        /// hold any combination of them.
        /// </summary>
        public string SaleOrderNo { get => GetProperty(SaleOrderNoProperty); set => SetProperty(SaleOrderNoProperty, value); }

        /// <summary>
        /// 产品编码
        /// </summary>
        [Label("产品编码")]
        public static readonly Property<string> ProductCodeProperty = P<WorkOrderInf>.Register(e => e.ProductCode);
        /// <summary>
        /// The product code and ProductName are stored independently, so nothing ties a name to its
        /// code.
        /// </summary>
        public string ProductCode { get => GetProperty(ProductCodeProperty); set => SetProperty(ProductCodeProperty, value); }

        /// <summary>
        /// 产品名称
        /// </summary>
        [Label("产品名称")]
        public static readonly Property<string> ProductNameProperty = P<WorkOrderInf>.Register(e => e.ProductName);
        public string ProductName { get => GetProperty(ProductNameProperty); set => SetProperty(ProductNameProperty, value); }

        /// <summary>
        /// 工单状态
        /// </summary>
        [Label("工单状态")]
        public static readonly Property<string> WorkOrderStateProperty = P<WorkOrderInf>.Register(e => e.WorkOrderState);
        /// <summary>
        /// A string, not an enum, so any state text is accepted. Comparisons must match the exact
        /// stored value.
        /// </summary>
        public string WorkOrderState { get => GetProperty(WorkOrderStateProperty); set => SetProperty(WorkOrderStateProperty, value); }

        /// <summary>
        /// 工艺路线编码
        /// </summary>
        [Label("工艺路线编码")]
        public static readonly Property<string> FRoutingId__FNumberProperty = P<WorkOrderInf>.Register(e => e.FRoutingId__FNumber);
        /// <summary>
        /// Stored as text under this exact double-underscore name, the same naming style used for
        /// FSTOCKID__FNumber in ErpStockBaseInfo.
        /// </summary>
        public string FRoutingId__FNumber { get => GetProperty(FRoutingId__FNumberProperty); set => SetProperty(FRoutingId__FNumberProperty, value); }


        /// <summary>
        /// 车间编码
        /// </summary>
        [Label("车间编码")]
        public static readonly Property<string> WorkshopCodeProperty = P<WorkOrderInf>.Register(e => e.WorkshopCode);
        /// <summary>
        /// WorkshopCode, ResourceCode and CustomerCode are plain code strings with no reference to
        /// other entities, so a code with no match elsewhere is still stored.
        /// </summary>
        public string WorkshopCode { get => GetProperty(WorkshopCodeProperty); set => SetProperty(WorkshopCodeProperty, value); }

        /// <summary>
        /// 资源编码
        /// </summary>
        [Label("资源编码")]
        public static readonly Property<string> ResourceCodeProperty = P<WorkOrderInf>.Register(e => e.ResourceCode);
        public string ResourceCode { get => GetProperty(ResourceCodeProperty); set => SetProperty(ResourceCodeProperty, value); }

        /// <summary>
        /// 客户编码
        /// </summary>
        [Label("客户编码")]
        public static readonly Property<string> CustomerCodeProperty = P<WorkOrderInf>.Register(e => e.CustomerCode);
        public string CustomerCode { get => GetProperty(CustomerCodeProperty); set => SetProperty(CustomerCodeProperty, value); }

        /// <summary>
        /// 下达日期
        /// </summary>
        [Label("下达日期")]
        public static readonly Property<DateTime?> FConveyDateProperty = P<WorkOrderInf>.Register(e => e.FConveyDate);
        /// <summary>
        /// Nullable like the planned dates, so null means no convey date was supplied.
        /// </summary>
        public DateTime? FConveyDate { get => GetProperty(FConveyDateProperty); set => SetProperty(FConveyDateProperty, value); }

        /// <summary>
        /// BOM内码
        /// </summary>
        [Label("BOM内码")]
        public static readonly Property<string> FBomIdProperty = P<WorkOrderInf>.Register(e => e.FBomId);
        /// <summary>
        /// FBomId is the BOM's internal id, while FBomIdFNumber is its readable code. Both are
        /// strings and nothing keeps them consistent.
        /// </summary>
        public string FBomId { get => GetProperty(FBomIdProperty); set => SetProperty(FBomIdProperty, value); }

        /// <summary>
        /// BOM编码
        /// </summary>
        [Label("BOM编码")]
        public static readonly Property<string> FBomIdFNumberProperty = P<WorkOrderInf>.Register(e => e.FBomIdFNumber);
        public string FBomIdFNumber { get => GetProperty(FBomIdFNumberProperty); set => SetProperty(FBomIdFNumberProperty, value); }

        /// <summary>
        /// 销售订单分录内码
        /// </summary>
        [Label("销售订单分录内码")]
        public static readonly Property<string> FSaleOrderEntryldProperty = P<WorkOrderInf>.Register(e => e.FSaleOrderEntryld);
        /// <summary>
        /// The sales order entry id, stored under this exact name. It is independent of
        /// FSaleOrderSeq, which holds the visible line number.
        /// </summary>
        public string FSaleOrderEntryld { get => GetProperty(FSaleOrderEntryldProperty); set => SetProperty(FSaleOrderEntryldProperty, value); }

        /// <summary>
        /// 销售订单行号
        /// </summary>
        [Label("销售订单行号")]
        public static readonly Property<string> FSaleOrderSeqProperty = P<WorkOrderInf>.Register(e => e.FSaleOrderSeq);
        public string FSaleOrderSeq { get => GetProperty(FSaleOrderSeqProperty); set => SetProperty(FSaleOrderSeqProperty, value); }

        /// <summary>
        /// 下达人
        /// </summary>
        [Label("下达人")]
        public static readonly Property<string> ReleaseNameProperty = P<WorkOrderInf>.Register(e => e.ReleaseName);
        /// <summary>
        /// Holds the releasing person as free text, not as a link to an EmployeeInf row.
        /// </summary>
        public string ReleaseName { get => GetProperty(ReleaseNameProperty); set => SetProperty(ReleaseNameProperty, value); }

        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> FDescriptionProperty = P<WorkOrderInf>.Register(e => e.FDescription);
        /// <summary>
        /// FDescription carries the remark for the line, which is separate from the Description
        /// field on the other staging types.
        /// </summary>
        public string FDescription { get => GetProperty(FDescriptionProperty); set => SetProperty(FDescriptionProperty, value); }

        /// <summary>
        /// 生产阶段
        /// </summary>
        [Label("生产阶段")]
        public static readonly Property<string> FStageProperty = P<WorkOrderInf>.Register(e => e.FStage);
        public string FStage { get => GetProperty(FStageProperty); set => SetProperty(FStageProperty, value); }

        /// <summary>
        /// 源单类型
        /// </summary>
        [Label("源单类型")]
        public static readonly Property<string> FSrcBillTypeProperty = P<WorkOrderInf>.Register(e => e.FSrcBillType);
        /// <summary>
        /// The source bill type is kept as text, separate from this line's own FBillType.
        /// </summary>
        public string FSrcBillType { get => GetProperty(FSrcBillTypeProperty); set => SetProperty(FSrcBillTypeProperty, value); }
    }
}
