/*
 * Changes the status or priority of selected dispatch tasks together with their associated tasks,
 * uploads unreported quantities to ERP, and builds per-work-order repair counts and task
 * summaries. The resume, close, normal and urgent methods share one flow. Each loads the tasks and
 * their associated-task info by id, changes the selected tasks, then walks a separate list of them
 * and adds changed associated tasks to the same EntityList. It saves that list once and returns an
 * empty string on success or the exception message on failure. Tasks tied to a single task follow
 * it directly, while shared tasks with several main tasks change only once the state of all those
 * main tasks allows it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Threading.Tasks;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.Resources.Employees;
using CYVIVO.MES.TaskManagement.Dispatchs.ViewModels;
using CYVIVO.Common;
using CYVIVO.EventMessages.Release;
using CYVIVO.MES.TaskManagement.Reports;
using CYVIVO.MES.TaskManagement.Repairs;
using CYVIVO.Tech.Processs;
using CYVIVO.MES.WorkOrders;
using Process = CYVIVO.Tech.Processs.Process;

using SourceType = CYVIVO.MES.WorkOrders.SourceType;
namespace CYVIVO.MES.TaskManagement.Dispatchs
{
    public partial class DispatchController : DomainController,IDispatch
    {
        public class ReportRecordData
        {
            public Employee Principal { get; set; }//报工人
        }

        /// <summary>
        /// The three process names are compared exactly against Process.Name in GetRepairCount, so
        /// each must match a stored process.
        /// </summary>
        private readonly string ProcessDebuggingString = "总装调试";
        private readonly string ProcessStabilityString = "总装稳定性测试";
        private readonly string ProcessTestString = "总装检测";
        private readonly string _dispatchTaskString = "dispatchTask";

        /// <summary>
        /// Every selected task must have an OldTaskStatus; a null one makes .Value throw, and the
        /// message is returned with nothing saved.
        /// </summary>
        public virtual string SetResumeTasks(List<double> dispatchTaskIds)
        {
            var val = string.Empty;
            try
            {
                var dispatchTasks = GetDispatchTasks(dispatchTaskIds);
                // The associated info is loaded before any status changes, so its lists hold the
                // tasks as they were stored.
                var associatedDispatchTaskInfo = GetAssociatedDispatchTaskInfo(dispatchTaskIds);

                dispatchTasks.ForEach(p=> 
                {
                    p.TaskStatus = p.OldTaskStatus.Value;
                    p.OldTaskStatus = null;
                    p.PersistenceStatus = PersistenceStatus.Modified;
                });

                //恢复任务关联的调试任务
                ResumeAssociatedDispatchTasks(dispatchTasks, associatedDispatchTaskInfo);

                // One Save call persists the selected tasks plus every associated task that
                // ResumeAssociatedDispatchTasks appended to the same list.
                RepositoryFactory.Save(dispatchTasks);
            }
            catch (Exception ex)
            {
                val = ex.Message;
            }
            return val;
        }

        /// <summary>
        /// The loop runs over a separate list because AddRange grows dispatchTasks while it is
        /// being processed, and changing the enumerated collection itself would throw. ToDictionary
        /// throws on a duplicate Id, which the caller turns into its returned message.
        /// </summary>
        private void ResumeAssociatedDispatchTasks(EntityList<DispatchTask> dispatchTasks, AssociatedDispatchTaskInfo associatedDispatchTaskInfo)
        {
            var dispatchTaskList = dispatchTasks.ToList().Clone();
            var dicOrgDispatchTasks = dispatchTaskList.ToDictionary(p => p.Id);
            foreach (var t in dispatchTaskList)
            {
                //直接关联的工单调试任务
                if (associatedDispatchTaskInfo.DicNotSyntypeDispatchTasks.TryGetValue(t.Id, out var notSyntypeDispatchTasks))
                    dispatchTasks.AddRange(ResumeUnSyntypeDispatchTasks(notSyntypeDispatchTasks));

                //下线打印复用工单调试任务
                if (associatedDispatchTaskInfo.DicSyntypeDispatchTasks.TryGetValue(t.Id, out var syntypeDispatchTasks))
                    dispatchTasks.AddRange(ResumeSyntypeDispatchTasks(associatedDispatchTaskInfo, dicOrgDispatchTasks, syntypeDispatchTasks));
            }
        }

        /// <summary>
        /// Only shared tasks that have an entry in DicSyntypeMainDispatchTasks are considered. Each
        /// one adds at most one task to the result, and only if its status is Closing.
        /// </summary>
        private EntityList<DispatchTask> ResumeSyntypeDispatchTasks(AssociatedDispatchTaskInfo associatedDispatchTaskInfo,
            Dictionary<double,DispatchTask> dicOrgDispatchTasks,List<DispatchTask> syntypeDispatchTasks)
        {
            var dispatchTasks = new EntityList<DispatchTask>();
            foreach (var s in syntypeDispatchTasks)
            {
                if (associatedDispatchTaskInfo.DicSyntypeMainDispatchTasks.TryGetValue(s.Id, out var syntypeMainDispatchTasks))
                {
                    // Main tasks are updated first so their statuses match the selected tasks
                    // already resumed in this call.
                    ResumeMainDispatchTasks(dicOrgDispatchTasks, syntypeMainDispatchTasks);
                    //关联的下线打印复用调试工单
                    dispatchTasks.AddRange(ResumeDispatchTasks(s));
                }
            }
            return dispatchTasks;
        }

        /// <summary>
        /// Copies TaskStatus and OldTaskStatus from the selected tasks onto matching main-task
        /// objects by Id. Main tasks outside this call keep their loaded values, and none are
        /// marked Modified or returned for saving.
        /// </summary>
        private void ResumeMainDispatchTasks(Dictionary<double, DispatchTask> dicOrgDispatchTasks,List<DispatchTask> syntypeMainDispatchTasks)
        {
            syntypeMainDispatchTasks.ForEach(p => 
            {
                if (dicOrgDispatchTasks.TryGetValue(p.Id, out var dt))
                {
                    p.TaskStatus = dt.TaskStatus;
                    p.OldTaskStatus = dt.OldTaskStatus;
                }
            });
        }
            
        /// <summary>
        /// Returns an empty list unless the shared task is Closing. A Closing task with no
        /// OldTaskStatus stays Closing but still has OldTaskStatus cleared and is saved; otherwise
        /// it returns to the stored status.
        /// </summary>
        private EntityList<DispatchTask> ResumeDispatchTasks(DispatchTask syntypeDispatchTask)
        {
            var dispatchTasks = new EntityList<DispatchTask>();
            if (syntypeDispatchTask.TaskStatus == DispatchTaskStatus.Closing)
            {
                syntypeDispatchTask.TaskStatus = (syntypeDispatchTask.OldTaskStatus == null)?
                    DispatchTaskStatus.Closing : syntypeDispatchTask.OldTaskStatus.Value;
                syntypeDispatchTask.OldTaskStatus = null;
                syntypeDispatchTask.PersistenceStatus = PersistenceStatus.Modified;
                dispatchTasks.Add(syntypeDispatchTask);
            }
            return dispatchTasks;
        }

        /// <summary>
        /// Like the selected tasks, each directly associated task needs a non-null OldTaskStatus or
        /// .Value throws and the whole call fails.
        /// </summary>
        private EntityList<DispatchTask> ResumeUnSyntypeDispatchTasks(List<DispatchTask> notSyntypeDispatchTasks)
        {
            var dispatchTasks = new EntityList<DispatchTask>();
            notSyntypeDispatchTasks.ForEach(p => 
            {
                p.TaskStatus = p.OldTaskStatus.Value;
                p.OldTaskStatus = null;
                p.PersistenceStatus = PersistenceStatus.Modified;
            });
            dispatchTasks.AddRange(notSyntypeDispatchTasks);
            return dispatchTasks;
        }

        public virtual string SetCloseTasks(List<double> dispatchTaskIds)
        {
            var val = string.Empty;
            try
            {
                var dispatchTasks = GetDispatchTasks(dispatchTaskIds);
                var associatedDispatchTaskInfo = GetAssociatedDispatchTaskInfo(dispatchTaskIds);

                dispatchTasks.ForEach(p =>
                {
                    // Closing clears OldTaskStatus, so a later SetResumeTasks on these tasks would
                    // hit a null OldTaskStatus and fail.
                    p.TaskStatus = DispatchTaskStatus.Closed;
                    p.OldTaskStatus = null;
                    p.PersistenceStatus = PersistenceStatus.Modified;
                });

                // Iterating a separate list keeps the AddRange and Add calls below from altering
                // the sequence being looped over.
                var dispatchTaskList = dispatchTasks.ToList().Clone();
                var dicOrgDispatchTasks = dispatchTaskList.ToDictionary(p => p.Id);
                foreach (var t in dispatchTaskList)
                {              
                    //处理工单的调试任务;"总装调试任务","总装检测任务","总装稳定性任务"
                    List<DispatchTask> notSyntypeDispatchTasks = null;
                    // An entry with an empty list is skipped by the Any check, so nothing is added
                    // for it.
                    if (associatedDispatchTaskInfo.DicNotSyntypeDispatchTasks.TryGetValue(t.Id, out notSyntypeDispatchTasks))
                    {
                        //不等于空说明其存在需要关闭的调试任务
                        if (notSyntypeDispatchTasks.Any())
                        {
                            notSyntypeDispatchTasks.ForEach(p => 
                            {
                                p.TaskStatus = DispatchTaskStatus.Closed;
                                p.OldTaskStatus = null;
                                p.PersistenceStatus = PersistenceStatus.Modified;
                            });
                            dispatchTasks.AddRange(notSyntypeDispatchTasks);
                        }
                    }
                    List<DispatchTask> syntypeDispatchTasks = null;
                    if (associatedDispatchTaskInfo.DicSyntypeDispatchTasks.TryGetValue(t.Id, out syntypeDispatchTasks))
                    {
                        foreach (var s in syntypeDispatchTasks)
                        {
                            List<DispatchTask> syntypeMainDispatchTasks = null;
                            if (associatedDispatchTaskInfo.DicSyntypeMainDispatchTasks.TryGetValue(s.Id, out syntypeMainDispatchTasks))
                            {
                                // The main-task objects get the status the selected tasks now
                                // carry, so the All check sees tasks closed in this call rather
                                // than their loaded status.
                                syntypeMainDispatchTasks.ForEach(p => 
                                {
                                    if (dicOrgDispatchTasks.TryGetValue(p.Id,out var dt))
                                    {
                                        p.TaskStatus = dt.TaskStatus;
                                        p.OldTaskStatus = null;
                                    }
                                });
                                //检查是否都已关闭
                                if (syntypeMainDispatchTasks.All(p=>p.TaskStatus == DispatchTaskStatus.Closed))
                                {
                                    s.TaskStatus = DispatchTaskStatus.Closed;
                                    s.OldTaskStatus = null;
                                    s.PersistenceStatus = PersistenceStatus.Modified;
                                    dispatchTasks.Add(s);
                                }
                            }
                        }
                    }
                }

                // The event is published only after Save succeeds, and it carries the whole list,
                // including closed associated tasks.
                RepositoryFactory.Save(dispatchTasks);

                //发布调度任务关闭事件
                AppRuntime.EventBus.Publish(new DispatchTaskClose(dispatchTasks));
            }
            catch (Exception ex)
            {
                val = ex.Message;
            }
            return val;
        }

        /// <summary>
        /// Only the priority changes, and TaskStatus and OldTaskStatus are left as they are.
        /// Directly associated tasks follow the new priority, while shared tasks from
        /// DicSyntypeDispatchTasks are not touched.
        /// </summary>
        public virtual string SetNormalTasks(List<double> dispatchTaskIds)
        {
            var val = string.Empty;
            try
            {
                var dispatchTasks = GetDispatchTasks(dispatchTaskIds);
                var associatedDispatchTaskInfo = GetAssociatedDispatchTaskInfo(dispatchTaskIds);

                dispatchTasks.ForEach(p =>
                {
                    p.Priority = DispatchTaskPriority.Normal;
                    p.PersistenceStatus = PersistenceStatus.Modified;
                });

                var dispatchTaskList = dispatchTasks.ToList().Clone();
                foreach (var t in dispatchTaskList)
                {
                    //处理工单的调试任务;"总装调试任务","总装检测任务","总装稳定性任务"
                    List<DispatchTask> notSyntypeDispatchTasks = null;
                    if (associatedDispatchTaskInfo.DicNotSyntypeDispatchTasks.TryGetValue(t.Id, out notSyntypeDispatchTasks))
                    {
                        notSyntypeDispatchTasks.ForEach(p =>
                        {
                            p.Priority = DispatchTaskPriority.Normal;
                            p.PersistenceStatus = PersistenceStatus.Modified;
                        });
                        // Unlike SetCloseTasks, an empty list is added without a check, which adds
                        // nothing.
                        dispatchTasks.AddRange(notSyntypeDispatchTasks);
                    }
                }

                RepositoryFactory.Save(dispatchTasks);
            }
            catch (Exception ex)
            {
                val = ex.Message;
            }
            return val;
        }

        /// <summary>
        /// Mirrors SetNormalTasks but sets Urgency, again reaching only directly associated tasks.
        /// </summary>
        public virtual string SetUrgentTasks(List<double> dispatchTaskIds)
        {
            var val = string.Empty;
            try
            {
                var dispatchTasks = GetDispatchTasks(dispatchTaskIds);
                var associatedDispatchTaskInfo = GetAssociatedDispatchTaskInfo(dispatchTaskIds);

                dispatchTasks.ForEach(p => 
                {
                    p.Priority = DispatchTaskPriority.Urgency;
                    p.PersistenceStatus = PersistenceStatus.Modified;
                });
                
                var dispatchTaskList = dispatchTasks.ToList().Clone();
                foreach (var t in dispatchTaskList)
                {
                    //处理工单的调试任务;"总装调试任务","总装检测任务","总装稳定性任务"
                    List<DispatchTask> notSyntypeDispatchTasks = null;
                    if (associatedDispatchTaskInfo.DicNotSyntypeDispatchTasks.TryGetValue(t.Id, out notSyntypeDispatchTasks))
                    {
                        notSyntypeDispatchTasks.ForEach(p =>
                        {
                            p.Priority = DispatchTaskPriority.Urgency;
                            p.PersistenceStatus = PersistenceStatus.Modified;
                        });
                        dispatchTasks.AddRange(notSyntypeDispatchTasks);
                    }
                }
                RepositoryFactory.Save(dispatchTasks);
            }
            catch (Exception ex)
            {
                val = ex.Message;
            }
            return val;
        }

        //入口新增上报erp
        public virtual void WorkOrderReportErp(double woId)
        {
            var workOrder = RF.GetById<WorkOrder>(woId);
            if (workOrder != null)
            {
                if (workOrder.Source == SourceType.Public)
                {
                        // Only tasks with reported quantity not yet sent to ERP are taken, in Seq
                        // order.
                        var dispatchTasks = Query<DispatchTask>()
                        .Where(p => p.WorkOrderId == woId && p.UploadErpQty < p.ReportQty)
                        .OrderBy(p => p.Seq).ToList();
                    foreach (var task in dispatchTasks)
                    {
                        // The last argument is the outstanding quantity. Example: ReportQty 10 and
                        // UploadErpQty 4 give 6 to upload.
                        IService.Resolve<ReportController>().UploadReportRecord(task.Id, task.ReportQty,
                            task.UploadErpQty, task.DispatchQty, (task.ReportQty - task.UploadErpQty));
                    }
                }
            }
        }

        /// <summary>
        /// 查询工单维护的返修数和总装调试数，稳定性测试数
        /// </summary>
        /// <param name="woIds"></param>
        public Dictionary<double, List<double>> GetRepairCount(List<double> woIds, bool loadCount)
        {
            // Each work order id maps to one quantity per entry in dicPs and, when loadCount is
            // true, a final summed repair-finish quantity. A duplicate id in woIds appends another
            // set of values to the same list.
            var dic = new Dictionary<double, List<double>>();

            var processs = Query<Process>()
                .Where(p => new List<string> { ProcessDebuggingString, ProcessStabilityString, ProcessTestString }.Contains(p.Name)).ToList();

            var dicPs = new Dictionary<string, Process>();
            dicPs.Add(ProcessDebuggingString, processs.FirstOrDefault(s => s.Name == ProcessDebuggingString));
            dicPs.Add(ProcessStabilityString, processs.FirstOrDefault(s => s.Name == ProcessStabilityString));
            dicPs.Add(ProcessTestString, processs.FirstOrDefault(s => s.Name == ProcessTestString));

            // All three processes must exist, because a missing name leaves a null in dicPs and
            // s.Id then throws.
            var processIds = dicPs.Values.Select(s => s.Id).ToList();
            Dictionary<double, List<DispatchTask>> dicCountTask = new Dictionary<double, List<DispatchTask>>();

            //需要查询实时更新的数据
            if (loadCount)
            {
                // Without loadCount this dictionary stays empty, so work orders without a repair
                // record get 0 for every process.
                dicCountTask = GetDispatchTaskByWOId(woIds.Select(s => (double?)s).ToList()).ToList().GroupBy(s => s.WorkOrderId)
                    .ToDictionary(s => s.Key, s => s.ToList());
            }

            EntityList<RepairManagement> repairManagementAllList = new EntityList<RepairManagement>();
            // Repair records are queried in chunks from Partition(999), and the results are
            // gathered into one list.
            foreach (var woId in woIds.Partition(999))
            {
                EntityList<RepairManagement> repairManagements = Query<RepairManagement>()
                .Where(p => woId.Contains(p.WorkOrderId)
                && processIds.Contains(p.ProcessId)
                ).ToList();
                repairManagementAllList.AddRange(repairManagements);
            }
            //按照需求需要返回这三个工序固定取数
            foreach (var woId in woIds)
            {
                foreach (var kv in dicPs)
                {
                    decimal qty = 0;
                    //返修工单
                    var r = repairManagementAllList.Where(p => p.WorkOrderId == woId && p.ProcessId == kv.Value.Id).FirstOrDefault();

                    //返修工序为空，则取旧数据
                    if (r != null)
                    {
                        qty = r.RepairQty;
                    }
                    else
                    {
                        if (dicCountTask.ContainsKey(woId))
                        {
                            // Only the first task of the work order on that process is used, even
                            // if several exist.
                            var task = dicCountTask[woId].FirstOrDefault(s => s.ProcessId == kv.Value.Id);
                            if (task != null)
                            {
                                qty = task.RepairQty;
                            }
                        }
                    }

                    if (dic.ContainsKey(woId))
                    {
                        // Quantities are stored as decimal and converted to double for the
                        // returned lists.
                        dic[woId].Add((double)qty);
                    }
                    else
                    {
                        dic.Add(woId, new List<double>() { (double)qty });
                    }
                }

                if (loadCount)
                {
                    //添加调试数和稳定性测试数
                    if (dicCountTask.ContainsKey(woId))
                    {
                        // Example: two tasks with RepairFinishQty 3 and 5 append 8. A work order
                        // with no tasks appends 0, so every list has the same length when
                        // loadCount is true.
                        decimal qty = dicCountTask[woId].Sum(s => s.RepairFinishQty);
                        dic[woId].Add((double)qty);
                    }
                    else
                    {
                        dic[woId].Add(0);
                    }
                }


            }

            return dic;
        }

        /// <summary>
        /// Builds one TaskData per task of the work order, using the status label text rather than
        /// the enum value. Each task's Process must be loaded, since its Name is read directly.
        /// </summary>
        public List<EventMessages.MES.Release.TaskData> GetTaskData(double workOrderId)
        {
            var dataList = new List<EventMessages.MES.Release.TaskData>();

            // The controller is resolved through IService and not called on this instance, so any
            // override registered there is used.
            var taskList = IService.Resolve<DispatchController>().GetDispatchTasks(workOrderId,null,null);
            foreach (var task in taskList)
            {
                var data = new EventMessages.MES.Release.TaskData();
                data.WorkOrderNo = task.WorkOrderNo;
                data.No = task.No;
                data.DispatchQty = task.DispatchQty;
                data.SendQty = task.SendQty;
                data.ReportQty = task.ReportQty;
                data.NgQty = task.NgQty;
                data.TaskStatus = task.TaskStatus.ToLabel();
                data.Process = task.Process.Name;
                data.ProcessSegmentName = task.ProcessSegmentName;
                data.SpecificationCode = task.SpecificationCode;
                data.SpecificationName = task.SpecificationName;
                data.FBillNo = task.FBillNo;
                data.RepairQty = task.RepairQty;
                data.RepairFinishQty = task.RepairFinishQty;
                dataList.Add(data);
            }
            return dataList;
        }


        /// <summary>
        /// Uses the same field mapping as GetTaskData for a single id and returns null when no task
        /// is found.
        /// </summary>
        public EventMessages.MES.Release.TaskData GetTaskDataByTaskId(double taskId)
        {
            var dataList = new List<EventMessages.MES.Release.TaskData>();

            var taskList = IService.Resolve<DispatchController>().GetDispatchTasks(new List<double>() { taskId });
            foreach (var task in taskList)
            {
                var data = new EventMessages.MES.Release.TaskData();
                data.WorkOrderNo = task.WorkOrderNo;
                data.No = task.No;
                data.DispatchQty = task.DispatchQty;
                data.SendQty = task.SendQty;
                data.ReportQty = task.ReportQty;
                data.NgQty = task.NgQty;
                data.TaskStatus = task.TaskStatus.ToLabel();
                data.Process = task.Process.Name;
                data.ProcessSegmentName = task.ProcessSegmentName;
                data.SpecificationCode = task.SpecificationCode;
                data.SpecificationName = task.SpecificationName;
                data.FBillNo = task.FBillNo;
                data.RepairQty = task.RepairQty;
                data.RepairFinishQty = task.RepairFinishQty;
                dataList.Add(data);
            }
            // With one id requested, the first element is the only one expected.
            return dataList.FirstOrDefault();
        }
    }
}
