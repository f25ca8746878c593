/*
 * Query object for control-plan detail rows: it carries an optional process-code filter and the
 * parent plan id. Its Fetch resolves QualityControlPlanService and passes itself and its paging
 * info to GetDetailList, which forwards to QualityControlPlanDetailDao.GetList.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Common.Configs;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Security;
using CYVIVO.Common;
using CYVIVO.Core.Common;
using CYVIVO.Core.Common.Dao;
using CYVIVO.Core.Common.Service;
using CYVIVO.FMEA.QualityControlPlans;

namespace CYVIVO.FMEA.QualityControlPlans
{
    [Serializable]
    [QueryEntity]
    [Label("控制计划明细查询实体")]
    public class QualityControlPlanDetailCriteria : Criteria
    {
        /// <summary>
        /// 过程编号
        /// </summary>
        [Label("过程编号")]
        public static readonly Property<string> ProcessCodeProperty = P<QualityControlPlanDetailCriteria>.Register(e => e.ProcessCode);
        public string ProcessCode
        {
            get { return GetProperty(ProcessCodeProperty); }
            set { SetProperty(ProcessCodeProperty, value); }
        }

        /// <summary>
        /// 控制计划
        /// </summary>
        [Label("控制计划")]
        public static readonly Property<double> QualityControlPlanIdProperty = P<QualityControlPlanDetailCriteria>.Register(e => e.QualityControlPlanId);
        /// <summary>
        /// A plain double, not nullable, so an unset criteria carries 0 and the DAO then matches
        /// only rows whose plan id equals 0.
        /// </summary>
        public double QualityControlPlanId
        {
            get { return GetProperty(QualityControlPlanIdProperty); }
            set { SetProperty(QualityControlPlanIdProperty, value); }
        }

        /// <summary>
        /// Resolves the service from the runtime container on each call rather than holding a
        /// reference to it.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<QualityControlPlanService>().GetDetailList(this, this.PagingInfo);
        }
    }

}
