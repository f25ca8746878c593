/*
 * Builds the filter object for the on-hand 批次信息查询 (lot information query): a lot code, an item
 * code, three date ranges and a production-lot string. The constructor gives each date range a
 * granularity: production and expiry dates filter by day, and the receipt date filters by month.
 * When the query runs, Fetch resolves StatisticsController from AppRuntime.Service and passes the
 * whole criteria object to GetOnhandLotList. How each filter is applied is therefore decided by
 * that controller.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.WMS.Statistics.LotList
{
    /// <summary>
    /// 批次信息查询
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("批次信息查询")]
    public class OnhandLotListCriteria : Criteria
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public OnhandLotListCriteria()
        {
            // The ranges are created here, so all three are non-null on a fresh instance.
            // LotAtt01, the production date, is set to day granularity.
            this.LotAtt01 = new DateRange { DateRangeType = DateRangeType.Day };
            // The expiry date range also filters by day.
            this.LotAtt02 = new DateRange { DateRangeType = DateRangeType.Day };
            // The receipt date uses month granularity, matching its 年～月 (year to month) comment,
            // so a user picks months rather than exact days.
            this.LotAtt03 = new DateRange { DateRangeType = DateRangeType.Month };
        }

        /// <summary>
        /// 批次号
        /// </summary>
        [Label("批次号")]
        public static readonly Property<string> LotCodeProperty = P<OnhandLotListCriteria>.Register(e => e.LotCode);
        /// <summary>
        /// 批次号
        /// </summary>
        public string LotCode
        {
            // A null or empty lot code is passed on as-is. Whether it means "no filter" is up to
            // GetOnhandLotList.
            get { return GetProperty(LotCodeProperty); }
            set { SetValue(LotCodeProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<OnhandLotListCriteria>.Register(e => e.ItemCode);
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetValue(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 生产日期
        /// </summary>
        [Label("生产日期")]
        public static readonly Property<DateRange> LotAtt01Property = P<OnhandLotListCriteria>.Register(e => e.LotAtt01);
        /// <summary>
        /// 生产日期
        /// </summary>
        public DateRange LotAtt01
        {
            // A setter can replace the range made in the constructor, and the replacement object's
            // own DateRangeType then applies.
            get { return GetProperty(LotAtt01Property); }
            set { SetValue(LotAtt01Property, value); }
        }

        /// <summary>
        /// 失效日期
        /// </summary>
        [Label("失效日期")]
        public static readonly Property<DateRange> LotAtt02Property = P<OnhandLotListCriteria>.Register(e => e.LotAtt02);
        /// <summary>
        /// 失效日期
        /// </summary>
        public DateRange LotAtt02
        {
            get { return GetProperty(LotAtt02Property); }
            set { SetValue(LotAtt02Property, value); }
        }

        /// <summary>
        /// 收货日期=年～月
        /// </summary>
        [Label("收货日期")]
        public static readonly Property<DateRange> LotAtt03Property = P<OnhandLotListCriteria>.Register(e => e.LotAtt03);
        /// <summary>
        /// 收货日期=年～月
        /// </summary>
        public DateRange LotAtt03
        {
            get { return GetProperty(LotAtt03Property); }
            set { SetValue(LotAtt03Property, value); }
        }

        /// <summary>
        /// 生产批次
        /// </summary>
        [Label("生产批次")]
        public static readonly Property<string> LotAtt04Property = P<OnhandLotListCriteria>.Register(e => e.LotAtt04);
        /// <summary>
        /// 生产批次
        /// </summary>
        public string LotAtt04
        {
            // Unlike LotAtt01 to LotAtt03, this lot attribute is a plain string filter, not a date
            // range.
            get { return GetProperty(LotAtt04Property); }
            set { SetValue(LotAtt04Property, value); }
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <returns></returns>
        protected override EntityList Fetch()
        {
            // The controller is resolved from the service container on every Fetch. The whole
            // criteria object, including all filter values, is handed to GetOnhandLotList, and its
            // EntityList becomes the query result.
            return AppRuntime.Service.Resolve<StatisticsController>().GetOnhandLotList(this);
        }

    }

}
