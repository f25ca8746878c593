/*
 * Holds the search conditions for outsourced material return ASNs, adding department, ERP
 * sub-warehouse and creator-name filters to the inherited ASN criteria. The constructor presets
 * the order type and both date filters. Fetch hands the whole criteria object to the ASN
 * controller, which returns the matching list.
 */
using System;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Services;

namespace CYVIVO.WMS.Receipt
{
    [Label("外协退料查询实体")]
    [QueryEntity, Serializable]
    public class OutRetAsnCriteria : AsnCriteria
    {
        /// <summary>
        /// 部门编码
        /// </summary>
        [Label("生产部门")]
        public static readonly Property<string> EnterpriseCodeProperty = P<OutRetAsnCriteria>.Register(e => e.EnterpriseCode);
        /// <summary>
		/// 部门名称
		/// </summary>
        [Label("部门名称")]
        public static readonly Property<string> EnterpriseNameProperty = P<OutRetAsnCriteria>.Register(e => e.EnterpriseName);
        /// <summary>
        /// Erp目标子库
        /// </summary>
        [Label("ERP子库")]
        public static readonly Property<string> ToErpWarehouseNameProperty = P<OutRetAsnCriteria>.Register(e => e.ToErpWarehouseName);

        /// <summary>
        /// 创建人名称
        /// </summary>
        [Label("创建人")]
        public static readonly Property<string> CreateByNameProperty = P<OutRetAsnCriteria>.Register(e => e.CreateByName);
        /// <summary>
        /// Both ranges default to today and compare by date only, so a new search starts limited to
        /// today's release and collect dates; OrderType is fixed to OutRet so the inherited
        /// criteria cover only this order type.
        /// </summary>
        public OutRetAsnCriteria()
        {
            this.ReleaseDate = new DateRange();
            this.ReleaseDate.DateTimePart = DateTimePart.Date;
            this.ReleaseDate.DateRangeType = DateRangeType.Today;
            this.CollectDate = new DateRange();
            this.CollectDate.DateTimePart = DateTimePart.Date;
            this.CollectDate.DateRangeType = DateRangeType.Today;
            this.OrderType = CYVIVO.Core.Enums.OrderType.OutRet;
        }

        public string EnterpriseCode
        {
            get { return GetProperty(EnterpriseCodeProperty); }
            set { SetProperty(EnterpriseCodeProperty, value); }
        }
        public string EnterpriseName
        {
            get { return GetProperty(EnterpriseNameProperty); }
            set { SetProperty(EnterpriseNameProperty, value); }
        }
        public string ToErpWarehouseName
        {
            get { return GetProperty(ToErpWarehouseNameProperty); }
            set { SetProperty(ToErpWarehouseNameProperty, value); }
        }
        /// <summary>
        /// 制单人姓名
        /// </summary>
        public string CreateByName
        {
            get { return GetProperty(CreateByNameProperty); }
            set { SetProperty(CreateByNameProperty, value); }
        }

        protected override EntityList Fetch()
        {
            // Passes this instance, so every property set on it, including the constructor
            // defaults, reaches GetOutRetAsn.
            return AppRuntime.Service.Resolve<AsnController>().GetOutRetAsn(this);
        }
    }
}
