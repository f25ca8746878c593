/*
 * Holds the search conditions for customer-supplied receipts and adds a customer code filter to
 * the inherited AsnCriteria fields. Its constructor presets the inherited date ranges and order
 * type, so a new query starts already narrowed.
 */
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 客供入库查询实体
    /// </summary>
    [QueryEntity]
    [Label("客供入库查询实体")]
    [Serializable]
    public partial class CustAsnCriteria : AsnCriteria
    {
        #region 属性
        [Label("客户编码")]
        public static readonly Property<string> CustomerCodeProperty = P<CustAsnCriteria>.Register(e => e.CustomerCode);
        public string CustomerCode
        {
            get { return GetProperty(CustomerCodeProperty); }
            set { this.SetProperty(CustomerCodeProperty, value); }
        }
        #endregion
        #region 构造函数
        /// <summary>
        /// Both date ranges default to the current week, compared by date only. OrderType is set to
        /// CustomerLoanAsn. These values stay unless a caller overwrites them.
        /// </summary>
        public CustAsnCriteria()
        {
            this.ReleaseDate = new DateRange { DateTimePart = DateTimePart.Date, DateRangeType = DateRangeType.CurrentWeek };
            this.CollectDate = new DateRange { DateTimePart = DateTimePart.Date, DateRangeType = DateRangeType.CurrentWeek };
            this.OrderType = CYVIVO.Core.Enums.OrderType.CustomerLoanAsn;
        }
        #endregion
        #region 方法
        #region 检索
        #endregion
        #endregion
    }
}
