/*
 * Holds the search conditions for finished-goods ASNs: the inherited AsnCriteria conditions plus
 * production department code and name and a serial-number flag. The constructor sets both the
 * release and collect date ranges to today at date precision, so a new criteria object starts with
 * today's date in both. Fetch hands the whole criteria object to AsnController.GetFinAsn and
 * returns that list as it is.
 */
using System;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.WMS.Common;
using CYVIVO.Services;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 成品入库查询实体
    /// </summary>
    [Serializable, QueryEntity, Label("成品入库查询实体")]//QueryEntity 指定为查询实体 即使用CriteriaBase框架取作查询条件
    public class FinAsnCriteria : AsnCriteria
    {
        public FinAsnCriteria()
        {
            this.ReleaseDate = new DateRange();
            this.ReleaseDate.DateTimePart = DateTimePart.Date;
            this.ReleaseDate.DateRangeType = DateRangeType.Today;
            this.CollectDate = new DateRange();
            this.CollectDate.DateTimePart = DateTimePart.Date;
            this.CollectDate.DateRangeType = DateRangeType.Today;
        }
        /// <summary>
        /// 部门编码
        /// </summary>
        [Label("生产部门")]
        public static readonly Property<string> EnterpriseCodeProperty = P<FinAsnCriteria>.Register(e => e.EnterpriseCode);
        public string EnterpriseCode
        {
            get { return GetProperty(EnterpriseCodeProperty); }
            set { this.SetProperty(EnterpriseCodeProperty, value); }
        }
        /// <summary>
        /// 部门名称
        /// </summary>
        [Label("部门名称")]
        public static readonly Property<string> EnterpriseNameProperty = P<FinAsnCriteria>.Register(e => e.EnterpriseName);
        public string EnterpriseName
        {
            get { return GetProperty(EnterpriseNameProperty); }
            set { this.SetProperty(EnterpriseNameProperty, value); }
        }
        /// <summary>
        /// 是否生成序列号
        /// </summary>
        [Label("是否生成序列号")]
        public static readonly Property<IsCreateSn?> IsCreateSnProperty = P<FinAsnCriteria>.Register<IsCreateSn?>(e => e.IsCreateSn);
        /// <summary>
        /// Nullable so the condition can stay unset; how an unset value is treated is up to
        /// GetFinAsn.
        /// </summary>
        public IsCreateSn? IsCreateSn
        {
            get { return GetProperty(IsCreateSnProperty); }
            set { this.SetProperty(IsCreateSnProperty, value); }
        }
        protected override EntityList Fetch()
        {
            // All filtering happens inside GetFinAsn, which receives this object, including the
            // date ranges set in the constructor.
            var finAsnList = AppRuntime.Service.Resolve<AsnController>().GetFinAsn(this);
            return finAsnList;
        }
    }
}
