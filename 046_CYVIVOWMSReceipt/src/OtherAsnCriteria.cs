/*
 * Query object for other receipt notices. It extends AsnCriteria with a department code and name,
 * presets date ranges and order type in its constructor, and hands the whole criteria object to
 * AsnController.GetOtherAsn when fetched.
 */
using System;
using CYVIVO;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.ObjectModel.Validation;
using CYVIVO.Domain;
using CYVIVO.Log;
using CYVIVO.MetaModel;


using CYVIVO.Core;
using CYVIVO.Items;
using System.Linq.Expressions;
using CYVIVO.Core.Enums;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 其他入库单查询对象
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("生产退料查询实体")]
    public class OtherAsnCriteria : AsnCriteria
    {
        /// <summary>
        /// By default, ReleaseDate and CollectDate each span a month at day precision, and
        /// OrderType starts as Production. A caller can overwrite any of these before fetching.
        /// </summary>
        public OtherAsnCriteria()
        {
            ReleaseDate = new DateRange { DateTimePart = DateTimePart.Day, DateRangeType = DateRangeType.Month };
            CollectDate = new DateRange { DateTimePart = DateTimePart.Day, DateRangeType = DateRangeType.Month };
            OrderType = CYVIVO.Core.Enums.OrderType.Production;
        }

        #region 属性

        /// <summary>
        /// 生产部门
        /// </summary>
        [Label("生产部门")]
        public static readonly Property<string> EnterpriseCodeProperty = P<OtherAsnCriteria>.Register(e => e.EnterpriseCode);
        public string EnterpriseCode
        {
            get { return GetProperty(EnterpriseCodeProperty); }
            set { SetProperty(EnterpriseCodeProperty, value); }
        }
        [Label("部门名称")]
        public static readonly Property<string> EnterpriseNameProperty = P<OtherAsnCriteria>.Register(e => e.EnterpriseName);
        public string EnterpriseName
        {
            get { return GetProperty(EnterpriseNameProperty); }
            set { SetProperty(EnterpriseNameProperty, value); }
        }
        #endregion

        /// <summary>
        /// The controller is resolved from the application service container on each fetch.
        /// Filtering is left to GetOtherAsn, which receives this criteria object with all its
        /// values.
        /// </summary>
        protected override EntityList Fetch()
        {
            var controller = CYVIVO.AppRuntime.Service.Resolve<AsnController>();
            return controller.GetOtherAsn(this);
        }
    }
}
