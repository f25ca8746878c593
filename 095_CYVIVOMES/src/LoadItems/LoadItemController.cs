using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.MES.UnBindLogs;
using CYVIVO.Packages.ItemLabels;

namespace CYVIVO.MES.LoadItems
{
    /// <summary>
    /// 扣料记录与关键件解绑、补料绑定
    /// </summary>
    public class LoadItemController : DomainController
    {
        /// <summary>
        /// SN 的关键件解绑记录；onlyUnbind 为 true 时只取还未绑定补料的记录
        /// </summary>
        public virtual EntityList<UnBindLog> GetUnBindLogBySn(string sn, bool onlyUnbind)
        {
            var query = Query<UnBindLog>().Where(p => p.SN == sn);
            if (onlyUnbind) query = query.Where(p => p.UnbindState == UnbindState.Unbind);
            return query.ToList(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 工单下的扣料记录（关键件清单），已解绑的标签除外
        /// </summary>
        public virtual EntityList<LoadItemLog> GetLoadItemLogByWorkOrderId(double workOrderId, List<string> unBindLabels)
        {
            var logs = Query<LoadItemLog>().Where(p => p.WorkOrderId == workOrderId).ToList(new EagerLoadOptions().LoadWithViewProperty());
            return logs.Where(p => unBindLabels == null || !unBindLabels.Contains(p.SourceCode)).AsEntityList();
        }

        /// <summary>
        /// 物料标签绑定补料：解绑记录加上本次绑定数量（补足时置为已绑定），标签剩余 oldBindingQty、状态为 status
        /// </summary>
        public virtual void BindingKeyItem(ItemLabel label, UnBindLogViewModel unBindLog, LabelStatus status, decimal oldBindingQty, decimal newBindingQty, bool isBinding)
        {
            var log = RF.GetById<UnBindLog>(unBindLog.UnBindLogId);
            log.BindingQty += newBindingQty;
            if (isBinding) log.UnbindState = UnbindState.Binding;
            var itemLabel = RF.GetById<ItemLabel>(label.Id);
            itemLabel.RemainQty = oldBindingQty;
            itemLabel.LabelStatus = status;
            using (var tran = CYVIVO.Data.DbAccesserFactory.TransactionScope("MES"))
            {
                RF.Save(log);
                RF.Save(itemLabel);
                tran.Complete();
            }
        }
    }
}
