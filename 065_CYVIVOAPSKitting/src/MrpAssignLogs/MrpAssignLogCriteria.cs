/*
 * Holds the search form for MRP log headers: an AssignTime date range and a name fragment. When
 * the framework fetches it, Fetch resolves MrpAssignLogService and passes itself down to
 * MrpAssignLogDao.QueryAssignLogDatas. That query reads these two fields plus the inherited sort
 * and paging settings.
 */
using System;
using System.ComponentModel.DataAnnotations;
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.APS.Kitting.MrpAssignLogs.Services;

namespace CYVIVO.APS.Kitting.MrpAssignLogs
{
    [QueryEntity]
    [Serializable]
    [Label("mrp分配日志查询条件")]
    public class MrpAssignLogCriteria : Criteria
    {
        [Label("展算时间")]
        public static readonly Property<DateRange> AssignTimeProperty = P<MrpAssignLogCriteria>.Register(e => e.AssignTime);
        /// <summary>
        /// Either bound of the range may be null, and the DAO adds only the bounds that have a
        /// value.
        /// </summary>
        public DateRange AssignTime
        {
            get { return GetProperty(AssignTimeProperty); }
            set { SetProperty(AssignTimeProperty, value); }
        }

        /// <summary>
        /// Matched as a substring of MrpAssignLog.AssignName, and ignored when null or empty.
        /// </summary>
        [Label("分配方案名称")]
        public static readonly Property<string> AssignNameProperty = P<MrpAssignLogCriteria>.Register(e => e.AssignName);
        public string AssignName
        {
            get { return GetProperty(AssignNameProperty); }
            set { SetProperty(AssignNameProperty, value); }
        }

        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<MrpAssignLogService>().QueryAssignLogDatas(this);
        }
    }
}
