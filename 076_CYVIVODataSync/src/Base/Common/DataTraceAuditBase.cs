/*
 * Gives trace documents a shared audit state: a single property registered on this abstract
 * DataEntity, which every subclass inherits without declaring it.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.DataTrace.Base.Common
{
    /// <summary>
    /// 追溯单据基类：各追溯单据共有的审核状态
    /// </summary>
    [Serializable]
    [Label("追溯单据")]
    public abstract class DataTraceAuditBase : DataEntity
    {
        /// <summary>
        /// 审核状态
        /// </summary>
        [Label("审核状态")]
        public static readonly Property<DataTraceAuditState> AuditStateProperty = P<DataTraceAuditBase>.Register(e => e.AuditState);
        /// <summary>
        /// 审核状态
        /// </summary>
        public DataTraceAuditState AuditState
        {
            // Stored through AuditStateProperty, which is registered on the base type.
            get { return this.GetProperty(AuditStateProperty); }
            set { this.SetProperty(AuditStateProperty, value); }
        }
    }
}
