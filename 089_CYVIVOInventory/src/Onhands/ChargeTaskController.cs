/*
 * Runs the charging-task workflow as API calls that query, scan and move forward ChargeTask
 * headers, their ChargeTaskDetail lines and the ChargeTaskSn row for each serial. A submitted
 * shipment moves serials from AwaitingOutbound to AwaitingCharge. Boxing moves them to
 * AwaitingInbound, and putting the boxes into a location moves them to InboundCompleted.
 * Cancelling deletes the unfinished serial rows instead. After each status write,
 * UpdateDetailStatusBySns recomputes detail statuses from every serial of the touched details and
 * passes them to UpdateTaskStatusByDetails, which rolls them up into the header and, on
 * completion, clears IsCharging on the lot onhands. These status writes run inside
 * DbAccesserFactory transaction scopes, so serial, detail and header changes are saved together.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CYVIVO.Api;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Core;
using CYVIVO.Core.Enums;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.WMS.Data;
using CYVIVO.EventMessages.WMS.Inv;
using CYVIVO.EventMessages.WMS.Receipt;
using CYVIVO.Inventory.Onhands.Configs;
using CYVIVO.Inventory.Onhands.Datas;
using CYVIVO.Inventory.Onhands.ViewModels;
using CYVIVO.Interfaces;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using CYVIVO.EventMessages.WMS.Labels;

namespace CYVIVO.Inventory.Onhands
{
    /// <summary>
    /// 充电任务控制器
    /// </summary>
    public partial class ChargeTaskController : DomainController
    {
        #region 查询
        /// <summary>
        /// 根据单号获取明细信息
        /// </summary>
        /// <param name="keyword">单号或者序列号</param>
        /// <returns></returns>
        [ApiService]
        public virtual ChargeTaskData GetChargeTaskDetailList(string keyword)
        {
            // Trimmed because the match below is an exact equality on No, so a padded scan would
            // otherwise find nothing.
            keyword = keyword.Trim();
            // An unknown number is an error, but a found task in another status is not; see the
            // early return below.
            var task = Query<ChargeTask>().Where(t => t.No == keyword).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty()) ?? throw new ValidationException("找不到单据信息，请核对扫描信息");
            // Only a task in Outbound status yields data. For any other status the caller gets a
            // ChargeTaskData created without setting Task or Details, not an exception.
            if (task.Status != ChargeTaskStatus.Outbound)
                return new ChargeTaskData();

            //这里查询出的明细全是出库状态的
            var details = Query<ChargeTaskDetail>().Where(t => t.ChargeTaskId == task.Id).Where(t => t.Status == ChargeTaskStatus.Outbound).ToList(new EagerLoadOptions().LoadWithViewProperty());
            var detailIds = details.Select(t => t.Id).ToList();
            // Only picked serials are fetched, and only their detail id is selected, because the
            // result is used purely to count serials per detail below.
            var pickSns = EntityQueryerExtension.SplitContains<ChargeTaskSn, double>(detailIds, (temp) =>
            {
                return Query<ChargeTaskSn>().Where(x => temp.Contains(x.ChargeTaskDetailId)).Where(t => t.IsPicked == true).Select(t => new { Charge_Task_Detail_Id = t.ChargeTaskDetailId }).ToList();
            });
            // PickQty is the number of picked serials on each detail. Example: a detail with five
            // serials, two of them with IsPicked true, reports 2; a detail with no picked serials
            // reports 0.
            return new ChargeTaskData
            {
                Task = task,
                Details = details.Select(t => new ChargeTaskDetailData
                {
                    Data = t,
                    PickQty = pickSns.Where(x => x.ChargeTaskDetailId == t.Id).Count(),
                }).ToList(),
            };
        }

        /// <summary>
        /// 扫描出库的时候获取当前登录的用户处于执行状态的单子
        /// </summary>
        /// <param name="keyword"></param>
        /// <returns></returns>
        [ApiService]
        public virtual EntityList<ChargeTask> GetChargeTaskInBoxList(string keyword)
        {
            // Same lookup as the inbound and outbound lists; the Executing status argument is the
            // only difference.
            return GetChargeTaskList(keyword, ChargeTaskStatus.Executing);
        }

        /// <summary>
        /// 根据任务单编号获取扫描的序列号数据
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageNumber"></param>
        /// <param name="taskNo"></param>
        /// <returns></returns>
        [ApiService]
        public virtual EntityList<ChargeTaskSn> GetChargeTaskSnListByTaskNo(int pageSize, int pageNumber, string taskNo)
        {
            // The page size and number are passed to the query unchanged.
            var paging = new PagingInfo
            {
                PageSize = pageSize,
                PageNumber = pageNumber,
            };
            // The >= comparison depends on the numeric order of ChargeItemStatus. It keeps
            // AwaitingCharge and every status with a larger value, so reordering that enum changes
            // which serials appear here.
            var query = Query<ChargeTaskSn>().Where(t => t.ChargeTask.No == taskNo)
                                             .Where(t => t.Status >= ChargeItemStatus.AwaitingCharge);
            return query.ToList(paging, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取充电装盒界面所需数据
        /// </summary>
        /// <param name="keyword">单号或者序列号</param>
        /// <returns></returns>
        [ApiService]
        public virtual EntityList<ChargeTask> GetChargeTaskInboundList(string keyword)
        {
            return GetChargeTaskList(keyword, ChargeTaskStatus.Inbound);
        }

        /// <summary>
        /// 获取充电出库界面所需数据
        /// </summary>
        /// <param name="keyword"></param>
        /// <returns></returns>
        [ApiService]
        public virtual EntityList<ChargeTask> GetChargeTaskOutboundList(string keyword)
        {
            return GetChargeTaskList(keyword, ChargeTaskStatus.Outbound);
        }

        /// <summary>
        /// 通过编号获取单据
        /// </summary>
        /// <param name="no"></param>
        /// <returns></returns>
        [ApiService]
        public virtual ChargeTask GetTaskByNo(string no)
        {
            // Trimmed for the exact match on No; an unknown number throws instead of returning
            // null.
            no = no.Trim();
            return Query<ChargeTask>().Where(t => t.No == no).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty()) ?? throw new ValidationException("找不到充电单信息");
        }

        /// <summary>
        /// 根据明细编号获取所有的序列号
        /// </summary>
        /// <param name="detailId"></param>
        /// <returns></returns>
        [ApiService]
        public virtual EntityList<ChargeTaskSn> GetChargeTaskSnsByDetailId(double detailId)
        {
            // No status filter is applied: serials of the detail are returned in every status.
            var query = Query<ChargeTaskSn>().Where(t => t.ChargeTaskDetailId == detailId);
            return query.ToList(new EagerLoadOptions().LoadWithViewProperty());
        }
        #endregion

        #region 提交

        #region 扫描序列号提交

        /// <summary>
        /// 扫描条码
        /// </summary>
        /// <param name="label"></param>
        /// <param name="detailId"></param>
        /// <returns></returns>
        [ApiService]
        public virtual List<string> GetScanLabel(string label, double detailId)
        {
            // A missing or cancelled detail is rejected before any label is read or unbound.
            var detail = RF.GetById<ChargeTaskDetail>(detailId) ?? throw new ValidationException("找不到充电任务单明细信息。");
            if (detail.Status == ChargeTaskStatus.Cancelled)
                throw new ValidationException("该明细已被取消");
            HashSet<string> labels = new HashSet<string>();  //扫描出来的标签编号
            // Labels whose PackageNo equals the scanned code are children of that code. A
            // non-empty result means an outer box was scanned; an empty one means a single label
            // was scanned.
            var packingLabels = Query<PackingLabel>().Where(t => t.PackageNo == label).ToList();  //包装箱编号

            // 2、根据条码包装箱条码获取出库序列号列表
            if (packingLabels.Any())
            {
                if (packingLabels.Any())
                {
                    // Only children whose serial record has SNState 20 are kept, the same value
                    // the single-label branch requires. Children in other states are neither
                    // unbound nor returned.
                    var labelDats = AppRuntime.Service.Resolve<ILabel>().GetPackingLabelSnList(packingLabels.Select(t => t.No).ToList())
                                                                     .Where(t => t.SNState == 20)
                                                                     .Select(t => t.PackingLabel);
                    if (labelDats.Any())
                    {
                        //【充电装盒出库】通过扫描外箱条码进行【充电出库】操作时，解绑该外箱条码
                        var labelIds = labelDats.Select(t => t.Id).ToList();
                        // Every kept child is unbound, even one whose serial is not on this
                        // detail, because the membership check against the detail comes only after
                        // this step.
                        AppRuntime.Service.Resolve<ILabel>().LabelUnBinding(labelIds, false);
                        labelDats.ForEach(t => labels.Add(t.No));
                    }
                }
            }
            else//外箱条码下无子条码
            {
                var labelService = AppRuntime.Service.Resolve<ILabel>();
                var list = new List<string> { label };
                // Here the scanned code itself must resolve to a serial record; the first match is
                // used.
                var sn = labelService.GetPackingLabelSnList(list).FirstOrDefault() ?? throw new ValidationException("找不到标签信息");
                // Same SNState 20 requirement as the box branch, but here a mismatch throws
                // instead of being filtered out.
                if (sn.SNState != 20)
                    throw new ValidationException("标签条码不是出库状态，扫描失败");
                labels.Add(sn.PackingLabel.No);
                // Only a label that still sits in a box is unbound; a loose label is returned
                // without an unbinding call.
                if (sn.PackingLabel.PackageNo.IsNotEmpty())//条码与外箱条码有绑定关系时,需要进行解绑操作
                {
                    AppRuntime.Service.Resolve<ILabel>().LabelUnBinding(new List<double> { sn.PackingLabel.Id }, false);
                }
            }
            // Serial numbers of every ChargeTaskSn on the detail, whatever their status.
            var snnos = Query<ChargeTaskSn>().Where(t => t.ChargeTaskDetailId == detail.Id).Select(t => t.Sn).ToList().Select(t => t.Sn);
            // At least one collected label must belong to the detail, yet the whole label set is
            // returned. Example: a box with children A, B and C in state 20, checked against a
            // detail holding only B, returns A, B and C. A box with no child in state 20 leaves
            // the set empty and throws here.
            if (labels.Intersect(snnos).Count() == 0)
                throw new ValidationException("扫描的条码\\上级条码不存在于该明细的序列号，请检查条码");

            return labels.ToList();
        }

        #region 提交充电数据
        /// <summary>
        /// 提交充电出库数据
        /// </summary>
        /// <param name="submitData">本次扫描得到的序列号列表</param>
        [ApiService]
        public virtual void SubmitShipmentData(List<ChargeTaskSn> submitData)
        {
            // An empty submission is rejected before the transaction opens.
            if (!submitData.Any()) throw new ValidationException("没有扫描任何标签");

            using (var tran = DbAccesserFactory.TransactionScope())
            {
                // 1、从数据库重新加载待出库的序列号
                var snIds = submitData.Select(t => t.Id).Distinct().ToList();
                // Only the Id of each submitted item is used. Serials are reloaded and limited to
                // AwaitingOutbound, so status values sent by the client are ignored, and serials
                // that have already moved on, or are submitted twice, are skipped without error.
                var sns = EntityQueryerExtension.SplitContains<ChargeTaskSn, double>(snIds, (temp) =>
                {
                    return Query<ChargeTaskSn>().Where(t => temp.Contains(t.Id))
                                                .Where(t => t.Status == ChargeItemStatus.AwaitingOutbound)
                                                .ToList();
                });

                // 2、将扫描到的sn 修改成待充电状态 Awaiting charge status
                sns.ForEach(t => t.Status = ChargeItemStatus.AwaitingCharge);
                // Saved before the recomputation because UpdateDetailStatusBySns reads every
                // serial of the affected details again from the database within this transaction.
                RepositoryFactory.Save(sns);

                //3、计算明细和单头状态
                UpdateDetailStatusBySns(sns, (details) =>
                {
                    // The callback receives the detail objects that were just recomputed and
                    // saved, and rolls their statuses up to the task headers.
                    UpdateTaskStatusByDetails(details);
                });
                tran.Complete();
            }
        }

        /// <summary>
        /// 通过充电序列表计算充电明细状态
        /// </summary>
        /// <param name="chargeTaskSns"></param>
        private void UpdateDetailStatusBySns(EntityList<ChargeTaskSn> chargeTaskSns, Action<EntityList<ChargeTaskDetail>> action)
        {
            // Starts from the distinct details of the changed serials, then reloads every serial
            // of those details, not just the changed ones, because a detail's status depends on
            // all of them.
            var detailIds = chargeTaskSns.Select(t => t.ChargeTaskDetailId).Distinct().ToList();
            var sns = Query<ChargeTaskSn>().Where(t => detailIds.Contains(t.ChargeTaskDetailId)).ToList();
            var details = Query<ChargeTaskDetail>().Where(t => detailIds.Contains(t.Id)).ToList();
            foreach (var item in sns.GroupBy(t => t.ChargeTaskDetailId))
            {
                List<ChargeTaskSn> snItems = item.ToList();  //充电明细编号下所有序列号对象
                var detailId = item.Key;
                // First throws if a serial points to a detail the query above did not return.
                var detail = details.First(t => t.Id == detailId);  //序列号对应的充电明细
                // A detail takes a new status only when all its serials share one status. Example:
                // serials [AwaitingCharge, AwaitingCharge, AwaitingOutbound] match no branch, and
                // the detail keeps its current status; once the third is also AwaitingCharge, the
                // detail becomes Executing.
                if (!snItems.Any())  //状态变成取消
                {
                    detail.Status = ChargeTaskStatus.Cancelled;
                }
                else if (snItems.All(t => t.Status == ChargeItemStatus.AwaitingOutbound))  //状态变待出库
                {
                    detail.Status = ChargeTaskStatus.Outbound;
                }
                else if (snItems.All(t => t.Status == ChargeItemStatus.AwaitingCharge)) //状态变待充电
                {
                    detail.Status = ChargeTaskStatus.Executing;
                }
                else if (snItems.All(t => t.Status == ChargeItemStatus.AwaitingInbound)) //状态变待入库
                {
                    detail.Status = ChargeTaskStatus.Inbound;
                }
                else if (snItems.All(t => t.Status == ChargeItemStatus.InboundCompleted)) //状态变已完成
                {
                    detail.Status = ChargeTaskStatus.Completed;
                }
                // Saved inside the loop whether or not its status changed.
                RepositoryFactory.Save(detail);
            }
            // The callback gets all loaded details, the same objects updated above, so that header
            // statuses can be derived from them.
            action(details);
        }

        /// <summary>
        /// 通过充电明细计算充电单状态
        /// </summary>
        /// <param name="chargeTaskDetails"></param>
        private void UpdateTaskStatusByDetails(EntityList<ChargeTaskDetail> chargeTaskDetails)
        {
            // A single database timestamp is used for every cancelled and completed time written
            // in this call.
            var dbTime = RepositoryFactory.Find<ChargeTask>().GetDbTime();
            var taskIds = chargeTaskDetails.Select(t => t.ChargeTaskId).Distinct().ToList();
            // The other lines of each affected task are reloaded so the header reflects every
            // line. The statuses of the passed objects are then copied over the reloaded rows, so
            // the roll-up uses the newest values even where these differ from what was read.
            var details = Query<ChargeTaskDetail>().Where(t => taskIds.Contains(t.ChargeTaskId)).ToList();
            details.ForEach(t =>
            {
                var chargeTaskDetail = chargeTaskDetails.FirstOrDefault(x => x.Id == t.Id);
                if (chargeTaskDetail != null)
                    t.Status = chargeTaskDetail.Status;
            });

            foreach (var item in details.GroupBy(t => t.ChargeTaskId))
            {
                //去除取消的需求
                List<ChargeTaskDetail> detailItems = item.Where(t => t.Status != ChargeTaskStatus.Cancelled).ToList();  //充电单编号下所有明细对象
                var taskId = item.Key;
                // The update is built per task and gets Set clauses only in the branches below; a
                // mix such as Executing plus Inbound adds no Set clause for Status.
                var query = DB.Update<ChargeTask>().Where(t => t.Id == taskId);
                // Cancelled details are ignored before the checks, so a task whose remaining lines
                // all agree takes their status. Example: details [Cancelled, Inbound, Inbound]
                // make the task Inbound. If every detail is Cancelled, the task becomes Cancelled,
                // stamped with the database time and the current identity as canceller.
                if (!detailItems.Any())  //状态变成取消
                {
                    query.Set(t => t.Status, ChargeTaskStatus.Cancelled)
                         .Set(t => t.CancelledTime, dbTime)
                         .Set(t => t.CancellerId, AppRuntime.IdentityId);
                }
                else if (detailItems.All(t => t.Status == ChargeTaskStatus.Outbound))  //状态变出库
                {
                    query.Set(t => t.Status, ChargeTaskStatus.Outbound);
                }
                else if (detailItems.All(t => t.Status == ChargeTaskStatus.Inbound)) //状态变待入库
                {
                    query.Set(t => t.Status, ChargeTaskStatus.Inbound);
                }
                else if (detailItems.All(t => t.Status == ChargeTaskStatus.Executing)) //状态变执行中
                {
                    query.Set(t => t.Status, ChargeTaskStatus.Executing);
                }
                else if (detailItems.All(t => t.Status == ChargeTaskStatus.Completed)) //状态变已完成
                {
                    // Only when every remaining line is Completed are the lines' lot onhands
                    // stamped with LastChargeTime and taken off IsCharging; lot onhands of
                    // cancelled lines are not in this set.
                    var lotOnhandIds = detailItems.Select(t => t.LotOnhandId).Distinct();
                    query.Set(t => t.Status, ChargeTaskStatus.Completed)
                         .Set(t => t.CompletedTime, dbTime);
                    DB.Update<LotOnhand>().Where(t => lotOnhandIds.Contains(t.Id))
                                          .Set(t => t.LastChargeTime, dbTime)
                                          .Set(t => t.IsCharging, false)
                                          .Execute();
                }
                query.Execute();
            }
        }
        #endregion

        #endregion

        #region 装盒扫描提交

        /// <summary>
        /// 根据充电单编号和标签编号获取信息
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="no"></param>
        /// <returns></returns>
        [ApiService]
        public virtual ChargeTaskSn GetSnByNo(double taskId, string no)
        {
            // Matches the serial on this task only while it is AwaitingCharge; the same serial in
            // any other status, or on another task, throws.
            var query = Query<ChargeTaskSn>().Where(t => t.ChargeTaskId == taskId)
                                             .Where(t => t.Status == ChargeItemStatus.AwaitingCharge)
                                             .Where(t => t.Sn == no);
            return query.FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty()) ?? throw new ValidationException("该标签不存在或者不是待充电状态");
        }

        /// <summary>
        /// 充电设备入盒
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="sn"></param>
        [ApiService]
        public virtual void ChargeSnInbox(double taskId, string sn)
        {
            // The variable named task holds the ChargeTaskSn found by serial number within the
            // task, not a ChargeTask.
            var task = Query<ChargeTaskSn>().Where(t => t.Sn == sn && t.ChargeTaskId == taskId).FirstOrDefault() ?? throw new ValidationException("找不到标签信息，请检查扫描的标签是否正确");
            // Validation runs before the transaction opens, so a rejected scan writes nothing.
            if (task.Status != ChargeItemStatus.AwaitingCharge)
                throw new ValidationException("序列号状态不是待充电状态，无法装盒");
            using (var tran = DbAccesserFactory.TransactionScope())
            {
                // Serials move from AwaitingCharge to AwaitingInbound one scan at a time, and
                // detail and header statuses are recomputed after each scan, so a detail turns
                // Inbound only when its last serial is boxed.
                task.Status = ChargeItemStatus.AwaitingInbound;
                RepositoryFactory.Save(task);
                UpdateDetailStatusBySns(new EntityList<ChargeTaskSn>() { task }, (details) =>
                {
                    UpdateTaskStatusByDetails(details);
                });
                tran.Complete();
            }
        }

        /// <summary>
        /// 根据扫描的条码扫描都直接判断时是否是外箱条码
        /// </summary>
        /// <param name="no"></param>
        /// <param name="taskId"></param>
        /// <param name="erpWarehouseCode"></param>
        /// <returns></returns>
        [ApiService]
        public virtual PackingLabel GetScanBoxNo(string no, double taskId, string erpWarehouseCode)
        {
            no = no.Trim();
            // Both inputs are trimmed before the exact matches below. An empty erpWarehouseCode
            // skips the check that the label is in the same ERP sub-warehouse.
            erpWarehouseCode = erpWarehouseCode.Trim();
            //验证条码是否存在
            var label = Query<PackingLabel>().Where(t => t.No == no).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty()) ?? throw new ValidationException("找不到标签信息");

            //验证是否同一个ERP子库
            if (erpWarehouseCode.IsNotEmpty() && label.ErpWarehouseCode != erpWarehouseCode)
                throw new ValidationException("扫描的标签不在同一个ERP子库，请检查");

            // Reads every label in the scanned label's tree, meaning the same RootId, together
            // with its parent box number.
            var packingLabels = Query<PackingLabel>().Where(t => t.RootId == label.RootId)
                                                     .Select(t => new { t.No, Package_No = t.PackageNo })
                                                     .ToList()
                                                     .ToList();
            // The scanned code counts as an outer box only if some label in the tree names it as
            // PackageNo; a leaf label fails here.
            if (!packingLabels.Any(t => t.Package_No == no)) //如果扫描的不是外箱条码，则提示
                throw new ValidationException("请扫描外箱标签");

            // Every number in the tree, the box itself and any nested boxes included, is matched
            // against the task's serials.
            var nos = packingLabels.Select(x => x.No).ToList();
            var chargingCount = Query<ChargeTaskSn>().Where(t => nos.Contains(t.Sn))
                                                     .Where(t => t.ChargeTaskId == taskId)
                                                     .Where(t => t.Status == ChargeItemStatus.AwaitingInbound)
                                                     .Count();
            // At least one serial of this task in that tree must already be AwaitingInbound, as
            // set by ChargeSnInbox; otherwise the box is rejected.
            if (chargingCount <= 0)
                throw new ValidationException("扫描的标签并未装有充电的设备，请检查标签是否正确");

            // Returns the scanned label itself, loaded with its view properties.
            return label;
        }
        #endregion

        #region 装盒库位提交
        /// <summary>
        /// Compares the location's ERP warehouse code with the trimmed input code. The location
        /// code itself is not trimmed, so it must match exactly, and an unknown code throws.
        /// </summary>
        [ApiService]
        public virtual void CheckTargetLocation(string targetLoction, string erpWarehouseCode)
        {
            var storageLocation = Query<StorageLocation>().Where(t => t.Code == targetLoction).FirstOrDefault(new EagerLoadOptions().LoadWith(StorageLocation.ErpWarehouseProperty)) ?? throw new ValidationException("库位不存在");
            if (storageLocation.ErpWarehouse.Code != erpWarehouseCode.Trim())
                throw new ValidationException("入库仓库于原仓库不一致");
        }

        /// <summary>
        /// 充电装盒提交
        /// </summary>
        /// <param name="boxNos">箱子条码编号</param>
        /// <param name="targetLocationCode"></param>
        [ApiService]
        public virtual void ChargePackingInLocation(List<string> boxNos, string targetLocationCode, bool isUnbind)
        {
            // Finishes boxed serials: each serial under the given boxes that is AwaitingInbound
            // becomes InboundCompleted, statuses are rolled up, and serials whose detail location
            // differs from the target are moved there through IInvMove.
            IInventoryFrozenService invFrozenService = AppRuntime.Service.Resolve<IInventoryFrozenService>();
            targetLocationCode = targetLocationCode.Trim();
            //获取包装箱下的所有序列号
            var snNos = AppRuntime.Service.Resolve<ILabel>().GetPackingLabelDatasTree(boxNos).Select(t => t.Key);
            //获取充电任务单的明细  并修改明细状态为待入库的可以修改为已完成
            var sns = EntityQueryerExtension.SplitContains<ChargeTaskSn, string>(snNos, (temp) =>
            {
                // Only AwaitingInbound serials are taken; box contents in other statuses are
                // ignored, and an empty result still goes through the steps below.
                return Query<ChargeTaskSn>().Where(t => temp.Contains(t.Sn))
                                            .Where(t => t.Status == ChargeItemStatus.AwaitingInbound)
                                            .ToList(new EagerLoadOptions().LoadWithViewProperty());
            });
            // The status is changed in memory here and saved only inside the transaction below.
            sns.ForEach(t => t.Status = ChargeItemStatus.InboundCompleted);

            //获取目标库位
            var targetLocation = Query<StorageLocation>().Where(t => t.Code == targetLocationCode).FirstOrDefault() ?? throw new ValidationException("目标库位不存在");

            // A missing configuration or a missing UnFrozenReason stops the call before anything
            // is written.
            var frozenCfg = ConfigService.GetConfig<OnhandFrozenReasonConfigValue>(new OnhandFrozenReasonConfig(), typeof(ItemChargeViewModel));
            if (frozenCfg?.UnFrozenReason == null)
                throw new ValidationException("请在待充电列表配置解冻结原因");

            var lotLpnOnhandIds = sns.Select(t => t.LotLpnOnhandId).ToList();
            // The ChargeInv frozen record is written before the transaction opens. It uses the
            // frozen onhand ids among the serials' LotLpnOnhandIds and the summed Qty; for
            // example, three serials of Qty 1 record 3.
            var frozenOnhandIds = invFrozenService.GetFrozenOnhandIds(lotLpnOnhandIds);
            //记录充电解冻记录
            invFrozenService.CreateInvFrozen(frozenOnhandIds, frozenCfg.FrozenReasonId, sns.Sum(t => t.Qty), OrderType.ChargeInv);
            // Any failure inside writes a second record with OrderType.Inv for the same onhands
            // and quantity, then rethrows to the caller.
            try
            {
                using (var tran = DbAccesserFactory.TransactionScope())
                {
                    RepositoryFactory.Save(sns);

                    //计算充电单的状态
                    UpdateDetailStatusBySns(sns, (details) =>
                    {
                        UpdateTaskStatusByDetails(details);
                    });

                    //调用库存服务提交库存
                    //1、变更库位  库存记库位还在
                    foreach (var chargeSn in sns.GroupBy(t => t.ChargeTaskDetail.StorageLocationId))
                    {
                        // Serials are grouped by the location of their detail. Each serial becomes
                        // one move model whose barcode list holds only its own serial, with its
                        // own Qty and LotLpnOnhand.
                        var datas = chargeSn.ToList().Select(t => new SparePartRIDMoveModelBase()
                        {
                            ScanNo = t.Sn,
                            BarcodeList = new List<string>() { t.Sn },
                            LotLpnOnhandId = t.LotLpnOnhandId,
                            Lpn = t.LotLpnOnhand.Lpn,
                            TargetLocCode = targetLocationCode,
                            WarehouseId = t.ChargeTaskDetail.StorageLocation.WarehouseId,
                            Qty = t.Qty,
                            LocCode = t.ChargeTaskDetail.StorageLocation.Code,
                            TargetLocId = targetLocation.Id,
                            TargetLpn = "*",
                        });
                        // Serials whose detail location already equals the target submit no move
                        // but are still marked InboundCompleted. Example: for a group at location
                        // A-01 with target A-01, no move is sent.
                        var changeLocationDatas = datas.Where(t => t.LocCode != targetLocationCode).ToList();
                        if (changeLocationDatas.Any())
                        {
                            //变更库位
                            AppRuntime.Service.Resolve<IInvMove>().SubmitChargeReelIdData(changeLocationDatas);
                        }
                    }
                    
                    tran.Complete();
                }
            }
            catch (Exception ex)
            {
                //记录充电解冻记录回滚失败
                invFrozenService.CreateInvFrozen(frozenOnhandIds, frozenCfg.FrozenReasonId, sns.Sum(t => t.Qty), OrderType.Inv);
                throw ex;
            }
        }
        #endregion

        #endregion

        #region 取消
        /// <summary>
        /// Only the Outbound details of the given tasks are cancelled; details already Executing,
        /// Inbound or Completed stay as they are.
        /// </summary>
        public virtual void CancelTaskByIds(double[] ids)
        {
            var detailIds = Query<ChargeTaskDetail>().Where(t => ids.Contains(t.ChargeTaskId))
                                                     .Where(t => t.Status == ChargeTaskStatus.Outbound)
                                                     .Select(t => new { t.Id })
                                                     .ToList().Select(t => t.Id).Distinct().ToArray();
            using (var tran = DbAccesserFactory.TransactionScope())
            {
                CancelTaskDetailByIds(detailIds);
                tran.Complete();
            }
        }

        /// <summary>
        /// Cancels detail lines that are still Outbound. Their unfinished serial rows are deleted,
        /// a ChargeInv frozen record is written for the onhands, header statuses are recomputed,
        /// and the lot onhands lose their IsCharging flag.
        /// </summary>
        public virtual void CancelTaskDetailByIds(double[] detailIds)
        {
            //计算充电明细和充电单的状态信息
            var invFrozenService = AppRuntime.Service.Resolve<IInventoryFrozenService>();
            var details = Query<ChargeTaskDetail>().Where(t => detailIds.Contains(t.Id))
                                                   .Where(t => t.Status == ChargeTaskStatus.Outbound)
                                                   .ToList();

            //将出库状态的明细变更为取消
            details.ForEach(t => t.Status = ChargeTaskStatus.Cancelled);

            // InboundCompleted serials are kept, and their Qty is left out of the recorded total.
            var lotLpnOnhandSns = Query<ChargeTaskSn>().Where(t => t.Status != ChargeItemStatus.InboundCompleted)//充电完成的序列号不取消
                                                       .Where(t => detailIds.Contains(t.ChargeTaskDetailId))
                                                       .ToList(new EagerLoadOptions().LoadWithViewProperty());
            var frozenCfg = ConfigService.GetConfig<OnhandFrozenReasonConfigValue>(new OnhandFrozenReasonConfig(), typeof(ItemChargeViewModel));
            // This check runs after the statuses were changed in memory but before the transaction
            // opens, so a missing reason leaves the database unchanged.
            if (frozenCfg?.UnFrozenReason == null)
                throw new ValidationException("请在待充电列表配置解冻结原因");

            using (var tran = DbAccesserFactory.TransactionScope())
            {
                RepositoryFactory.Save(details);

                // The cancelled objects are passed in. UpdateTaskStatusByDetails copies their
                // statuses over the task's other lines and ignores cancelled ones, so a task with
                // no lines left becomes Cancelled with the current identity as canceller.
                UpdateTaskStatusByDetails(details);

                //现在库存悬挂的同时需要记录解冻原因  解冻记录明细的时候 LotLpnOnhand.OnhandType.Frozen
                var lotLpnOnhandIds = lotLpnOnhandSns.Select(t => t.LotLpnOnhandId).Distinct().ToList();
                var frozenOnhandIds = invFrozenService.GetFrozenOnhandIds(lotLpnOnhandIds);
                // Example: two serials of Qty 1 and one of Qty 2 record a quantity of 4 against
                // the frozen onhand ids.
                invFrozenService.CreateInvFrozen(frozenOnhandIds, frozenCfg.FrozenReasonId, lotLpnOnhandSns.Sum(t => t.Qty), OrderType.ChargeInv);
                // Marking the rows Deleted and saving them removes the serials from the task
                // entirely.
                lotLpnOnhandSns.ForEach(t => t.PersistenceStatus = PersistenceStatus.Deleted);
                RepositoryFactory.Save(lotLpnOnhandSns);

                //变更批次库存的正在充电为false  撤销了就重新进行充电
                var lotOnhandIds = details.Select(t => t.LotOnhandId).Distinct().ToList();
                // Unlike completion, only IsCharging is cleared here; LastChargeTime keeps its
                // earlier value.
                DB.Update<LotOnhand>().Where(t => lotOnhandIds.Contains(t.Id))
                                      .Set(t => t.IsCharging, false)
                                      .Execute();
                tran.Complete();
            }
        }

        #endregion

        /// <summary>
        /// 根据编号集合获取充电单
        /// </summary>
        /// <param name="billIds"></param>
        /// <param name="elo"></param>
        /// <returns></returns>
        public virtual EntityList<ChargeTask> GetChargeTasksByIds(List<double> billIds, EagerLoadOptions elo = null)
        {
            // The ids are handed to SplitContains, and elo, null by default, is passed unchanged
            // as the eager-load options.
            return EntityQueryerExtension.SplitContains<ChargeTask, double>(billIds, (ids) =>
            {
                return Query<ChargeTask>().Where(p => ids.Contains(p.Id)).ToList(null, elo);
            });
        }
    }
}
