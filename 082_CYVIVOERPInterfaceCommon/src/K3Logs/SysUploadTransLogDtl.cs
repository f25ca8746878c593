/*
 * Stores one validation message and one processing message as a child row of a SysUploadTransLog.
 * The parent link is kept in two forms: SysUploadTransLogIdProperty holds the raw id, and
 * SysUploadTransLogProperty is registered on top of it, so reading or writing either property goes
 * through the same reference.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.ERPInterface.Common.K3Logs
{
    /// <summary>
    /// 接口上传日志明细：一次上传中校验与处理的消息
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("事务上传记录明细")]
    public class SysUploadTransLogDtl : DataEntity
    {
        /// <summary>
        /// 所属上传日志
        /// </summary>
        public static readonly IRefIdProperty SysUploadTransLogIdProperty = P<SysUploadTransLogDtl>.RegisterRefId(e => e.SysUploadTransLogId, ReferenceType.Parent);

        /// <summary>
        /// 所属上传日志Id
        /// </summary>
        public double SysUploadTransLogId
        {
            // The id is a non-nullable double read through GetRefId, so the parent link is
            // modelled as required, unlike the nullable link UploadTransaction uses.
            get { return GetRefId(SysUploadTransLogIdProperty); }
            set { SetRefId(SysUploadTransLogIdProperty, value); }
        }

        /// <summary>
        /// Must stay below SysUploadTransLogIdProperty because static readonly fields initialise in
        /// textual order; moving this line up would hand RegisterRef a null id property.
        /// </summary>
        public static readonly RefEntityProperty<SysUploadTransLog> SysUploadTransLogProperty = P<SysUploadTransLogDtl>.RegisterRef(e => e.SysUploadTransLog, SysUploadTransLogIdProperty);

        /// <summary>
        /// 所属上传日志
        /// </summary>
        public SysUploadTransLog SysUploadTransLog
        {
            get { return GetRefEntity(SysUploadTransLogProperty); }
            // Assigning a parent entity goes through the reference bound to
            // SysUploadTransLogIdProperty, which is the same one the id setter writes.
            set { SetRefEntity(SysUploadTransLogProperty, value); }
        }

        /// <summary>
        /// 校验消息
        /// </summary>
        [Label("校验消息")]
        public static readonly Property<string> ValidateMessageProperty = P<SysUploadTransLogDtl>.Register(e => e.ValidateMessage);

        /// <summary>
        /// 校验消息
        /// </summary>
        public string ValidateMessage
        {
            // Both message properties are free text, with no length or null check in this class.
            get { return GetProperty(ValidateMessageProperty); }
            set { SetProperty(ValidateMessageProperty, value); }
        }

        /// <summary>
        /// 处理消息
        /// </summary>
        [Label("处理消息")]
        public static readonly Property<string> ProcessMessageProperty = P<SysUploadTransLogDtl>.Register(e => e.ProcessMessage);

        /// <summary>
        /// 处理消息
        /// </summary>
        public string ProcessMessage
        {
            get { return GetProperty(ProcessMessageProperty); }
            set { SetProperty(ProcessMessageProperty, value); }
        }
    }
}
