/*
 * Query entity for sales-return ASNs. It starts with release and collect date ranges set to the
 * Time part and the Custom range type, and fixes the order type to ReturnAsn. It adds customer
 * code and name filters, then hands itself to AsnController.GetSaleRetAsn to fetch the result
 * list.
 */
using System;
using CYVIVO.Core;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;

namespace CYVIVO.WMS.Receipt
{

    /// <summary>
    /// 销售退货查询实体
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("销售退货查询实体")]
    public class SaleRetAsnCriteria : AsnCriteria
    {
        public SaleRetAsnCriteria()
        {
            this.ReleaseDate = new DateRange() { DateTimePart = DateTimePart.Time, DateRangeType = DateRangeType.Custom };
            this.CollectDate = new DateRange() { DateTimePart = DateTimePart.Time, DateRangeType = DateRangeType.Custom };
            // Set in the constructor, so each new criteria object targets the ReturnAsn order type
            // before any filter is applied.
            this.OrderType = CYVIVO.Core.Enums.OrderType.ReturnAsn;
        }

        /// <summary>
        /// 客户编码
        /// </summary> 
        [Label("客户编码")]
        public static readonly Property<string> CustomerCodeProperty = P<SaleRetAsnCriteria>.Register(e => e.CustomerCode);
        /// <summary>
        ///客户编码
        /// </summary>
        public string CustomerCode
        {
            get
            {
                return this.GetProperty(CustomerCodeProperty);
            }
            set
            {
                this.SetProperty(CustomerCodeProperty, value);
            }
        }

        /// <summary>
        /// 客户名称
        /// </summary>    
        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<SaleRetAsnCriteria>.Register(e => e.CustomerName);
        /// <summary>
        /// 客户名称
        /// </summary>
        public string CustomerName
        {
            get
            {
                return GetProperty(CustomerNameProperty);
            }
            set
            {
                SetProperty(CustomerNameProperty, value);
            }
        }

        protected override EntityList Fetch()
        {
            // The whole criteria object, including the inherited AsnCriteria filters, is passed to
            // the controller, which builds the list.
            return this.Service<AsnController>().GetSaleRetAsn(this);
        }
    }


}
