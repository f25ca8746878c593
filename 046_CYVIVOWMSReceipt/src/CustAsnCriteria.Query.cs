/*
 * Extends the ASN query criteria with a department code, a department name and an optional
 * serial-number-generation flag, and routes fetching for these criteria to a controller. When the
 * framework runs the query, Fetch resolves AsnController and passes this whole object to
 * GetCustAsn. Filtering on the added fields therefore happens in that controller, not in this
 * class.
 */
using System;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.WMS.Common;
using CYVIVO.Services;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 客供入库查询实体
    /// </summary>
    [ConditionQueryType(typeof(CustAsnCriteria))]//QueryEntity 指定为查询实体 即使用CriteriaBase框架取作查询条件
    public partial class CustAsnCriteria : AsnCriteria
    {
        /// <summary>
        /// 部门编码
        /// </summary>
        [Label("生产部门")]
        public static readonly Property<string> EnterpriseCodeProperty = P<CustAsnCriteria>.Register(e => e.EnterpriseCode);
        public string EnterpriseCode
        {
            get { return GetProperty(EnterpriseCodeProperty); }
            set { this.SetProperty(EnterpriseCodeProperty, value); }
        }
        /// <summary>
        /// 部门名称
        /// </summary>
        [Label("部门名称")]
        public static readonly Property<string> EnterpriseNameProperty = P<CustAsnCriteria>.Register(e => e.EnterpriseName);
        public string EnterpriseName
        {
            get { return GetProperty(EnterpriseNameProperty); }
            set { this.SetProperty(EnterpriseNameProperty, value); }
        }
        /// <summary>
        /// 是否生成序列号
        /// </summary>
        [Label("是否生成序列号")]
        public static readonly Property<IsCreateSn?> IsCreateSnProperty = P<CustAsnCriteria>.Register<IsCreateSn?>(e => e.IsCreateSn);
        /// <summary>
        /// Nullable, so the criteria can carry no value for this flag, which is distinct from every
        /// enum value.
        /// </summary>
        public IsCreateSn? IsCreateSn
        {
            get { return GetProperty(IsCreateSnProperty); }
            set { this.SetProperty(IsCreateSnProperty, value); }
        }
        /// <summary>
        /// Results come from the AsnController custom-supplied query, which receives this criteria
        /// object.
        /// </summary>
        protected override EntityList Fetch()
        {
            // The controller is resolved from the runtime service container on every fetch rather
            // than kept in a field.
            var finAsnList = AppRuntime.Service.Resolve<AsnController>().GetCustAsn(this);
            return finAsnList;
        }
    }
}
