/*
 * Defines a program file record stored in the PROGRAM_FILE table, with the file Id returned by the
 * ISO system, a download status and two lazily loaded child lists (details and operation records).
 * All values live in properties registered with the framework and are read and written through
 * GetProperty and SetProperty. The constructor puts the status in a known starting value.
 * ProgramfileConfig supplies the table mapping.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.Util;
using System;
using System.Transactions;
using CYVIVO.Defects;
using CYVIVO.Commom;
using CYVIVO.Domain;

namespace CYVIVO.MES.Programfiles
{
    /// <summary>
    /// 程序文件表
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("程序文件表")]
    public class Programfile : DataEntity
    {
         /// <summary>
         /// A new record starts as not downloaded, so the status never has to be set before the
         /// first save.
         /// </summary>
         public Programfile()
        {
            // The assignment goes through the property setter and so through SetProperty, like any
            // later change.
            this.DownloadStatus = DownloadStatus.NotDownloaded;
        }

        /// <summary>
        /// 文件id属性
        /// </summary>
        [Label("ISO系统文件Id")]
        public static readonly Property<string> SystemfileIdProperty = P<Programfile>.Register(e => e.SystemfileId);

        /// <summary>
        /// ISO系统返回的文件Id
        /// </summary>
        public string SystemfileId
        {
            get { return this.GetProperty(SystemfileIdProperty); }
            set
            {
                this.SetProperty(SystemfileIdProperty, value);
            }
        }

        /// <summary>
        /// 下载状态属性
        /// </summary>
        [Label("程序下载状态")]
        public static readonly Property<DownloadStatus> DownloadStatusProperty = P<Programfile>.Register(e => e.DownloadStatus);

        /// <summary>
        /// 下载状态
        /// </summary>
        public DownloadStatus DownloadStatus
        {
            get { return this.GetProperty(DownloadStatusProperty); }
            set
            {
                this.SetProperty(DownloadStatusProperty, value);
            }
        }

        /// <summary>
        /// 明细列表属性
        /// </summary>
        [Label("明细列表")]
        public static readonly ListProperty<EntityList<ProgramfileDetail>> ProgramfileDetailListProperty =
            P<Programfile>.RegisterList(o => o.ProgramfileDetailList);

        /// <summary>
        /// 明细列表
        /// </summary>
        public EntityList<ProgramfileDetail> ProgramfileDetailList
        {
            get
            {
                // The detail list is fetched through the registered list property the first time
                // it is read. There is no setter, so callers change the list's contents rather
                // than replacing it.
                return GetLazyList(ProgramfileDetailListProperty);
            }
        }

        /// <summary>
        /// 程序文件操作记录列表属性
        /// </summary>
        [Label("程序文件操作记录列表")]
        public static readonly ListProperty<EntityList<ProgramfileRecord>> ProgramfileRecordListProperty =
            P<Programfile>.RegisterList(o => o.ProgramfileRecordList);

        /// <summary>
        /// 程序文件操作记录列表
        /// </summary>
        public EntityList<ProgramfileRecord> ProgramfileRecordList
        {
            get
            {
                // Operation records load the same lazy way as the details and likewise can only be
                // changed in place.
                return GetLazyList(ProgramfileRecordListProperty);
            }
        }
    }
    
    /// <summary>
    /// Gives the framework the storage metadata for Programfile; it runs through ConfigMeta and has
    /// no members of its own.
    /// </summary>
    internal class ProgramfileConfig : EntityConfig<Programfile>
    {
        protected override void ConfigMeta()
        {
            // Every registered property, including SystemfileId and DownloadStatus, is mapped onto
            // the PROGRAM_FILE table.
            Meta.MapTable("PROGRAM_FILE").MapAllProperties();
            // Turns on the framework's phantom option for this entity, the same setting
            // RegisterInfoLogConfig uses.
            Meta.EnablePhantoms();
        }
    }
}
