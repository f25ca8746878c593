/*
 * Carries one row of loading information for a work order: ids, item code and name, medical-device
 * data such as registration number, UDI and expiry date, and several quantities. Each field is a
 * static Property registered via P<LoadItemViewModel>, and it is read and written only through
 * GetProperty and SetProperty, so the class has no logic of its own. Unlike FailRecord, the work
 * order and item appear as plain double values rather than reference registrations, so nothing
 * here loads the related entities.
 */
using CYVIVO.Core.Labels;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.MES.LoadItems.ViewModels
{
    /// <summary>
    /// 上料物料视图模型
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("上料信息")]
    public class LoadItemViewModel : ViewModel
    {
        /// <summary>
        /// 工单Id
        /// </summary>
        [Label("工单Id")]
        public static readonly Property<double> WorkOrderIdProperty = P<LoadItemViewModel>.Register(e => e.WorkOrderId);

        /// <summary>
        /// Registered with Register, not RegisterRefId, so WorkOrderId is a bare double with no
        /// linked WorkOrder navigation property.
        /// </summary>
        public double WorkOrderId
        {
            get { return GetProperty(WorkOrderIdProperty); }
            set { this.SetProperty(WorkOrderIdProperty, value); }
        }

        /// <summary>
        /// 物料ID
        /// </summary>
        [Label("物料ID")]
        public static readonly Property<double> ItemIdProperty = P<LoadItemViewModel>.Register(e => e.ItemId);

        public double ItemId
        {
            get { return GetProperty(ItemIdProperty); }
            set { this.SetProperty(ItemIdProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<LoadItemViewModel>.Register(e => e.ItemCode);

        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<LoadItemViewModel>.Register(e => e.ItemName);

        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { this.SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// 是否医疗器械
        /// </summary>
        [Label("是否医疗器械")]
        public static readonly Property<bool> IsMedicalDeviceProperty = P<LoadItemViewModel>.Register(e => e.IsMedicalDevice);

        /// <summary>
        /// A non-nullable bool, so the flag is always true or false. The registration number, UDI
        /// and expiry fields below are separate values, and nothing in this class ties them to the
        /// flag.
        /// </summary>
        public bool IsMedicalDevice
        {
            get { return GetProperty(IsMedicalDeviceProperty); }
            set { this.SetProperty(IsMedicalDeviceProperty, value); }
        }

        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<LoadItemViewModel>.Register(e => e.ItemSpecificationModel);

        public string ItemSpecificationModel
        {
            get { return GetProperty(ItemSpecificationModelProperty); }
            set { this.SetProperty(ItemSpecificationModelProperty, value); }
        }


        /// <summary>
        /// 用量
        /// </summary>
        [Label("用量")]
        public static readonly Property<decimal?> QtyProperty = P<LoadItemViewModel>.Register(e => e.Qty);

        /// <summary>
        /// The quantities have mixed nullability: Qty, RequireQty and LoadQty are decimal? and may
        /// be null, while RemindQty and UnitUsage are non-nullable decimal. Code that copies
        /// between them must supply a value before null can land in the latter two.
        /// </summary>
        public decimal? Qty
        {
            get { return GetProperty(QtyProperty); }
            set { this.SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// 需求数量
        /// </summary>
        [Label("需求数量")]
        public static readonly Property<decimal?> RequireQtyProperty = P<LoadItemViewModel>.Register(e => e.RequireQty);

        public decimal? RequireQty
        {
            get { return GetProperty(RequireQtyProperty); }
            set { this.SetProperty(RequireQtyProperty, value); }
        }

        /// <summary>
        /// 批次
        /// </summary>
        [Label("批次")]
        public static readonly Property<string> ProductBatchProperty = P<LoadItemViewModel>.Register(e => e.ProductBatch);

        /// <summary>
        /// The batch is kept here as a plain string, whereas FailRecord holds its product batch as
        /// a reference id and entity pair.
        /// </summary>
        public string ProductBatch
        {
            get { return GetProperty(ProductBatchProperty); }
            set { this.SetProperty(ProductBatchProperty, value); }
        }

        /// <summary>
        /// 注册证
        /// </summary>
        [Label("注册证")]
        public static readonly Property<string> RegisterNoProperty = P<LoadItemViewModel>.Register(e => e.RegisterNo);

        public string RegisterNo
        {
            get { return GetProperty(RegisterNoProperty); }
            set { this.SetProperty(RegisterNoProperty, value); }
        }

        /// <summary>
        /// UDI
        /// </summary>
        [Label("UDI")]
        public static readonly Property<string> UDIProperty = P<LoadItemViewModel>.Register(e => e.UDI);

        public string UDI
        {
            get { return GetProperty(UDIProperty); }
            set { this.SetProperty(UDIProperty, value); }
        }

        /// <summary>
        /// 使用期限
        /// </summary>
        [Label("使用期限")]
        public static readonly Property<DateTime?> ExpirationDateProperty = P<LoadItemViewModel>.Register(e => e.ExpirationDate);

        /// <summary>
        /// Nullable, so an item without an expiry date reads as null.
        /// </summary>
        public DateTime? ExpirationDate
        {
            get { return GetProperty(ExpirationDateProperty); }
            set { this.SetProperty(ExpirationDateProperty, value); }
        }

        /// <summary>
        /// 上料量
        /// </summary>
        [Label("上料数量")]
        public static readonly Property<decimal?> LoadQtyProperty = P<LoadItemViewModel>.Register(e => e.LoadQty);

        /// <summary>
        /// Labelled 上料数量 like LoadItemRecordViewModel.LoadQty, but that property is a non-nullable
        /// decimal and this one is decimal?.
        /// </summary>
        public decimal? LoadQty
        {
            get { return GetProperty(LoadQtyProperty); }
            set { this.SetProperty(LoadQtyProperty, value); }
        }

        /// <summary>
        /// 剩余数量
        /// </summary>
        [Label("剩余数量")]
        public static readonly Property<decimal> RemindQtyProperty = P<LoadItemViewModel>.Register(e => e.RemindQty);

        /// <summary>
        /// Labelled 剩余数量 like LoadItemRecordViewModel.Qty, but that property is decimal? and this
        /// one is not, so copying the record's value here needs a fallback for null.
        /// </summary>
        public decimal RemindQty
        {
            get { return GetProperty(RemindQtyProperty); }
            set { this.SetProperty(RemindQtyProperty, value); }
        }

        /// <summary>
        /// 标签状态
        /// </summary>
        [Label("标签状态")]
        public static readonly Property<LabelState> LabelStatusProperty = P<LoadItemViewModel>.Register(e => e.LabelStatus);

        public LabelState LabelStatus
        {
            get { return GetProperty(LabelStatusProperty); }
            set { this.SetProperty(LabelStatusProperty, value); }
        }

        /// <summary>
        /// 是否启用序列号管理
        /// </summary>
        [Label("是否启用序列号管理")]
        public static readonly Property<bool> IsSnManageProperty = P<LoadItemViewModel>.Register(e => e.IsSnManage);

        /// <summary>
        /// A plain bool with no null state, so an unset flag cannot be told apart from false.
        /// </summary>
        public bool IsSnManage
        {
            get { return GetProperty(IsSnManageProperty); }
            set { this.SetProperty(IsSnManageProperty, value); }
        }

        /// <summary>
        /// 单位用量
        /// </summary>
        [Label("单位用量")]
        public static readonly Property<decimal> UnitUsageProperty = P<LoadItemViewModel>.Register(e => e.UnitUsage);

        /// <summary>
        /// UnitUsage is non-nullable, while Qty, summarised as 用量, is decimal?. Both exist side by
        /// side, and nothing in this class derives one from the other.
        /// </summary>
        public decimal UnitUsage
        {
            get { return GetProperty(UnitUsageProperty); }
            set { this.SetProperty(UnitUsageProperty, value); }
        }
    }
}
