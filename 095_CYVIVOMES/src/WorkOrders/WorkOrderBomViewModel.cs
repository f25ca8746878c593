/*
 * Holds one work-order BOM line as a flat, serializable DataEntity. Its fields cover item code,
 * name and specification, required and per-unit quantities, several issue-related flags and
 * counts, an ERP warehouse name, a process name, and a program file name with its download status.
 * Every member follows one pattern: a static Property<T> registered through
 * P<WorkOrderBomViewModel>.Register with a lambda naming the CLR property, and an instance
 * property whose getter and setter go only through GetProperty and SetProperty with that field.
 * The class has no logic of its own, so no value here is computed from another. Unlike
 * WorkOrderProcessPullRecord, it holds related items and processes as plain strings, not as entity
 * references.
 */
using System;
using Newtonsoft.Json;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MES.Programfiles;

namespace CYVIVO.MES.WorkOrders
{
    /// <summary>
    /// 工单BOM实体模型
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("工单BOM")]
    public class WorkOrderBomViewModel : DataEntity
    {
        /// <summary>
        /// Template for every member below. The static field registers the property with the
        /// entity's metadata, and the accessor pair reads and writes only through that field. A new
        /// property therefore needs both the field and an accessor that passes that same field.
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<WorkOrderBomViewModel>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<WorkOrderBomViewModel>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }
        [Label("物料规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<WorkOrderBomViewModel>.Register(e => e.SpecificationModel);
        public string SpecificationModel
        {
            get { return GetProperty(SpecificationModelProperty); }
            set { SetProperty(SpecificationModelProperty, value); }
        }
        /// <summary>
        /// Declared bool, not bool?, so this flag has no unset state apart from false, unlike the
        /// nullable enum and decimal members.
        /// </summary>
        [Label("是否医疗器械")]
        public static readonly Property<bool> IsRegisterProperty = P<WorkOrderBomViewModel>.Register(e => e.IsRegister);
        public bool IsRegister
        {
            get { return GetProperty(IsRegisterProperty); }
            set { SetProperty(IsRegisterProperty, value); }
        }
        /// <summary>
        /// RequireQty and SingleQty are non-nullable decimals, and nothing in this class ties one
        /// to the other, so callers set each one.
        /// </summary>
        [Label("需求量")]
        public static readonly Property<decimal> RequireQtyProperty = P<WorkOrderBomViewModel>.Register(e => e.RequireQty);
        public decimal RequireQty
        {
            get { return GetProperty(RequireQtyProperty); }
            set { SetProperty(RequireQtyProperty, value); }
        }
        [Label("单机定额")]
        public static readonly Property<decimal> SingleQtyProperty = P<WorkOrderBomViewModel>.Register(e => e.SingleQty);
        public decimal SingleQty
        {
            get { return GetProperty(SingleQtyProperty); }
            set { SetProperty(SingleQtyProperty, value); }
        }
        /// <summary>
        /// Nullable enum: null is a separate value from every FMaterialTypeEnum member, so readers
        /// have to handle the unset case.
        /// </summary>
        [Label("子项类型")]
        public static readonly Property<FMaterialTypeEnum?> FmaterialTypeProperty = P<WorkOrderBomViewModel>.Register(e => e.FmaterialType);
        public FMaterialTypeEnum? FmaterialType
        {
            get { return GetProperty(FmaterialTypeProperty); }
            set { SetProperty(FmaterialTypeProperty, value); }
        }
        [Label("主料编码")]
        public static readonly Property<string> MainMaterialCodeProperty = P<WorkOrderBomViewModel>.Register(e => e.MainMaterialCode);
        public string MainMaterialCode
        {
            get { return GetProperty(MainMaterialCodeProperty); }
            set { SetProperty(MainMaterialCodeProperty, value); }
        }
        [Label("是否反冲物料")]
        public static readonly Property<bool> IsRecoilItemProperty = P<WorkOrderBomViewModel>.Register(e => e.IsRecoilItem);
        public bool IsRecoilItem
        {
            get { return GetProperty(IsRecoilItemProperty); }
            set { SetProperty(IsRecoilItemProperty, value); }
        }
        /// <summary>
        /// DeductQty is decimal?, while FirstIssuanceQty below is a plain decimal. A missing
        /// deduction count can therefore be told apart from zero, but a missing first-issuance
        /// count cannot.
        /// </summary>
        [Label("已倒扣数量")]
        public static readonly Property<decimal?> DeductQtyProperty = P<WorkOrderBomViewModel>.Register(e => e.DeductQty);
        public decimal? DeductQty
        {
            get { return GetProperty(DeductQtyProperty); }
            set { SetProperty(DeductQtyProperty, value); }
        }
        [Label("上线前已发数量")]
        public static readonly Property<decimal> FirstIssuanceQtyProperty = P<WorkOrderBomViewModel>.Register(e => e.FirstIssuanceQty);
        public decimal FirstIssuanceQty
        {
            get { return GetProperty(FirstIssuanceQtyProperty); }
            set { SetProperty(FirstIssuanceQtyProperty, value); }
        }
        /// <summary>
        /// Keep the spelling IsVritualItem as it stands, because the registration lambda and any
        /// callers refer to the property by this name.
        /// </summary>
        [Label("是否虚拟物料")]
        public static readonly Property<bool> IsVritualItemProperty = P<WorkOrderBomViewModel>.Register(e => e.IsVritualItem);
        public bool IsVritualItem
        {
            get { return GetProperty(IsVritualItemProperty); }
            set { SetProperty(IsVritualItemProperty, value); }
        }
        [Label("是否按单标识")]
        public static readonly Property<bool> IsByBillProperty = P<WorkOrderBomViewModel>.Register(e => e.IsByBill);
        public bool IsByBill
        {
            get { return GetProperty(IsByBillProperty); }
            set { SetProperty(IsByBillProperty, value); }
        }
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<WorkOrderBomViewModel>.Register(e => e.Remark);
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }
        /// <summary>
        /// The type is written fully qualified because the property and its enum type share the
        /// name FIssueTypeEnum. The qualification keeps the type reference unambiguous inside the
        /// class.
        /// </summary>
        [Label("发料类型")]
        public static readonly Property<CYVIVO.MES.WorkOrders.FIssueTypeEnum?> FIssueTypeEnumProperty = P<WorkOrderBomViewModel>.Register(e => e.FIssueTypeEnum);
        public CYVIVO.MES.WorkOrders.FIssueTypeEnum? FIssueTypeEnum
        {
            get { return GetProperty(FIssueTypeEnumProperty); }
            set { SetProperty(FIssueTypeEnumProperty, value); }
        }
        [Label("Erp子库")]
        public static readonly Property<string> ErpWarehouseNameProperty = P<WorkOrderBomViewModel>.Register(e => e.ErpWarehouseName);
        public string ErpWarehouseName
        {
            get { return GetProperty(ErpWarehouseNameProperty); }
            set { SetProperty(ErpWarehouseNameProperty, value); }
        }
        /// <summary>
        /// FNumerator and FDenominator are stored separately from SingleQty, and both may be null.
        /// No code here divides them or checks the denominator for zero, so any ratio built from
        /// them has to handle both null and zero.
        /// </summary>
        [Label("单机定额分子")]
        public static readonly Property<decimal?> FNumeratorProperty = P<WorkOrderBomViewModel>.Register(e => e.FNumerator);
        public decimal? FNumerator
        {
            get { return GetProperty(FNumeratorProperty); }
            set { SetProperty(FNumeratorProperty, value); }
        }
        [Label("单机定额分母")]
        public static readonly Property<decimal?> FDenominatorProperty = P<WorkOrderBomViewModel>.Register(e => e.FDenominator);
        public decimal? FDenominator
        {
            get { return GetProperty(FDenominatorProperty); }
            set { SetProperty(FDenominatorProperty, value); }
        }
        /// <summary>
        /// Holds the process as a plain name string, whereas WorkOrderProcessPullRecord refers to
        /// its process by id.
        /// </summary>
        [Label("触发工序")]
        public static readonly Property<string> PullProcessNameProperty = P<WorkOrderBomViewModel>.Register(e => e.PullProcessName);
        public string PullProcessName
        {
            get { return GetProperty(PullProcessNameProperty); }
            set { SetProperty(PullProcessNameProperty, value); }
        }
        /// <summary>
        /// The string? annotation, also used for ProgramfileName, marks null as an expected value
        /// for this property.
        /// </summary>
        [Label("指定领料批次")]
        public static readonly Property<string?> SpecifiedBatchProperty = P<WorkOrderBomViewModel>.Register(e => e.SpecifiedBatch);
        public string? SpecifiedBatch
        {
            get { return GetProperty(SpecifiedBatchProperty); }
            set { SetProperty(SpecifiedBatchProperty, value); }
        }
        [Label("已备料数量")]
        public static readonly Property<decimal?> PreparingMaterialQtyProperty = P<WorkOrderBomViewModel>.Register(e => e.PreparingMaterialQty);
        public decimal? PreparingMaterialQty
        {
            get { return GetProperty(PreparingMaterialQtyProperty); }
            set { SetProperty(PreparingMaterialQtyProperty, value); }
        }
        [Label("程序文件名称")]
        public static readonly Property<string?> ProgramfileNameProperty = P<WorkOrderBomViewModel>.Register(e => e.ProgramfileName);
        public string? ProgramfileName
        {
            get { return GetProperty(ProgramfileNameProperty); }
            set { SetProperty(ProgramfileNameProperty, value); }
        }
        /// <summary>
        /// The download status is independent of ProgramfileName: either may be set without the
        /// other, and a null status is distinct from every DownloadStatus value.
        /// </summary>
        [Label("程序下载状态")]
        public static readonly Property<DownloadStatus?> ProgramfileDownloadStatusProperty = P<WorkOrderBomViewModel>.Register(e => e.ProgramfileDownloadStatus);
        public DownloadStatus? ProgramfileDownloadStatus
        {
            get { return GetProperty(ProgramfileDownloadStatusProperty); }
            set { SetProperty(ProgramfileDownloadStatusProperty, value); }
        }
    }
}
