/*
 * Child entity of AlertManage holding one history entry of an alert episode: when it happened, the
 * measured value and level, and an optional remark. It links to its parent through AlertManageId,
 * a Parent reference. AlertManageController adds entries through AlertManage.Details: one on
 * creation, one on each level change, and one on automatic close.
 */
using CYVIVO.Common.Alert;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.Alert.AlertManages
{
    /// <summary>
    /// 预警操作记录
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("预警管理记录")]
    public class AlertRecord : DataEntity
    {
        /// <summary>
        /// 预警时间
        /// 在预警过程中的每一次监测时间
        /// </summary>
        [Label("预警时间")]
        public static readonly Property<DateTime> AlertTimeProperty = P<AlertRecord>.Register(e => e.AlertTime);

        /// <summary>
        /// Taken from the controller's timestamp; the entry written on creation shares its value
        /// with FirstAlertTime and LastAlertTime.
        /// </summary>
        public DateTime AlertTime
        {
            get { return GetProperty(AlertTimeProperty); }
            set { SetProperty(AlertTimeProperty, value); }
        }
        /// <summary>
        /// 预警值
        /// </summary>
        [Label("预警值")]
        public static readonly Property<decimal?> AlertValueProperty = P<AlertRecord>.Register(e => e.AlertValue);

        /// <summary>
        /// Nullable: the controller stores null whenever it received no AlertResultBase.
        /// </summary>
        public decimal? AlertValue
        {
            get { return GetProperty(AlertValueProperty); }
            set { SetProperty(AlertValueProperty, value); }
        }
        /// <summary>
        /// 预警等级
        /// </summary>
        [Label("预警等级")]
        public static readonly Property<AlertLevel?> AlertLevelProperty = P<AlertRecord>.Register(e => e.AlertLevel);

        /// <summary>
        /// Nullable because the automatic-close entry takes its level from a Severity that may be
        /// null.
        /// </summary>
        public AlertLevel? AlertLevel
        {
            get { return GetProperty(AlertLevelProperty); }
            set { SetProperty(AlertLevelProperty, value); }
        }

        /// <summary>
        /// 预警管理ID
        /// </summary>
        public static readonly IRefIdProperty AlertManageIdProperty = P<AlertRecord>.RegisterRefId<double>(e => e.AlertManageId, ReferenceType.Parent);

        /// <summary>
        /// Parent reference linking the entry to the AlertManage whose Details list holds it.
        /// </summary>
        public double AlertManageId
        {
            get { return GetRefId(AlertManageIdProperty); }
            set { SetRefId(AlertManageIdProperty, value); }
        }

        /// <summary>
        /// 预警管理
        /// </summary>
        public static readonly RefEntityProperty<AlertManage> AlertManageProperty = P<AlertRecord>.RegisterRef(e => e.AlertManage, AlertManageIdProperty);

        public AlertManage AlertManage
        {
            get { return GetRefEntity(AlertManageProperty); }
            set { SetRefEntity(AlertManageProperty, value); }
        }
        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<AlertRecord>.Register(e => e.Remark);

        /// <summary>
        /// The automatic-close entry sets this to a localized text; entries written by
        /// SyncAlertManage leave it unset.
        /// </summary>
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }
    }
}
