/*
 * Query entity for purchase receipt ASNs. It carries filter values, including two date ranges and
 * an optional unqualified-return value, and passes itself to AsnController.GetPurAsn when fetched.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using static CYVIVO.AppRuntime;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 采购入库查询实体类
    /// 注意是：PurAsnCriteria，而非overview
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("采购入库查询实体")]
    public class PurAsnCriteria : AsnCriteria
    {
        public PurAsnCriteria()
        {
            #region //需要特别注意的

            //1.计时/日期时间的必须同时指定DateTimePart和DateRangeType
            //2.其它的可以不指定类型
            ReleaseDate = new DateRange { DateTimePart = DateTimePart.Date, DateRangeType = DateRangeType.Interval };
            // CollectDate gets the same date-part interval setup as ReleaseDate.
            CollectDate = new DateRange { DateTimePart = DateTimePart.Date, DateRangeType = DateRangeType.Interval };

            #endregion
        }

        protected override EntityList Fetch()
        {
            // All filtering is done by GetPurAsn, which receives the whole criteria object.
            return Service.Resolve<AsnController>().GetPurAsn(this);
        }

        [Label("不合格退料")]
        public static readonly Property<UnqualifiedReturn?> UnqualifiedReturnProperty = P<PurAsnCriteria>.Register(e => e.UnqualifiedReturn);
        /// <summary>
        /// 不合格退料
        /// </summary>
        public UnqualifiedReturn? UnqualifiedReturn
        {
            get { return GetProperty(UnqualifiedReturnProperty); }
            set { this.SetProperty(UnqualifiedReturnProperty, value); }
        }

    }
}
