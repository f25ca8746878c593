/*
 * Holds optional filters for listing sync logs: a lower bound on begin time, an upper bound on end
 * time, and a status. Fetch resolves SmomFeishuSyncLogController from AppRuntime.Service and
 * passes this object to GetFeiShuSyncLogData, which adds a Where clause only for each property
 * that is set and orders the results by end time, newest first.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.FeiShu.Trancefer.Category;
using System;

namespace CYVIVO.FeiShu.Trancefer.Log
{
    ///<summary>
    ///上传飞书时间戳查询条件
    ///</summary>
    [Serializable][QueryEntity][Label("上传飞书时间戳查询")]
    public partial class SmomFeishuSyncLogCriteria : Criteria
    {


        ///<summary>
        ///同步开始时间
        ///</summary>
        [Label("同步开始时间")]
         public static readonly Property<DateTime?> SyncBeginTimeProperty = P<SmomFeishuSyncLogCriteria>.Register(e => e.SyncBeginTime);
        /// <summary>
        /// Inclusive lower bound: rows whose SyncBeginTime is on or after this value match.
        /// </summary>
        public DateTime? SyncBeginTime
        {
            get { return GetProperty(SyncBeginTimeProperty); }
            set { SetProperty(SyncBeginTimeProperty,value);}
        }




        ///<summary>
        ///同步结束时间
        ///</summary>
        [Label("同步结束时间")]
         public static readonly Property<DateTime?> SyncEndTimeProperty = P<SmomFeishuSyncLogCriteria>.Register(e => e.SyncEndTime);
        /// <summary>
        /// Inclusive upper bound compared with each log's SyncEndTime.
        /// </summary>
        public DateTime? SyncEndTime
        {
            get { return GetProperty(SyncEndTimeProperty); }
            set { SetProperty(SyncEndTimeProperty,value);}
        }




        ///<summary>
        ///同步状态
        ///</summary>
        [Label("同步状态")]
         public static readonly Property<SyncStatusCategory?> SyncStatusProperty = P<SmomFeishuSyncLogCriteria>.Register(e => e.SyncStatus);
        /// <summary>
        /// When set, only rows whose status equals this value are returned.
        /// </summary>
        public SyncStatusCategory? SyncStatus
        {
            get { return GetProperty(SyncStatusProperty); }
            set { SetProperty(SyncStatusProperty,value);}
        }


        /// <summary>
        /// The controller is resolved on every fetch rather than held in a field.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<SmomFeishuSyncLogController>().GetFeiShuSyncLogData(this);
        }
    }
}
