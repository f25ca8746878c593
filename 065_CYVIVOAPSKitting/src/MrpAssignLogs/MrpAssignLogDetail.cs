/*
 * Defines one step record of an MRP run, mapped to APS_MRP_LOG_DTL. Each record holds its place in
 * the run, the message shown, the step duration and a strong reference to its MrpAssignLog header.
 * MrpAssignLogHandle creates these records in sequence and saves each one as soon as it is built.
 * The handle uses LogType to tell the record that begins a step from the one that ends it.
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
    [RootEntity]
    [Serializable]
    [Label("MRP计划日志明细")]
    public class MrpAssignLogDetail : DataEntity
    {
        /// <summary>
        /// Numbered from 1 within one handle, taken from the handle's in-memory count of details
        /// plus one.
        /// </summary>
        [Label("序号")]
        public static readonly Property<int> SeqProperty = P<MrpAssignLogDetail>.Register(e => e.Seq);
        public int Seq
        {
            get { return GetProperty(SeqProperty); }
            set { SetProperty(SeqProperty, value); }
        }

        [Label("进程信息")]
        public static readonly Property<string> ProcessNewsProperty = P<MrpAssignLogDetail>.Register(e => e.ProcessNews);
        public string ProcessNews
        {
            get { return GetProperty(ProcessNewsProperty); }
            set { SetProperty(ProcessNewsProperty, value); }
        }

        /// <summary>
        /// Seconds between this row's CreateDate and the CreateDate of the latest earlier row with
        /// the same LogType in the same handle. It stays 0 on a row that opens a step.
        /// </summary>
        [Label("计算时长")]
        public static readonly Property<double> ComputeDurationProperty = P<MrpAssignLogDetail>.Register(e => e.ComputeDuration);
        public double ComputeDuration
        {
            get { return GetProperty(ComputeDurationProperty); }
            set { SetProperty(ComputeDurationProperty, value); }
        }

        /// <summary>
        /// Set by the handle from the current header's Id before the detail is saved, so the header
        /// must already exist.
        /// </summary>
        public static readonly IRefIdProperty MrpAssignLogIdProperty = P<MrpAssignLogDetail>.RegisterRefId(e => e.MrpAssignLogId, ReferenceType.Strong);
        public double MrpAssignLogId
        {
            get { return (double)GetRefId(MrpAssignLogIdProperty); }
            set { SetRefId(MrpAssignLogIdProperty, value); }
        }

        public static readonly RefEntityProperty<MrpAssignLog> MrpAssignLogProperty = P<MrpAssignLogDetail>.RegisterRef(e => e.MrpAssignLog, MrpAssignLogIdProperty);
        public MrpAssignLog MrpAssignLog
        {
            get { return GetRefEntity(MrpAssignLogProperty); }
            set { SetRefEntity(MrpAssignLogProperty, value); }
        }

        /// <summary>
        /// Lives only in memory, because the configuration below gives it no column. A detail read
        /// back from the database therefore does not carry the value it had when it was written.
        /// </summary>
        public static readonly Property<MrpAssignLogType> LogTypeProperty = P<MrpAssignLogDetail>.Register(e => e.LogType);
        public MrpAssignLogType LogType
        {
            get { return GetProperty(LogTypeProperty); }
            set { SetProperty(LogTypeProperty, value); }
        }
    }

    class MrpAssignLogDetailConfig : EntityConfig<MrpAssignLogDetail>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("APS_MRP_LOG_DTL").MapAllProperties();
            this.Meta.Property(MrpAssignLogDetail.LogTypeProperty).DontMapColumn();
            this.Meta.EnablePhantoms();
        }
    }
}
