/*
 * Child entity of AlertManage recording one push made for an alert episode: the parameters sent,
 * the level at that time, and the severity-to-push-plug setting used. It links to its parent
 * through AlertManageId, registered as a Parent reference, and is added through
 * AlertManage.AlertPushRecordList. When the episode closes automatically, AlertManageController
 * reads these records back. It uses SeveritySysPlug.PushPlugId to choose the sender and passes
 * SendParam to that sender's onAutoCancel.
 */
using CYVIVO.Common.Alert;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.Alert.AlertManages
{
    /// <summary>
    /// 预警推送记录
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("预警推送记录")]
    public class AlertPushRecord : CYVIVO.Domain.DataEntity
    {
        /// <summary>
        /// 推送参数
        /// </summary>
        [MaxLength(4000)]
        [Label("推送参数")]
        public static readonly Property<string> SendParamProperty = P<AlertPushRecord>.Register(e => e.SendParam);

        /// <summary>
        /// Stored as given and passed back unchanged to the sender's onAutoCancel on automatic
        /// close; the 4000 limit matches the column length set in AlertPushRecordConfig.
        /// </summary>
        public string SendParam
        {
            get { return GetProperty(SendParamProperty); }
            set { SetProperty(SendParamProperty, value); }
        }

        /// <summary>
        /// 预警等级
        /// </summary>
        [Label("预警等级")]
        public static readonly Property<AlertLevel> AlertLevelProperty = P<AlertPushRecord>.Register(e => e.AlertLevel);

        public AlertLevel AlertLevel
        {
            get { return GetProperty(AlertLevelProperty); }
            set { SetProperty(AlertLevelProperty, value); }
        }

        /// <summary>
        /// 预警严重等级-推送方式ID
        /// </summary>
        public static readonly IRefIdProperty SeveritySysPlugIdProperty = P<AlertPushRecord>.RegisterRefId<double>(e => e.SeveritySysPlugId, ReferenceType.Normal);

        /// <summary>
        /// Normal reference Id to the SeveritySysPlug used for this push; the automatic-close loop
        /// reads PushPlugId through it to find the sender.
        /// </summary>
        public double SeveritySysPlugId
        {
            get { return GetRefId(SeveritySysPlugIdProperty); }
            set { SetRefId(SeveritySysPlugIdProperty, value); }
        }

        /// <summary>
        /// 预警严重等级-推送方式
        /// </summary>
        public static readonly RefEntityProperty<SeveritySysPlug> SeveritySysPlugProperty = P<AlertPushRecord>.RegisterRef(e => e.SeveritySysPlug, SeveritySysPlugIdProperty);

        public SeveritySysPlug SeveritySysPlug
        {
            get { return GetRefEntity(SeveritySysPlugProperty); }
            set { SetRefEntity(SeveritySysPlugProperty, value); }
        }

        /// <summary>
        /// 预警管理资料
        /// </summary>
        public static readonly IRefIdProperty AlertManageIdProperty = P<AlertPushRecord>.RegisterRefId<double>(e => e.AlertManageId, ReferenceType.Parent);

        /// <summary>
        /// Parent reference to the owning AlertManage; GetPushRecords in the controller queries by
        /// this Id.
        /// </summary>
        public double AlertManageId
        {
            get { return GetRefId(AlertManageIdProperty); }
            set { SetRefId(AlertManageIdProperty, value); }
        }

        /// <summary>
        /// 预警管理
        /// </summary>
        public static readonly RefEntityProperty<AlertManage> AlertManageProperty = P<AlertPushRecord>.RegisterRef(e => e.AlertManage, AlertManageIdProperty);

        public AlertManage AlertManage
        {
            get { return GetRefEntity(AlertManageProperty); }
            set { SetRefEntity(AlertManageProperty, value); }
        }
        /// <summary>
        /// 推送名称
        /// </summary>
        [Label("推送名称")]
        public static readonly Property<string> PlugNameProperty = P<AlertPushRecord>.RegisterView(e => e.PlugName, p => p.SeveritySysPlug.PushPlug.Name);

        /// <summary>
        /// 推送模块名称
        /// </summary>
        public string PlugName
        {
            // Read-only view of SeveritySysPlug.PushPlug.Name, two references away from this
            // record; it has no setter.
            get { return this.GetProperty(PlugNameProperty); }
        }
    }
}
