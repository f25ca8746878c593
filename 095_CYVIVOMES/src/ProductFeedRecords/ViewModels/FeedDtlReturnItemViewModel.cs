/*
 * Carries the values for returning material from one feed-record detail line as a serializable
 * root view model. It holds plain values: the detail id, process id, label and work numbers,
 * return type, tare weight, clique count, other weight, quantity and print count. It also holds
 * two AssistWeight references, for the ingot barrel and the tray, each paired with an id property,
 * plus an optional print-template reference. IngotBarrelWeight and TrayWeight are registered with
 * RegisterView over the Weight of the referenced barrel and tray, and expose only getters. Nothing
 * here computes a value: callers set and read the properties.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Services;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using System.ComponentModel.DataAnnotations;
using CYVIVO.Domain;
using CYVIVO.Items.AuxWeights;
using CYVIVO.Common.Prints;

namespace CYVIVO.MES.ProductFeedRecords.ViewModels
{
    /// <summary>
    /// 生产通知单-簇绒 退料ViewModel
    /// </summary>
    [Label("生产通知单-簇绒 退料ViewModel")]
    [Serializable]
    [RootEntity]
    public class FeedDtlReturnItemViewModel : ViewModel
    {
        /// <summary>
        /// 上料记录单明细ID
        /// </summary>
        [Label("上料Id")]
        public static readonly Property<double> FeedRecordDetailIdProperty = P<FeedDtlReturnItemViewModel>.Register(e => e.FeedRecordDetailId);
        /// <summary>
        /// 工序ID
        /// </summary>
        [Label("工序ID")]
        public static readonly Property<double> ProcessIdProperty = P<FeedDtlReturnItemViewModel>.Register(e => e.ProcessId);
        /// <summary>
        /// 标签号
        /// </summary>
        [Label("标签号")]
        public static readonly Property<string> LabelNoProperty = P<FeedDtlReturnItemViewModel>.Register(e => e.LabelNo);
        /// <summary>
        /// 退纱类型
        /// </summary>
        [Label("退纱类型")]
        public static readonly Property<string> TypeProperty = P<FeedDtlReturnItemViewModel>.Register(e => e.Type);
        /// <summary>
        /// 皮重
        /// </summary>
        [Label("皮重")]
        public static readonly Property<Decimal> TareWeightProperty = P<FeedDtlReturnItemViewModel>.Register(e => e.TareWeight);
        /// <summary>
        /// 团数
        /// </summary>
        [Label("团数")]
        public static readonly Property<Decimal> CliqueQtyProperty = P<FeedDtlReturnItemViewModel>.Register(e => e.CliqueQty);
        /// <summary>
        /// 锭筒ID
        /// </summary>
        [Label("锭筒")]
        public static readonly IRefIdProperty IngotBarrelIdProperty = P<FeedDtlReturnItemViewModel>.RegisterRefId(e => e.IngotBarrelId, ReferenceType.Association);
        /// <summary>
        /// 锭筒
        /// </summary>
        public static readonly RefEntityProperty<AssistWeight> IngotBarrelProperty = P<FeedDtlReturnItemViewModel>.RegisterRef(e => e.IngotBarrel, IngotBarrelIdProperty);
        /// <summary>
        /// 托盘ID
        /// </summary>
        [Label("托盘")]
        public static readonly IRefIdProperty TrayIdProperty = P<FeedDtlReturnItemViewModel>.RegisterRefId(e => e.TrayId, ReferenceType.Association);
        /// <summary>
        /// 托盘
        /// </summary>
        public static readonly RefEntityProperty<AssistWeight> TrayProperty = P<FeedDtlReturnItemViewModel>.RegisterRef(e => e.Tray, TrayIdProperty);
        /// <summary>
        /// 其他重量
        /// </summary>
        [Label("其他重量")]
        public static readonly Property<Decimal> OtherWeightProperty = P<FeedDtlReturnItemViewModel>.Register(e => e.OtherWeight);
        /// <summary>
        /// 打印模板ID
        /// </summary>
        [Label("打印模板")]
        public static readonly IRefIdProperty PrintTemplateIdProperty = P<FeedDtlReturnItemViewModel>.RegisterRefId(e => e.PrintTemplateId, ReferenceType.Association);
        /// <summary>
        /// 打印模板
        /// </summary>
        public static readonly RefEntityProperty<PrintTemplate> PrintTemplateProperty = P<FeedDtlReturnItemViewModel>.RegisterRef(e => e.PrintTemplate, PrintTemplateIdProperty);
        /// <summary>
        /// 锭筒标准重量
        /// </summary>
        [Label("锭筒标准重量")]
        public static readonly Property<Decimal> IngotBarrelWeightProperty = P<FeedDtlReturnItemViewModel>.RegisterView(e => e.IngotBarrelWeight, p => p.IngotBarrel.Weight);
        /// <summary>
        /// 托盘标准重量
        /// </summary>
        [Label("托盘标准重量")]
        public static readonly Property<Decimal> TrayWeightProperty = P<FeedDtlReturnItemViewModel>.RegisterView(e => e.TrayWeight, p => p.Tray.Weight);
        /// <summary>
        /// 工单号
        /// </summary>
        [Label("工单号")]
        public static readonly Property<string> WorkNoProperty = P<FeedDtlReturnItemViewModel>.Register(e => e.WorkNo);
        /// <summary>
        /// 数量
        /// </summary>
        [Label("数量")]
        public static readonly Property<Decimal> QtyProperty = P<FeedDtlReturnItemViewModel>.Register(e => e.Qty);
        /// <summary>
        /// 打印张数
        /// </summary>
        [Label("打印张数")]
        public static readonly Property<int> PrintQtyProperty = P<FeedDtlReturnItemViewModel>.Register(e => e.PrintQty);
        /// <summary>
        /// 上料记录单明细ID
        /// </summary>
        public double FeedRecordDetailId
        {
            // A plain double rather than a reference property, so setting it neither loads nor
            // checks any detail entity here.
            get { return GetProperty(FeedRecordDetailIdProperty); }
            set { SetProperty(FeedRecordDetailIdProperty, value); }
        }
        /// <summary>
        /// 工序
        /// </summary>
        public double ProcessId
        {
            // ProcessId is likewise a plain double with no paired entity, unlike the Process
            // reference in ProductFeedRecordCriteria.
            get { return GetProperty(ProcessIdProperty); }
            set { SetProperty(ProcessIdProperty, value); }
        }
        /// <summary>
        /// 标签号
        /// </summary>
        public string LabelNo
        {
            // Label number, kept as a plain string under LabelNoProperty.
            get { return GetProperty(LabelNoProperty); }
            set { SetProperty(LabelNoProperty, value); }
        }
        /// <summary>
        /// 退纱类型
        /// </summary>
        public string Type
        {
            // Type is a free string, and no set of allowed values is enforced here.
            get { return GetProperty(TypeProperty); }
            set { SetProperty(TypeProperty, value); }
        }
        /// <summary>
        /// 皮重
        /// </summary>
        public Decimal TareWeight
        {
            // TareWeight is stored on its own. Nothing here derives it from IngotBarrelWeight,
            // TrayWeight or OtherWeight, so any relation between them is left to callers.
            get { return GetProperty(TareWeightProperty); }
            set { SetProperty(TareWeightProperty, value); }
        }
        /// <summary>
        /// 团数
        /// </summary>
        public Decimal CliqueQty
        {
            // The clique count is held as a Decimal rather than an integer, so fractional values
            // are accepted.
            get { return GetProperty(CliqueQtyProperty); }
            set { SetProperty(CliqueQtyProperty, value); }
        }
        /// <summary>
        /// 锭筒ID
        /// </summary>
        public double IngotBarrelId
        {
            // Casts the reference id to a non-nullable double, unlike PrintTemplateId, which uses
            // the nullable helper.
            get { return (double)GetRefId(IngotBarrelIdProperty); }
            set { SetRefId(IngotBarrelIdProperty, value); }
        }
        /// <summary>
        /// 锭筒
        /// </summary>
        public AssistWeight IngotBarrel
        {
            // IngotBarrelWeight reads its value through this reference, via the RegisterView path
            // p.IngotBarrel.Weight.
            get { return GetRefEntity(IngotBarrelProperty); }
            set { SetRefEntity(IngotBarrelProperty, value); }
        }
        /// <summary>
        /// 托盘ID
        /// </summary>
        public double TrayId
        {
            // Same non-nullable cast as IngotBarrelId, applied to the tray reference.
            get { return (double)GetRefId(TrayIdProperty); }
            set { SetRefId(TrayIdProperty, value); }
        }
        /// <summary>
        /// 托盘
        /// </summary>
        public AssistWeight Tray
        {
            // TrayWeight reads its value through this reference, via the path p.Tray.Weight.
            get { return GetRefEntity(TrayProperty); }
            set { SetRefEntity(TrayProperty, value); }
        }
        /// <summary>
        /// 其他重量
        /// </summary>
        public Decimal OtherWeight
        {
            // Any weight beyond the barrel and tray, stored as entered with no derivation.
            get { return GetProperty(OtherWeightProperty); }
            set { SetProperty(OtherWeightProperty, value); }
        }
        /// <summary>
        /// 打印模板ID
        /// </summary>
        public double? PrintTemplateId
        {
            // Read through GetRefNullableId, so the print template may be left unset and then
            // reads as null.
            get { return (double?)GetRefNullableId(PrintTemplateIdProperty); }
            set { SetRefNullableId(PrintTemplateIdProperty, value); }
        }
        /// <summary>
        /// 打印模板
        /// </summary>
        public PrintTemplate PrintTemplate
        {
            // The entity half of the print-template reference, paired with
            // PrintTemplateIdProperty.
            get { return GetRefEntity(PrintTemplateProperty); }
            set { SetRefEntity(PrintTemplateProperty, value); }
        }
        /// <summary>
        /// 锭筒标准重量
        /// </summary>
        public Decimal IngotBarrelWeight
        {
            // Has no setter because the value comes from the view registration over
            // IngotBarrel.Weight. To change it, assign a different IngotBarrel.
            get { return GetProperty(IngotBarrelWeightProperty); }
        }
        /// <summary>
        /// 托盘标准重量
        /// </summary>
        public Decimal TrayWeight
        {
            // Has no setter because the value comes from the view registration over Tray.Weight.
            // To change it, assign a different Tray.
            get { return GetProperty(TrayWeightProperty); }
        }
        /// <summary>
        /// 工单号
        /// </summary>
        public string WorkNo
        {
            // Work number, kept as a plain string; this is not a reference to a work-order entity.
            get { return GetProperty(WorkNoProperty); }
            set { SetProperty(WorkNoProperty, value); }
        }
        /// <summary>
        /// 数量
        /// </summary>
        public Decimal Qty
        {
            // Quantity, held as a Decimal with no range check here.
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }
        /// <summary>
        /// 打印张数
        /// </summary>
        public int PrintQty
        {
            // PrintQty is an int count of sheets to print. No lower bound is checked here, so zero
            // or negative values pass through.
            get { return GetProperty(PrintQtyProperty); }
            set { SetProperty(PrintQtyProperty, value); }
        }
    }
}
