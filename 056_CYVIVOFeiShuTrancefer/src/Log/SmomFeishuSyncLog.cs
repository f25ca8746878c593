/*
 * Stores one sync run per config as a persisted root entity: config id, begin and end time,
 * status, row count, message and view name. SmomFeishuSyncLogController creates a row with a begin
 * time and Running status, then fills in the end time, status, count and view name when the run
 * finishes. ConfigId is a plain nullable decimal rather than a reference, so no config entity is
 * loaded through it.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.FeiShu.Trancefer.Category;
using System;

namespace CYVIVO.FeiShu.Trancefer.Log
{
    ///<summary>
    ///SMOM回传飞书多维表格同步日志表
    ///</summary>
    [Serializable][RootEntity][Label("SMOM回传飞书多维表格同步日志表")][CriteriaQuery]
    public partial class SmomFeishuSyncLog : DataEntity
    {
        ///<summary>
        ///配置ID
        ///</summary>
        [Label("配置ID")]
         public static readonly Property<decimal?> ConfigIdProperty = P<SmomFeishuSyncLog>.Register(e => e.ConfigId);
        /// <summary>
        /// Nullable decimal. The controller takes long or double ids and casts them, for example
        /// comparing (decimal)configId in getLastSyncSuccessTime.
        /// </summary>
        public decimal? ConfigId
        {
            get { return GetProperty(ConfigIdProperty); }
            set { SetProperty(ConfigIdProperty,value);}
        }




        ///<summary>
        ///同步开始时间
        ///</summary>
        [Label("同步开始时间")]
         public static readonly Property<DateTime?> SyncBeginTimeProperty = P<SmomFeishuSyncLog>.Register(e => e.SyncBeginTime);
        public DateTime? SyncBeginTime
        {
            get { return GetProperty(SyncBeginTimeProperty); }
            set { SetProperty(SyncBeginTimeProperty,value);}
        }




        ///<summary>
        ///同步结束时间
        ///</summary>
        [Label("同步结束时间")]
         public static readonly Property<DateTime?> SyncEndTimeProperty = P<SmomFeishuSyncLog>.Register(e => e.SyncEndTime);
        /// <summary>
        /// Stays null while the run is Running. getLastSyncSuccessTime skips rows where it is null.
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
         public static readonly Property<SyncStatusCategory?> SyncStatusProperty = P<SmomFeishuSyncLog>.Register(e => e.SyncStatus);
        /// <summary>
        /// Nullable so that criteria queries can filter on it. New rows are saved with
        /// SyncStatusCategory.Running.
        /// </summary>
        public SyncStatusCategory? SyncStatus
        {
            get { return GetProperty(SyncStatusProperty); }
            set { SetProperty(SyncStatusProperty,value);}
        }




        ///<summary>
        ///同步数据量
        ///</summary>
        [Label("同步数据量")]
         public static readonly Property<decimal?> SyncCountProperty = P<SmomFeishuSyncLog>.Register(e => e.SyncCount);
        /// <summary>
        /// Set only by UpdateSyncMainLog, so it stays null for a run that never finished.
        /// </summary>
        public decimal? SyncCount
        {
            get { return GetProperty(SyncCountProperty); }
            set { SetProperty(SyncCountProperty,value);}
        }




        ///<summary>
        ///提示信息
        ///</summary>
        [Label("提示信息")]
         public static readonly Property<string> ErrorMsgProperty = P<SmomFeishuSyncLog>.Register(e => e.ErrorMsg);
        /// <summary>
        /// Overwritten only when UpdateSyncMainLog gets a non-empty message; a null or empty
        /// message keeps the earlier value.
        /// </summary>
        public string ErrorMsg
        {
            get { return GetProperty(ErrorMsgProperty); }
            set { SetProperty(ErrorMsgProperty,value);}
        }




        ///<summary>
        ///视图名称
        ///</summary>
        [Label("视图名称")]
         public static readonly Property<string> ViewNameProperty = P<SmomFeishuSyncLog>.Register(e => e.ViewName);
        /// <summary>
        /// Used as the lookup key by GetNewsSyncLogByViewName.
        /// </summary>
        public string ViewName
        {
            get { return GetProperty(ViewNameProperty); }
            set { SetProperty(ViewNameProperty,value);}
        }




    }

}
