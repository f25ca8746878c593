/*
 * Declares the serial number entry row as a root view-model entity whose values live in registered
 * managed properties. Each public property is an expression-bodied wrapper around GetProperty and
 * SetProperty with its static Property field.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports.Prints
{
    /// <summary>
    /// 序列号录入视图模型
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("序列号录入")]
    public class SnInputViewModel : ViewModel
    {
        /// <summary>
        /// 行序号
        /// </summary>
        [Label("行号")]
        public static readonly Property<int> RowIndexProperty = P<SnInputViewModel>.Register(e => e.RowIndex);
        /// <summary>
        /// Counts up from 1 across all materials in the order the rows were built.
        /// </summary>
        public int RowIndex
        {
            get => GetProperty(RowIndexProperty);
            set => SetProperty(RowIndexProperty, value);
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<SnInputViewModel>.Register(e => e.ItemCode);
        /// <summary>
        /// Repeats the code of the material that this row belongs to.
        /// </summary>
        public string ItemCode
        {
            get => GetProperty(ItemCodeProperty);
            set => SetProperty(ItemCodeProperty, value);
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<SnInputViewModel>.Register(e => e.ItemName);
        /// <summary>
        /// Shown read-only next to the scan so the user can tell which material the scan is for.
        /// </summary>
        public string ItemName
        {
            get => GetProperty(ItemNameProperty);
            set => SetProperty(ItemNameProperty, value);
        }

        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<SnInputViewModel>.Register(e => e.SpecificationModel);
        /// <summary>
        /// The material's specification, filled from its ItemSpecificationModel.
        /// </summary>
        public string SpecificationModel
        {
            get => GetProperty(SpecificationModelProperty);
            set => SetProperty(SpecificationModelProperty, value);
        }

        /// <summary>
        /// 用量
        /// </summary>
        [Label("用量")]
        public static readonly Property<decimal> UnitUsageProperty = P<SnInputViewModel>.Register(e => e.UnitUsage);
        /// <summary>
        /// Decimal usage of the material, repeated on each of its rows; the number of rows is this
        /// value truncated to an integer.
        /// </summary>
        public decimal UnitUsage
        {
            get => GetProperty(UnitUsageProperty);
            set => SetProperty(UnitUsageProperty, value);
        }

        /// <summary>
        /// 序列号
        /// </summary>
        [Label("序列号")]
        public static readonly Property<string> SnProperty = P<SnInputViewModel>.Register(e => e.Sn);
        /// <summary>
        /// Entered by scanning. A null or whitespace value counts as an empty row when looking for
        /// the next row to fill.
        /// </summary>
        public string Sn
        {
            get => GetProperty(SnProperty);
            set => SetProperty(SnProperty, value);
        }

        /// <summary>
        /// 物料ID
        /// </summary>
        [Label("物料ID")]
        public static readonly Property<double> ItemIdProperty = P<SnInputViewModel>.Register(e => e.ItemId);
        /// <summary>
        /// Identifies the material that the scan belongs to.
        /// </summary>
        public double ItemId
        {
            get => GetProperty(ItemIdProperty);
            set => SetProperty(ItemIdProperty, value);
        }

        /// <summary>
        /// 工单ID
        /// </summary>
        [Label("工单ID")]
        public static readonly Property<double> WorkOrderIdProperty = P<SnInputViewModel>.Register(e => e.WorkOrderId);
        /// <summary>
        /// Is the same for every row of one entry session.
        /// </summary>
        public double WorkOrderId
        {
            get => GetProperty(WorkOrderIdProperty);
            set => SetProperty(WorkOrderIdProperty, value);
        }
    }
}
