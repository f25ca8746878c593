/*
 * Holds the query filters for scheduling permissions: an account code, an employee name and an
 * optional user state, each a registered property read through GetProperty and SetProperty. Fetch
 * passes the criteria object itself to SchedulingPermissionController.GetSchedulingPermissionList,
 * which applies the filters, ordering and paging.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using ObjectModel = CYVIVO.ObjectModel;

namespace CYVIVO.APS.SchedulingPermissions
{
    /// <summary>
    /// 排产权限查询对象
    /// </summary>
    [QueryEntity]
    [ObjectModel::Label("排产权限查询")]
    [Serializable]
    public class SchedulingPermissionCriteria : Criteria
    {
        /// <summary>
        /// 账号
        /// </summary>
        [ObjectModel::Label("账号")]
        public static readonly Property<string> CodeProperty = P<SchedulingPermissionCriteria>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }
        /// <summary>
        /// 名称
        /// </summary>
        [ObjectModel::Label("名称")]
        public static readonly Property<string> NameProperty = P<SchedulingPermissionCriteria>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }
        /// <summary>
        /// 状态
        /// </summary>
        [ObjectModel::Label("状态")]
        public static readonly Property<State?> StateProperty = P<SchedulingPermissionCriteria>.Register(e => e.State);
        /// <summary>
        /// Null means no state filter. The controller filters on State only when it has a value.
        /// </summary>
        public State? State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// 取数据
        /// </summary>
        protected override EntityList Fetch()
        {
            // Resolves the controller through AppRuntime.Service instead of creating one, then
            // lets it run the query.
            return AppRuntime.Service.Resolve<SchedulingPermissionController>().GetSchedulingPermissionList(this);
        }
    }
}
