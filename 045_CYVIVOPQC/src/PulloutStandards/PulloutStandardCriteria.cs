/*
 * Query object for pullout standards carrying one filter, Model. Its Fetch resolves
 * PulloutStandardController from AppRuntime.Service and returns GetList(this), so Model drives the
 * substring filter and PagingInfo drives the paging.
 */
using System;

using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Services;


namespace CYVIVO.PQC.PulloutStandards
{
    /// <summary>
    ///拔脱力标准查询实体
    /// </summary>
    [Serializable]
    [Label("拔脱力标准查询实体")]
    [QueryEntity]
    public class PulloutStandardCriteria : Criteria
    {
        /// <summary>
        /// 型号
        /// </summary>
        [Label("型号")]
        public static readonly Property<string> ModelProperty = P<PulloutStandardCriteria>.Register(e => e.Model);

        /// <summary>
        /// 型号
        /// </summary>
        public string Model
        {
            get { return GetProperty(ModelProperty); }
            set { SetProperty(ModelProperty, value); }
        }

        /// <summary>
        /// 数据检索
        /// </summary>
        protected override EntityList Fetch()
        {
            // The controller is resolved afresh on each Fetch call; no controller reference is
            // kept on this serializable object.
            var controller = AppRuntime.Service.Resolve<PulloutStandardController>();

            return controller.GetList(this);
        }
    }
}
