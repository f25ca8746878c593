/*
 * Reads and updates warehouse task instructions held in three linked records. A TaskManagement
 * task is tied through TaskInstruct rows to InstructOperate records, which carry the pallet
 * barcode, the addresses and the WMSStatus. Task lookups start from TaskManagement and keep a task
 * only when, through its TaskInstruct links, a matching InstructOperate exists. Instruct lookups
 * start from TaskInstruct and join outward to the operate record and the task. The update methods
 * write InstructOperate columns directly through DB.Update and return the affected row count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.WMS;
using CYVIVO.Inventory.Task;

namespace CYVIVO.WCS.Instructs {
    public class InstructController : DomainController {
        /// <summary>
        /// 获取单据下指令状态为指定状态的任务Id
        /// </summary>
        public virtual List<double> GetTasksByBillid(CYVIVO.Core.Enums.OrderType orderType, double billId, WMSStatus state) {
            var q = Query<TaskManagement>().Where(p => p.OrderType == orderType && p.BillId == billId);
            // A task qualifies when at least one of its TaskInstruct links points to an
            // InstructOperate in the requested state; a task with several such instructs still
            // appears once.
            q.Exists<TaskInstruct>((t, i) => i.Where(x => x.TaskManagementId == t.Id)
                .Exists<InstructOperate>((ti, o) => o.Where(y => y.Id == ti.InstructOperateId && y.WmsStatus == state)));
            // The tasks are loaded whole and projected to Id in memory; Distinct keeps each Id
            // once.
            return q.ToList().Select(p => p.Id).Distinct().ToList();
        }

        /// <summary>
        /// 获取单据下（可按任务来源过滤）指令状态在指定状态内的任务Id
        /// </summary>
        public virtual List<double> GetInstructTaskIds(CYVIVO.Core.Enums.OrderType orderType, double billId, List<double> taskSourceIdList, List<WMSStatus> wmsStatus) {
            var q = Query<TaskManagement>().Where(p => p.OrderType == orderType && p.BillId == billId);
            // A null or empty source list applies no source filter, so every task of the bill is
            // considered.
            if (taskSourceIdList != null && taskSourceIdList.Count > 0) {
                // The ids are lifted to double? so the list matches the nullable TaskSourceId it
                // is compared with.
                var sourceIds = taskSourceIdList.Select(x => (double?)x).ToList();
                q.Where(p => sourceIds.Contains(p.TaskSourceId));
            }
            // Unlike GetTasksByBillid, an instruct in any status from the wmsStatus list matches.
            q.Exists<TaskInstruct>((t, i) => i.Where(x => x.TaskManagementId == t.Id)
                .Exists<InstructOperate>((ti, o) => o.Where(y => y.Id == ti.InstructOperateId && wmsStatus.Contains(y.WmsStatus))));
            return q.ToList().Select(p => p.Id).Distinct().ToList();
        }

        #region 获取任务下所有指令
        /// <summary>
        /// 根据任务获取所有指令，分页返回
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="orderInfos"></param>
        /// <param name="pageInfo"></param>
        /// <returns></returns>
        public virtual EntityList<TaskInstruct> GetTaskInstructs(double taskId, IList<OrderInfo> orderInfos, PagingInfo pageInfo) {
            var q = Query<TaskInstruct>().Where(p => p.TaskManagementId == taskId);
            q.OrderBy(orderInfos);
            // Both the caller's ordering and the paging apply, and the view properties of each
            // instruct are eager-loaded.
            return q.ToList(pageInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据任务获取所有指令，不分页
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public virtual EntityList<TaskInstruct> GetTaskInstructs(List<double> taskId) {
            // A null or empty id list returns an empty list without querying.
            if (taskId == null || taskId.Count == 0) {
                return new EntityList<TaskInstruct>();
            }
            // SplitContains hands the lambda subsets of the ids as sons, so no single IN list has
            // to hold every id, and returns one EntityList.
            return taskId.SplitContains(sons => {
                return Query<TaskInstruct>()
                .Where(p => sons.Contains(p.TaskManagementId))
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            });
        }

        /// <summary>
        /// 获取指定托盘的指令
        /// </summary>
        /// <param name="lpn"></param>
        /// <param name="wmsStatus"></param>
        /// <param name="taskState"></param>
        /// <param name="elo"></param>
        /// <returns></returns>
        public virtual EntityList<TaskInstruct> GetTaskInstructs(string lpn, WMSStatus? wmsStatus, TaskState? taskState, EagerLoadOptions elo) {
            var q = Query<TaskInstruct>();
            // The join limits instructs to those whose operate record carries the pallet barcode
            // lpn; the optional status filter below then applies to that joined record.
            q.Join<InstructOperate>((p, i) => p.InstructOperateId == i.Id && i.PalletBarcode == lpn);
            if (wmsStatus.HasValue) {
                q.Where<InstructOperate>((p, i) => i.WmsStatus == wmsStatus);
            }
            if (taskState.HasValue) {
                // The join keeps only instructs whose task is in the given taskState.
                q.Join<TaskManagement>((p, t) => p.TaskManagementId == t.Id && t.State == taskState.Value);
            }
            return q.ToList(null, elo);
        }
        /// <summary>
        /// 获取托盘指定指令状态、指定任务状态的任务
        /// </summary>
        public virtual EntityList<TaskManagement> GetLpnInstructTasks(string lpn, WMSStatus wmsStatus, TaskState taskState, EagerLoadOptions elo) {
            // Starts from tasks in taskState and keeps those linked to an operate record that
            // matches both the pallet and the instruct status.
            var q = Query<TaskManagement>().Where(p => p.State == taskState);
            q.Exists<TaskInstruct>((t, i) => i.Where(x => x.TaskManagementId == t.Id)
                .Exists<InstructOperate>((ti, o) => o.Where(y => y.Id == ti.InstructOperateId && y.PalletBarcode == lpn && y.WmsStatus == wmsStatus)));
            return q.ToList(null, elo);
        }
        public virtual bool CheckHasTaskInstruct(List<double> taskId) {
            var hasTaskInstruct = false;
            // The lambda runs once per batch of ids, with the 1000 argument setting the batch
            // size; once a batch finds a link, the flag makes later batches return without
            // querying.
            taskId.SplitDataExecute(sons => {
                if (hasTaskInstruct) {
                    return;
                }
                hasTaskInstruct = Query<TaskInstruct>()
                .Where(p => sons.Contains(p.TaskManagementId))
                .Count() > 0;
            }, 1000);
            return hasTaskInstruct;
        }
        #endregion

        #region 指令操作记录
        public virtual EntityList<InstructOperate> GetInstructOperates(string lpn, EagerLoadOptions elo = null) {
            var q = Query<InstructOperate>();
            // Returns every operate record of the pallet, whatever its status.
            q.Where(p => p.PalletBarcode == lpn);
            return q.ToList(null, elo);
        }
        public virtual EntityList<InstructOperate> GetInstructOperates(List<string> lpns, EagerLoadOptions elo) {
            var q = Query<InstructOperate>().Where(p => lpns.Contains(p.PalletBarcode));
            return q.ToList();
        }
        public virtual InstructOperate GetInstructOperate(string lpn, WMSStatus? wmsStatus, EagerLoadOptions elo = null) {
            var q = Query<InstructOperate>();
            q.Where(p => p.PalletBarcode == lpn);
            if (wmsStatus.HasValue) {
                q.Where(p => p.WmsStatus == wmsStatus.Value);
            }
            // The query has no ordering, so when several records match it does not fix which one
            // is returned.
            return q.FirstOrDefault(elo);
        }

        /// <summary>
        /// 根据托盘码统计已创建或执行中的指令数量
        /// </summary>
        /// <param name="lpn"></param>
        /// <returns></returns>
        public virtual int GetCreatedSendedInstructs(string lpn) {
            var q = Query<InstructOperate>();
            // Only Created and Execute are counted; for example, a pallet with one Created, one
            // Execute and one Cancel record gives 2.
            q.Where(p => p.PalletBarcode == lpn && (p.WmsStatus == WMSStatus.Created || p.WmsStatus == WMSStatus.Execute));
            return q.Count();
        }

        /// <summary>
        /// 获取已经有指令的托盘
        /// </summary>
        /// <param name="lpns"></param>
        /// <returns></returns>
        public virtual IList<string> GetHasInstructLpns(List<string> lpns) {
            var q = Query<InstructOperate>().Where(p => lpns.Contains(p.PalletBarcode));
            // One barcode is returned per matching record, so a pallet with several operate
            // records appears several times.
            return q.Select(p => p.PalletBarcode).ToList<string>();
        }

        /// <summary>
        /// 获取Drot单据只配对了1个指令的指令集合
        /// </summary>
        /// <param name="dIdList"></param>
        /// <param name="isTaskSourceId"></param>
        /// <returns></returns>
        public virtual List<double> GetDtidOneInstruct(List<double> dIdList, bool isTaskSourceId = false) {
            var q = Query<TaskInstruct>();
            // Step one collects the active (Execute or Created) instructs linked to tasks whose
            // BillDtlId, or TaskSourceId when isTaskSourceId is set, is in dIdList.
            q.Join<InstructOperate>((a, b) => a.InstructOperateId == b.Id && (b.WmsStatus == WMSStatus.Execute || b.WmsStatus == WMSStatus.Created));
            if (isTaskSourceId) {
                q.Join<TaskManagement>((a, b) => a.TaskManagementId == b.Id && dIdList.Contains(b.TaskSourceId));
            } else {
                q.Join<TaskManagement>((a, b) => a.TaskManagementId == b.Id && dIdList.Contains(b.BillDtlId));
            }
            EntityList<TaskInstruct> el = q.ToList();

            List<double> InstructIDList = el.Select(p => p.InstructOperateId).Distinct().ToList();
            if (InstructIDList == null || InstructIDList.Count < 1) {
                // With no active instruct, the input list comes back unchanged.
                return dIdList;
            }

            IEntityQueryer<TaskManagement> qq = Query<TaskManagement>();
            // Step two loads every task linked to those instructs, which can include tasks outside
            // dIdList. For example, with dIdList [5, 6], detail 5 links to instruct 100, a task of
            // detail 9 also links to instruct 100, and 6 has no active instruct: the result is [5,
            // 9].
            qq.Join<TaskInstruct>((a, b) => b.TaskManagementId == a.Id && InstructIDList.Contains(b.InstructOperateId));
            EntityList<TaskManagement> tel = qq.ToList();

            if (isTaskSourceId) {
                return tel.Select(p => p.TaskSourceId).Distinct().ToList();
            } else {
                return tel.Select(p => p.BillDtlId).Distinct().ToList();
            }
            
        }


        /// <summary>
        /// 获取未取消指令的任务来源Id（分配Id）列表
        /// </summary>
        public virtual List<double> GetNotCancelAssignIdList(List<double> dBillIdList, List<double> dBillDtlIdList) {
            var billIds = dBillIdList.Select(x => (double?)x).ToList();
            var dtlIds = dBillDtlIdList.Select(x => (double?)x).ToList();
            // A task must match a bill id and a detail id from the two lists, though not
            // necessarily as a pair, and an instruct in any status other than Cancel counts.
            var q = Query<TaskManagement>().Where(p => billIds.Contains(p.BillId) && dtlIds.Contains(p.BillDtlId));
            q.Exists<TaskInstruct>((t, i) => i.Where(x => x.TaskManagementId == t.Id)
                .Exists<InstructOperate>((ti, o) => o.Where(y => y.Id == ti.InstructOperateId && y.WmsStatus != WMSStatus.Cancel)));
            // Tasks without a TaskSourceId are dropped before the cast.
            return q.ToList().Where(p => p.TaskSourceId != null).Select(p => (double)p.TaskSourceId).Distinct().ToList();
        }

        public virtual int UpdateLpnInstructDesAddr(string lpn, string destinationAddr) {
            var q = DB.Update<InstructOperate>();
            // The destination is written only when a non-empty address is given, and every operate
            // record of the pallet is targeted whatever its status.
            if (destinationAddr.IsNotEmpty()) {
                q.Set(p => p.DestinationAddr, destinationAddr);
            }
            var result = (int)q.Where(p => lpn == p.PalletBarcode).Execute();
            return result;
        }

        public virtual int UpdateLpnInstructWmsStatus(List<string> lpns, WMSStatus state) {
            // Sets the status on every operate record of the listed pallets.
            var result = (int)DB.Update<InstructOperate>().Set(p => p.WmsStatus, state).Where(p => lpns.Contains(p.PalletBarcode)).Execute();
            return result;
        }
        public virtual int UpdateInstructWmsStatus(List<double> ids, WMSStatus state) {
            var result = (int)DB.Update<InstructOperate>().Set(p => p.WmsStatus, state).Where(p => ids.Contains(p.Id)).Execute();
            return result;
        }

        public virtual int UpdateInstructWmsStatus(double id, string actualDestAddr, WMSStatus? state) {
            var q = DB.Update<InstructOperate>();
            // Each column is written only when supplied: an empty actualDestAddr leaves
            // ActualDestAddr unchanged, and a null state leaves WmsStatus unchanged.
            if (actualDestAddr.IsNotEmpty()) {
                q.Set(p => p.ActualDestAddr, actualDestAddr);
            }
            if (state.HasValue) {
                q.Set(p => p.WmsStatus, state.Value);
            }
            var result = (int)q.Where(p => p.Id == id).Execute();
            return result;
        }
        #endregion
    }
}
