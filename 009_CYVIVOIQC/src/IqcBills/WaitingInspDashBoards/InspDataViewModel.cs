/*
 * Row view model for the waiting-inspection dashboard. Each row carries a bill id, inspection
 * group, quality category, delivery note number, item, quantity to inspect and report date. Every
 * field follows one pattern: a static Property is registered through P<InspDataViewModel>.Register
 * with a lambda naming the CLR property, and that CLR property reads and writes through
 * GetProperty and SetProperty instead of a backing field. To add a field, register a new static
 * Property in the same way and wrap it, with the lambda naming the wrapping property.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.IQC.IqcBills.WaitingInspDashBoards
{
    [Serializable]
    [RootEntity]
    public class InspDataViewModel : ViewModel
    {
		/// <summary>
        /// 单据Id
        /// </summary>
        [Label("单据Id")]
        public static readonly Property<double> BillIdProperty = P<InspDataViewModel>.Register(e => e.BillId);
		/// <summary>
        /// 单据Id
        /// </summary>
        public double BillId
        {
            // No backing field exists; the value lives under BillIdProperty in the property store.
            get { return GetProperty(BillIdProperty); }
            set { SetProperty(BillIdProperty, value); }
        }

		/// <summary>
        /// 检验组名称
        /// </summary>
        [Label("检验组名称")]
        public static readonly Property<string> InspGroupProperty = P<InspDataViewModel>.Register(e => e.InspGroup);
		/// <summary>
        /// 检验组名称
        /// </summary>
        public string InspGroup
        {
            get { return GetProperty(InspGroupProperty); }
            set { SetProperty(InspGroupProperty, value); }
        }

		/// <summary>
        /// 分类Id
        /// </summary>
        [Label("分类Id")]
        public static readonly Property<double> CategoryIdProperty = P<InspDataViewModel>.Register(e => e.CategoryId);
		/// <summary>
        /// 分类Id
        /// </summary>
        public double CategoryId
        {
            get { return GetProperty(CategoryIdProperty); }
            set { SetProperty(CategoryIdProperty, value); }
        }

		/// <summary>
        /// 质量分类名称
        /// </summary>
        [Label("质量分类名称")]
        public static readonly Property<string> CategoryNameProperty = P<InspDataViewModel>.Register(e => e.CategoryName);
		/// <summary>
        /// 质量分类名称
        /// </summary>
        public string CategoryName
        {
            get { return GetProperty(CategoryNameProperty); }
            set { SetProperty(CategoryNameProperty, value); }
        }

		/// <summary>
        /// 送货单号
        /// </summary>
        [Label("送货单号")]
        public static readonly Property<string> AsnNoProperty = P<InspDataViewModel>.Register(e => e.AsnNo);
		/// <summary>
        /// 送货单号
        /// </summary>
        public string AsnNo
        {
            get { return GetProperty(AsnNoProperty); }
            set { SetProperty(AsnNoProperty, value); }
        }

		/// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<InspDataViewModel>.Register(e => e.ItemCode);
		/// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

		/// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<InspDataViewModel>.Register(e => e.ItemName);
		/// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

		/// <summary>
        /// 待检数量
        /// </summary>
        [Label("待检数量")]
        public static readonly Property<decimal> QtyProperty = P<InspDataViewModel>.Register(e => e.Qty);
		/// <summary>
        /// 待检数量
        /// </summary>
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

		/// <summary>
        /// 报检日期
        /// </summary>
        [Label("报检日期")]
        public static readonly Property<DateTime> CreateDateProperty = P<InspDataViewModel>.Register(e => e.CreateDate);
		/// <summary>
        /// 报检日期
        /// </summary>
        public DateTime CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }
    }
}
