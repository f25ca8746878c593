/*
 * Holds the search conditions for outsourced material lists and runs the search. Each condition is
 * a registered property, read and written through GetProperty and SetProperty. Fetch passes the
 * whole object to OutSourceItemBillController.GetOutSourceItemBills, which adds a filter for each
 * condition that is set. A new instance starts with the plan start range set to the current month,
 * so an unchanged search is limited to that month.
 */
using System;
using System.ComponentModel.DataAnnotations;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Services;

namespace CYVIVO.MES.OutSourceItemBills
{
    /// <summary>
    /// 委外用料清单查询对象
    /// </summary>
    [QueryEntity]
    [Label("委外用料清单查询")]
    [Serializable]
    public class OutSourceItemBillCriteria : Criteria
    {
        /// <summary>
        /// 创建委外用料清单查询对象
        /// </summary>
        public OutSourceItemBillCriteria()
        {
            // Because this default is applied here, a search covers all dates only after the
            // caller clears the range: it must be set to null, or to a range with neither bound.
            this.PlanBeginDate = new DateRange { DateTimePart = DateTimePart.ShortDate, DateRangeType = DateRangeType.CurrentMonth };
        }

        /// <summary>
        /// 计划开始时间
        /// </summary>
        [Label("计划开始时间")]
        public static readonly Property<DateRange> PlanBeginDateProperty =
            P<OutSourceItemBillCriteria>.Register(e => e.PlanBeginDate, new PropertyMetadata<DateRange>() { DateTimePart = DateTimePart.ShortDate });
        /// <summary>
        /// In the search both bounds are inclusive, and a missing bound leaves that side open.
        /// </summary>
        public DateRange PlanBeginDate
        {
            get { return GetProperty(PlanBeginDateProperty); }
            set { this.SetProperty(PlanBeginDateProperty,value); }
        }

        /// <summary>
        /// 委外产品
        /// </summary>
        [Label("产品编码")]
        public static readonly Property<string> ItemCodeProperty =
            P<OutSourceItemBillCriteria>.Register(e => e.ItemCode);
        /// <summary>
        /// Matched as a substring of the product item's code, so "A1" also finds "XA12"; null or
        /// empty adds no filter.
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 委外用料清单号
        /// </summary>
        [Label("委外用料清单号")]
        public static readonly Property<string> NoProperty =
            P<OutSourceItemBillCriteria>.Register(e => e.No);
        /// <summary>
        /// Matched as a substring of the list number; null or empty adds no filter.
        /// </summary>
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { this.SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// 委外订单
        /// </summary>
        [Label("委外订单号")]
        public static readonly Property<string> BillNoProperty =
            P<OutSourceItemBillCriteria>.Register(e => e.BillNo);
        /// <summary>
        /// Matched as a substring of the bill's BillNo.
        /// </summary>
        public string BillNo
        {
            get { return GetProperty(BillNoProperty); }
            set { this.SetProperty(BillNoProperty, value); }
        }

        /// <summary>
        /// 委外订单行
        /// </summary>
        [Label("委外订单行号")]
        public static readonly Property<string> BillLineNoProperty =
            P<OutSourceItemBillCriteria>.Register(e => e.BillLineNo);
        /// <summary>
        /// Unlike the other text conditions, this must equal the stored line number exactly.
        /// </summary>
        public string BillLineNo
        {
            get { return GetProperty(BillLineNoProperty); }
            set { this.SetProperty(BillLineNoProperty, value); }
        }

        /// <summary>
        /// 委外订单对应BOM版本
        /// </summary>
        [Label("BOM版本")]
        public static readonly Property<string> BomNumberProperty =
            P<OutSourceItemBillCriteria>.Register(e => e.BomNumber);
        public string BomNumber
        {
            get { return GetProperty(BomNumberProperty); }
            set { this.SetProperty(BomNumberProperty, value); }
        }

        /// <summary>
        /// Matched as a substring of the supplier's code; null or empty adds no filter.
        /// </summary>
        [Label("供应商编码")]
        public static readonly Property<string> SupplierCodeProperty =
            P<OutSourceItemBillCriteria>.Register(e => e.SupplierCode);
        public string SupplierCode
        {
            get { return GetProperty(SupplierCodeProperty); }
            set { this.SetProperty(SupplierCodeProperty, value); }
        }

        /// <summary>
        /// ERP委外采购订单
        /// </summary>
        [Label("委外采购订单")]
        public static readonly Property<string> PoNoProperty = P<OutSourceItemBillCriteria>.Register(e => e.PoNo);
        /// <summary>
        /// Matched as a substring of the bill's PoNo.
        /// </summary>
        public string PoNo
        {
            get { return GetProperty(PoNoProperty); }
            set { this.SetProperty(PoNoProperty, value); }
        }

        /// <summary>
        /// 是否从弹窗查询
        /// </summary>
        [Label("是否弹窗查询")]
        public static readonly Property<bool> IsSpecialProperty =
            P<OutSourceItemBillCriteria>.Register(e => e.IsSpecial);
        /// <summary>
        /// When true, the search returns only lists in Release or Producing state, as
        /// GetStockOSItemBills does; when false, state is not filtered.
        /// </summary>
        public bool IsSpecial
        {
            get { return GetProperty(IsSpecialProperty); }
            set { this.SetProperty(IsSpecialProperty, value); }
        }

        /// <summary>
        /// The controller also reads paging and sort order from this object, through PagingInfo and
        /// OrderInfoList.
        /// </summary>
        protected override EntityList Fetch()
        {
            return Service.Resolve<OutSourceItemBillController>().GetOutSourceItemBills(this);
        }
    }
}
