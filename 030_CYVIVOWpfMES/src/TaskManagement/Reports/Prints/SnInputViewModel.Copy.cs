/*
 * Declares the row entity for serial number entry, with managed properties registered through
 * P<T>.Register and labelled for display. Each property is read and written only through
 * GetProperty and SetProperty on its static Property field. The dialog fills every property except
 * Sn when it expands the materials, and the user's scans fill Sn.
 */
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;
using System.Linq.Expressions;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports.Prints
{
    /// <summary>
    /// One instance stands for a single unit of a material, so a material with usage 3 has three
    /// such rows.
    /// </summary>
    [RootEntity]//对户可见实体
    [Serializable]//支持序列化
    [Label("序列号录入")]
    public class SnInputViewModel : ViewModel
    {
        /// <summary>
        /// 属性 行号
        /// </summary>
        [Label("行号")]
        public static readonly Property<int> RowIndexProperty = P<SnInputViewModel>.Register(e => e.RowIndex);
        /// <summary>
        /// 属性 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<SnInputViewModel>.Register(e => e.ItemCode);
        /// <summary>
        /// 属性 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<SnInputViewModel>.Register(e => e.ItemName);
        /// <summary>
        /// 属性 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<SnInputViewModel>.Register(e => e.SpecificationModel);
        /// <summary>
        /// 属性 用量
        /// </summary>
        [Label("用量")]
        public static readonly Property<decimal> UnitUsageProperty = P<SnInputViewModel>.Register(e => e.UnitUsage);
        /// <summary>
        /// 属性 序列号
        /// </summary>
        [Label("序列号")]
        public static readonly Property<string> SnProperty = P<SnInputViewModel>.Register(e => e.Sn);
        /// <summary>
        /// 属性 物料ID
        /// </summary>
        [Label("物料ID")]
        public static readonly Property<double> ItemIdProperty = P<SnInputViewModel>.Register(e => e.ItemId);
        /// <summary>
        /// 属性 工单ID
        /// </summary>
        [Label("工单ID")]
        public static readonly Property<double> WorkOrderIdProperty = P<SnInputViewModel>.Register(e => e.WorkOrderId);

        /// <summary>
        /// 行号
        /// </summary>
        public int RowIndex
        {
            // Set once from a counter that runs across all materials, so it is 1-based and unique
            // within one dialog.
            get { return this.GetProperty(RowIndexProperty); }
            set { this.SetProperty(RowIndexProperty, value); }
        }
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            // Copied unchanged from the material, so every row of the same material has the same
            // code.
            get { return this.GetProperty(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value); }
        }
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            get { return this.GetProperty(ItemNameProperty); }
            set { this.SetProperty(ItemNameProperty, value); }
        }
        /// <summary>
        /// 规格型号
        /// </summary>
        public string SpecificationModel
        {
            // Filled from the material's ItemSpecificationModel.
            get { return this.GetProperty(SpecificationModelProperty); }
            set { this.SetProperty(SpecificationModelProperty, value); }
        }
        /// <summary>
        /// 用量
        /// </summary>
        public decimal UnitUsage
        {
            // Holds the full decimal usage, even though the row count uses only its integer part;
            // each row of a material repeats the same value.
            get { return this.GetProperty(UnitUsageProperty); }
            set { this.SetProperty(UnitUsageProperty, value); }
        }
        /// <summary>
        /// 序列号
        /// </summary>
        public string Sn
        {
            // This is the only property the grid lets the user edit. It is trimmed on Enter,
            // cleared when validation fails, and cleared on every row after a successful submit.
            get { return this.GetProperty(SnProperty); }
            set { this.SetProperty(SnProperty, value); }
        }
        /// <summary>
        /// 物料ID
        /// </summary>
        public double ItemId
        {
            // Passed with the scan to the dialog's validation.
            get { return this.GetProperty(ItemIdProperty); }
            set { this.SetProperty(ItemIdProperty, value); }
        }
        /// <summary>
        /// 工单ID
        /// </summary>
        public double WorkOrderId
        {
            // Every row in one dialog carries the same work order id.
            get { return this.GetProperty(WorkOrderIdProperty); }
            set { this.SetProperty(WorkOrderIdProperty, value); }
        }
    }
}
