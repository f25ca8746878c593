/*
 * Defines the stored record of one marked serial number, a child of MarkRecord linked through
 * MarkRecordId as its parent reference. It holds the serial text, mark time, operator name, report
 * state and remark. It also owns a lazily loaded list of MarkReTaskReport rows. MarkSNConfig maps
 * it to the MES_MARK_SN table, widens the SN and remark columns, and leaves the password out of
 * the table so it exists only on the in-memory entity.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.Marks
{
    /// <summary>
    /// 刻标记录序列号
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("刻标记录序列号")]
    public class MarkSN : DataEntity
    {
        #region 属性

        /// <summary>
        /// SN
        /// </summary>
        [MaxLength(100)]
        [Label("SN")]
        public static readonly Property<string> SNProperty = P<MarkSN>.Register(e => e.SN);
        public string SN
        {
            get { return GetProperty(SNProperty); }
            set { this.SetProperty(SNProperty, value); }
        }

        /// <summary>
        /// 刻标时间
        /// </summary>
        [Label("刻标时间")]
        public static readonly Property<DateTime> MarkDateProperty = P<MarkSN>.Register(e => e.MarkDate);
        /// <summary>
        /// MarkController.WriteToMarkSN sets this from DateTime.Now, so it holds server local time.
        /// </summary>
        public DateTime MarkDate
        {
            get { return GetProperty(MarkDateProperty); }
            set { this.SetProperty(MarkDateProperty, value); }
        }

        /// <summary>
        /// 用户
        /// </summary>
        [MaxLength(40)]
        [Label("用户")]
        public static readonly Property<string> UsernameProperty = P<MarkSN>.Register(e => e.Username);
        public string Username
        {
            get { return GetProperty(UsernameProperty); }
            set { this.SetProperty(UsernameProperty, value); }
        }

        /// <summary>
        /// 密码
        /// </summary>
        [Label("密码")]
        public static readonly Property<string> PasswordProperty = P<MarkSN>.Register(e => e.Password);
        /// <summary>
        /// Kept on the entity only; MarkSNConfig excludes it from the table, so a MarkSN loaded
        /// back from the database carries no password.
        /// </summary>
        public string Password
        {
            get { return GetProperty(PasswordProperty); }
            set { this.SetProperty(PasswordProperty, value); }
        }

        /// <summary>
        /// 报工状态
        /// </summary>
        [Label("报工状态")]
        public static readonly Property<TaskReportState> TaskReportStateProperty = P<MarkSN>.Register(e => e.TaskReportState);
        /// <summary>
        /// WriteToMarkSN starts every new serial at TaskReportState.NonReport.
        /// </summary>
        public TaskReportState TaskReportState
        {
            get { return GetProperty(TaskReportStateProperty); }
            set { this.SetProperty(TaskReportStateProperty, value); }
        }

        /// <summary>
        /// 报工备注
        /// </summary>
        [MaxLength(500)]
        [Label("报工备注")]
        public static readonly Property<string> TaskReportRemarkProperty = P<MarkSN>.Register(e => e.TaskReportRemark);
        public string TaskReportRemark
        {
            get { return GetProperty(TaskReportRemarkProperty); }
            set { this.SetProperty(TaskReportRemarkProperty, value); }
        }

        /// <summary>
        /// 刻标记录id
        /// </summary>
        public static readonly IRefIdProperty MarkRecordIdProperty = P<MarkSN>.RegisterRefId(e => e.MarkRecordId, ReferenceType.Parent);
        /// <summary>
        /// As the parent reference, it points to the MarkRecord whose MarkQty was raised when this
        /// serial was written.
        /// </summary>
        public double MarkRecordId
        {
            get { return (double)GetRefId(MarkRecordIdProperty); }
            set { SetRefId(MarkRecordIdProperty, value); }
        }

        /// <summary>
        /// 刻标记录
        /// </summary>
        public static readonly RefEntityProperty<MarkRecord> MarkRecordProperty = P<MarkSN>.RegisterRef(e => e.MarkRecord, MarkRecordIdProperty);
        public MarkRecord MarkRecord
        {
            get { return GetRefEntity(MarkRecordProperty); }
            set { SetRefEntity(MarkRecordProperty, value); }
        }

        /// <summary>
        /// SN和重传记录关系
        /// </summary>
        [Label("SN和重传记录关系")]
        public static readonly ListProperty<EntityList<MarkReTaskReport>> MarkReTaskReportListProperty = P<MarkSN>.RegisterList(e => e.MarkReTaskReportList);
        public EntityList<MarkReTaskReport> MarkReTaskReportList
        {
            // Loaded on first access, not together with the serial.
            get { return GetLazyList(MarkReTaskReportListProperty); }
        }

        #endregion
    }

    internal class MarkSNConfig : EntityConfig<MarkSN>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every registered property first, so the column length and
            // exclusion settings that follow override that default mapping.
            Meta.MapTable("MES_MARK_SN").MapAllProperties();
          // These lengths are set on the database column metadata, separately from the MaxLength
          // attributes on the properties.
          Meta.Property(MarkSN.SNProperty).ColumnMeta.HasLength(200);
			Meta.Property(MarkSN.TaskReportRemarkProperty).ColumnMeta.HasLength(1000);
            //密码不映射到数据库
            Meta.Property(MarkSN.PasswordProperty).DontMapColumn();
            Meta.EnablePhantoms();        
        }
    }
}
