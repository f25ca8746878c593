/*
 * Holds one loading record as a flat view model: item code and name, work order number, source
 * code and type, loaded and remaining quantities, and the load time. Each value sits behind a
 * static Property descriptor registered through P<LoadItemRecordViewModel>, and each accessor
 * reads and writes through GetProperty and SetProperty with that descriptor, so the class has no
 * backing fields. Item and work order appear as text codes, not as reference ids.
 */
using CYVIVO.MES.SingleLabels;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.MES.LoadItems.ViewModels
{
    /// <summary>
    /// 上料记录
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("上料记录")]
    public class LoadItemRecordViewModel : ViewModel
    {
        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<LoadItemRecordViewModel>.Register(e => e.ItemCode);

        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<LoadItemRecordViewModel>.Register(e => e.ItemName);

        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { this.SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// 上料工单
        /// </summary>
        [Label("上料工单")]
        public static readonly Property<string> WorkOrderNoProperty = P<LoadItemRecordViewModel>.Register(e => e.WorkOrderNo);

        /// <summary>
        /// The work order is held as text, not as an id, so this model offers no navigation to a
        /// work order entity.
        /// </summary>
        public string WorkOrderNo
        {
            get { return GetProperty(WorkOrderNoProperty); }
            set { this.SetProperty(WorkOrderNoProperty, value); }
        }

        /// <summary>
        /// 来源编码【条码编码】
        /// </summary>
        [Label("标签号")]
        public static readonly Property<string> SourceCodeProperty = P<LoadItemRecordViewModel>.Register(e => e.SourceCode);

        /// <summary>
        /// Shown under the label 标签号, while its summary calls it a source (barcode) code.
        /// </summary>
        public string SourceCode
        {
            get { return GetProperty(SourceCodeProperty); }
            set { this.SetProperty(SourceCodeProperty, value); }
        }

        /// <summary>
        /// 来源类型
        /// </summary>
        [Label("来源类型")]
        public static readonly Property<LoadItemSourceType> SourceTypeProperty = P<LoadItemRecordViewModel>.Register(e => e.SourceType);

        public LoadItemSourceType SourceType
        {
            get { return GetProperty(SourceTypeProperty); }
            set { this.SetProperty(SourceTypeProperty, value); }
        }

        /// <summary>
        /// 上料数量
        /// </summary>
        [Label("上料数量")]
        public static readonly Property<decimal> LoadQtyProperty = P<LoadItemRecordViewModel>.Register(e => e.LoadQty);

        /// <summary>
        /// LoadQty is a non-nullable decimal while the remaining Qty below is decimal?, so a record
        /// always carries a loaded amount but may have no remaining amount.
        /// </summary>
        public decimal LoadQty
        {
            get { return GetProperty(LoadQtyProperty); }
            set { this.SetProperty(LoadQtyProperty, value); }
        }

        /// <summary>
        /// 剩余数量
        /// </summary>
        [Label("剩余数量")]
        public static readonly Property<decimal?> QtyProperty = P<LoadItemRecordViewModel>.Register(e => e.Qty);

        public decimal? Qty
        {
            get { return GetProperty(QtyProperty); }
            set { this.SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// 上料时间
        /// </summary>
        [Label("上料时间")]
        public static readonly Property<DateTime> CreateDateProperty = P<LoadItemRecordViewModel>.Register(e => e.CreateDate);

        /// <summary>
        /// A non-nullable DateTime, so the load time has no empty state in this model.
        /// </summary>
        public DateTime CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { this.SetProperty(CreateDateProperty, value); }
        }
    }
}
