/*
 * Creates or updates trace detail rows from TraceMainDtlMsg messages, keyed by trace main data id
 * and entity type.
 */
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.DataTrace.TraceMainDtls
{
    /// <summary>
    /// 追溯明细控制器
    /// </summary>
    public class TraceMainDtlController : DomainController
    {
        /// <summary>
        /// 同步追溯明细：按追溯主数据+实体类型找到明细（没有则新建），记下是否完成
        /// </summary>
        public virtual void SyncTraceMainDtl(TraceMainDtlMsg msg)
        {
            var dtl = this.GetTraceMainDtl(msg.TraceMainDataId, msg.EntityType);
            if (dtl == null)
            {
                // A new row gets only the key fields from the message; Name and SortIndex are left
                // unset.
                dtl = new TraceMainDtl
                {
                    TraceMainDataId = msg.TraceMainDataId,
                    EntityType = msg.EntityType,
                };
            }
            dtl.IsFinish = msg.IsFinish;
            // A message with IsFinish true sets Pass. One with false sets NotWorte, even if the
            // row was Pass before.
            dtl.TraceMainDtlState = msg.IsFinish ? TraceMainDtlState.Pass : TraceMainDtlState.NotWorte;
            RF.Save(dtl);
        }

        /// <summary>
        /// 获取追溯主数据下某实体类型的明细
        /// </summary>
        public virtual TraceMainDtl GetTraceMainDtl(double traceMainDataId, string entityType)
        {
            return Query<TraceMainDtl>()
                .Where(p => p.TraceMainDataId == traceMainDataId && p.EntityType == entityType)
                .FirstOrDefault();
        }
    }
}
