/*
 * Handles merged shipping inspection bills, in which a master bill is linked to its child bills
 * through MasterBillId. Merging sets IsMerge and MergeState on the children and links them to a
 * newly saved master. Cancelling a merge unlinks children and deletes the master when too few
 * children remain. Saving or submitting a master copies its status onto its children. Changing the
 * standard version or the customer rebuilds the detail lines from standards. Key inspection item
 * records, keyed by item and inspection mode, are counted against the configured warning quantity
 * and flag matching details. Failed-list audits are submitted and audit result events are raised.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Core.Common;
using CYVIVO.Core.Inspections;
using CYVIVO.Defects;
using CYVIVO.Defects.Defects;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.Inspection;
using CYVIVO.Items.Items;
using CYVIVO.QMS.ApiInterface;
using CYVIVO.QMS.AuditFailedList;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.Configs;
using CYVIVO.QMS.Standards;
using CYVIVO.Resources.Employees;
using CYVIVO.Utils;
using CYVIVO.Data;
#endregion


namespace CYVIVO.OQC.ShippingInspBills
{
    /// <summary>
    /// Object: ShippingInspBill.
    /// A controller for model ShippingInspBill
    /// which offers data operations methods.
    /// </summary>
    public partial class ShippingInspBillController : BillBaseController, IInspBillInterface
    {
        ///<summary>
        ///子单据提交时，修改子单据检验值
        ///</summary>
        private EntityList<ShippingInspBill> SubmitChildBillsValue(ShippingInspBill shipBill)
        {
            //合并单据提交时，子单据质检状态、质检结果与主单据一致
            var childBillList = GetChildBills(shipBill.Id);
            // With no children nothing is saved, and a new empty list is returned instead of the
            // query result.
            if (childBillList.Count == 0)
            {
                return new EntityList<ShippingInspBill>();
            }

            foreach (var item in childBillList)
            {
                // Each child takes the master's result, end date and audit reference. Its status
                // becomes Inspectioned whatever the master's status is, and its inspector is the
                // current identity rather than the master's inspector.
                item.InspectionResult = shipBill.InspectionResult;
                item.InspectionStatus = InspectionStatus.Inspectioned;
                item.InspectDateEnd = shipBill.InspectDateEnd;
                item.InspectorId = AppRuntime.IdentityId;
                item.FailedListAuditId = shipBill.FailedListAuditId;
            }

            // All children are saved in one call after the loop, so none is written until every
            // one has been changed.
            RF.Save(childBillList);
            return childBillList;
        }

        ///<summary>
        ///带子单据保存
        ///</summary>
        public virtual void SaveChildrenValue(ShippingInspBill bill)
        {
            //作业保存时，子单据质检状态、质检员、质检时间、与主单据一致
            var childBilList = GetChildBills(bill.Id);
            // With no children the method returns before any save.
            if (childBilList.Count <= 0)
            {
                return;
            }
            else
            {
                foreach (var childBill in childBilList)
                {
                    // Only children still Undone take the master's values, so a child already set
                    // to Inspectioned by SubmitChildBillsValue keeps its own status, inspector and
                    // start date.
                    if (childBill.InspectionStatus != InspectionStatus.Undone)
                    {
                        continue;//防止单据被质检之后被更改
                    }
                    childBill.InspectionStatus = bill.InspectionStatus;
                    childBill.InspectorId = bill.InspectorId;
                    childBill.InspectDateBegin = bill.InspectDateBegin;
                }
            }
            // The whole list is saved, including the children skipped above.
            RF.Save(childBilList);
        }

        /// <summary>
        /// 获得合并的子单据列表
        /// </summary>
        public virtual EntityList<ShippingInspBill> GetChildBills(double treeId)
        {
            // treeId is compared with MasterBillId, so it is the master bill's Id; a bill that is
            // not a master yields an empty list.
            var list = Query<ShippingInspBill>().Where(p => p.MasterBillId == treeId).ToList();
            return list;
        }

        /// <summary>
        /// 合并方法
        /// </summary>
        /// <param name="data">合并单据列表</param>
        /// <param name="tempEntity">合并后的主单据</param>
        public virtual void MergeMethod(EntityList<ShippingInspBill> data, ShippingInspBill tempEntity)
        {
            // All three saves run in one transaction; an exception before Complete leaves neither
            // the flags nor the links written.
            using (var tran = DbAccesserFactory.TransactionScope(OqcEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                data.ForEach(p =>
                {
                    p.IsMerge = true;
                    p.MergeState = MergeState.HasMerged;
                });
                // The children are saved first with only their merge flags set.
                RF.Save(data);
                RF.Save(tempEntity);
                // The link is copied only after tempEntity has been saved, so MasterBillId gets
                // the Id the master holds after its own save; the children are then saved a second
                // time.
                data.ForEach(p => p.MasterBillId = tempEntity.Id);
                RF.Save(data);
                tran.Complete();
            }
        }

        /// <summary>
        /// 取消合并
        /// </summary>
        /// <param name="shipInspBills">出货检验单据列表</param>
        public virtual void CancelMergeMethod(List<ShippingInspBill> shipInspBills)
        {
            using (var tran = DbAccesserFactory.TransactionScope(OqcEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                // Work is done only when every bill passed in is a master with no MasterBillId of
                // its own. If any one is a child, nothing changes, but the transaction still
                // completes. An empty list passes the check and does nothing.
                if (shipInspBills.All(p => p.MasterBillId == null))
                {
                    foreach (var shippingInspBill in shipInspBills)
                    {
                        // Each child is unlinked and its result is cleared with its status set
                        // back to Undone, so it can be inspected again on its own.
                        EntityList<ShippingInspBill> bills = GetChildBills(shippingInspBill.Id);
                        bills.ForEach(p =>
                        {
                            p.MasterBillId = null;
                            p.IsMerge = false;
                            p.MergeState = MergeState.None;
                            p.InspectionResult = null;
                            p.InspectionStatus = InspectionStatus.Undone;
                        });
                        // The master is marked Deleted so that saving it removes it; it is saved
                        // before its children.
                        shippingInspBill.PersistenceStatus = PersistenceStatus.Deleted;
                        RF.Save(shippingInspBill);
                        RF.Save(bills);
                    }
                }
                tran.Complete();
            }
        }

        /// <summary>
        /// 取消合并
        /// </summary>
        /// <param name="bill">出货检验单据</param>
        public virtual void CancelMergeMethod(ShippingInspBill bill)
        {
            using (var tran = DbAccesserFactory.TransactionScope(OqcEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                // bill must be a child: its master is loaded through MasterBillId before that link
                // is cleared below.
                var id = bill.MasterBillId;
                var mainBill = RF.GetById<ShippingInspBill>(id);
                bill.IsMerge = false;
                bill.MergeState = MergeState.None;
                bill.MasterBillId = null;
                RF.Save(bill);
                // The children are queried after the bill's own save, so the removed bill is not
                // counted. With two children, removing one leaves 1, so the last child is unlinked
                // too and the master is deleted. With three children, 2 remain and the master is
                // kept.
                EntityList<ShippingInspBill> bills = GetChildBills(mainBill.Id);
                if (bills.Count <= 1)
                {
                    bills.ForEach(p =>
                    {
                        p.MasterBillId = null;
                        p.IsMerge = false;
                        p.MergeState = MergeState.None;
                        p.InspectionResult = null;
                        p.InspectionStatus = InspectionStatus.Undone;
                    });
                    mainBill.PersistenceStatus = PersistenceStatus.Deleted;
                    RF.Save(bills);
                }
                else
                {
                    // The master's quantity drops by the removed bill's quantity. Example:
                    // children of 100 and 200 make 300; removing the 100 leaves 200. Batch and
                    // receive record numbers are rebuilt from the remaining children's distinct
                    // non-empty values, joined with commas.
                    mainBill.Qty = mainBill.Qty - bill.Qty;
                    mainBill.BatchNo = String.Join(",", bills.Where(p => p.BatchNo.IsNotEmpty()).Select(p => p.BatchNo).Distinct());
                    mainBill.ReceiveRecordNo = String.Join(",", bills.Where(p => p.ReceiveRecordNo.IsNotEmpty()).Select(p => p.ReceiveRecordNo).Distinct());
                }
                // The master is saved either as a deletion or as an update, depending on the
                // branch taken.
                RF.Save(mainBill);
                tran.Complete();
            }
        }

        /// <summary>
        /// 修改标准版本号
        /// </summary>
        public virtual ShippingInspBill ChangeStandardVersion(ShippingInspBill shipBill)
        {
            // The stored copy is checked rather than the passed object, so a bill already
            // submitted elsewhere is refused; a bill not found in storage passes the check.
            var bill = RF.GetById<ShippingInspBill>(shipBill.Id);
            if (bill != null && bill.InspectionStatus == InspectionStatus.Inspectioned)
                throw new ValidationException("该单据已被提交，请退出");
            var controller = AppRuntime.Service.Resolve<StandardsController>();
            //出货产品检验标准  
            shipBill.ItemStandardId =
                controller.CountStandard(InspectionType.OQC, shipBill.ItemId, shipBill.ProductStandardVer,
                    shipBill.CustomerId)
                    ?.Id;
            var itemCtrl = AppRuntime.Service.Resolve<Items.ItemController>();
            var itemCategoryRalation = itemCtrl.GetQualityCategory(shipBill.ItemId, CategoryType.QualityCategory);
            if (itemCategoryRalation == null || itemCategoryRalation.ItemCategory == null)
            {
                // When the quality category is missing and the Item navigation is also null, the
                // method returns null without saving instead of throwing.
                if (shipBill.Item == null) return null;
                throw new ValidationException("产品{0}[{1}]尚未维护质量分类".L10nFormat(shipBill.Item.Code, shipBill.Item.Name));
            }
            //出货类别检验标准  
            shipBill.CategoryStandardId = controller.GetCategoryInspStandardByCustomerId(InspectionType.OQC,
                itemCategoryRalation.ItemCategoryId.Value, shipBill.CategoryStandardVer, shipBill.CustomerId)?.Id;

            // Details are rebuilt from the new standards before the save, so the saved bill
            // carries the new lines.
            BuildDetails(shipBill);

            RF.Save(shipBill);
            return shipBill;
        }

        /// <summary>
        /// 修改客户字段后，重新获取产品标准和类别标准
        /// </summary>
        public virtual ShippingInspBill ChangeCustomer(ShippingInspBill bill)
        {
            #region 出货类别检验标准--系统检验方案

            var itemCtrl = AppRuntime.Service.Resolve<Items.ItemController>();
            var itemCategoryRalation = itemCtrl.GetQualityCategory(bill.ItemId, CategoryType.QualityCategory);
            // Unlike ChangeStandardVersion, this path reads bill.Item.Code for the message without
            // checking Item for null.
            if (itemCategoryRalation == null || itemCategoryRalation.ItemCategory == null)
                throw new ValidationException("产品{0}[{1}]尚未维护质量分类".L10nFormat(bill.Item.Code, bill.Item.Name));
            //出货产品检验标准
            var controller = AppRuntime.Service.Resolve<StandardsController>();
            // The highest versions for the customer are taken, and their version numbers are
            // stored on the bill alongside the Ids.
            var productRST = controller.GetHighestVersionDoc(bill.ItemId, InspectionType.OQC, bill.CustomerId);
            //类别
            var categoryStandard =
                controller.GetHighestCategoryVersionDoc(itemCategoryRalation.ItemCategoryId.Value, InspectionType.OQC,
                    bill.CustomerId);
            #endregion
            bill.ItemStandardId = productRST?.Id;
            bill.ProductStandardVer = productRST?.Version;
            bill.CategoryStandardId = categoryStandard?.Id;
            bill.CategoryStandardVer = categoryStandard?.Version;
            // Only a bill with neither standard is refused; one of the two is enough.
            if (!bill.ItemStandardId.HasValue && !bill.CategoryStandardId.HasValue)
                throw new ValidationException("单据：{0}，未维护{1}标准".L10nFormat(bill.No, EnumViewModel.EnumToLabel(InspectionType.OQC)));

            BuildDetails(bill);
            RF.Save(bill);
            return bill;
        }


        [IgnoreProxy]
        protected virtual void BuildDetails(ShippingInspBill shipBill)
        {
            // Value lists are emptied before the details themselves are removed.
            shipBill.DetailList.ForEach(p => p.ValueList.Clear());
            shipBill.DetailList.Clear();
            var inspBillDetails = GetInspBillDetail(shipBill); //真正的标准检验项目单身来源

            #region 判断检验项目变化情况 运用：替代料标准

            // The list was cleared just above, so this branch always runs and the details are
            // replaced by the ShippingInspBillDetail entries from GetInspBillDetail.
            if (shipBill.DetailList.Count == 0)
                shipBill.DetailList.AddRange(inspBillDetails.BillDetails.OfType<ShippingInspBillDetail>());
            // The configured Qty caps how many value rows a detail gets; Qty.Value throws if the
            // config has no Qty.
            var qtyConfig =
                ConfigService.GetConfig<ValueConfigValue>(new ValueConfig(), typeof(ShippingInspBill)); //获得出货量验查值

            foreach (
                ShippingInspBillDetail item in
                    shipBill.BillDetails)
            {
                // Value numbering restarts at 1 for each detail.
                int valueIndex = 1;

                // IsEnable simply mirrors IsSuitable.
                if (item.IsSuitable) item.IsEnable = true;

                if (!item.IsSuitable) item.IsEnable = false;

                // Macro details keep their IsEnable setting but get no value rows.
                if (item.CheckTag == CheckTag.Macro) continue;

                // Row count is the smaller of SamplingQty (cast to int) and the configured Qty.
                // Example: SamplingQty 13 with Qty 5 gives 5 rows; SamplingQty 3 gives 3.
                item.ValueList.AddRange(BuildShipInspVals(Math.Min((int)item.SamplingQty, qtyConfig.Qty.Value)));

                // Rows are numbered 1 to n in the order they were built.
                item.ValueList.ForEach(a => a.Index = valueIndex++);
            }

            // Key flags are reapplied only when the bill was already marked as having key items.
            if (shipBill.HasKeyInspItems)
                UpdateDetailsIsKeyInspItems(shipBill);
            #endregion
        }

        /// <summary>
        /// Key item records belong to an item and inspection mode, not to a single bill, so every
        /// bill with the same pair shares them.
        /// </summary>
        public virtual EntityList<ShipInspBillInspItem> IsKeyInspItem(ShippingInspBill bill)
        {
            var inspItemList =
                Query<ShipInspBillInspItem>().Where(p => p.ItemId == bill.ItemId && p.InspectionModeId == bill.InspectionModeId)
                    .ToList();
            return inspItemList;
        }

        public virtual bool UpdateKeyInspItemInfo(ShippingInspBill shipBill)
        {
            using (var tran = DbAccesserFactory.TransactionScope(OqcEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                var keyInspItemrConfigValue = ConfigService.GetConfig<FailedItemWarningConfigValue>(new FailedItemWarningConfig(), typeof(ShippingInspBill));

                var keyInspItemList = IsKeyInspItem(shipBill);
                // With no records, nothing is saved and the bill's current flag is returned
                // unchanged.
                if (keyInspItemList.Count > 0)
                {
                    shipBill.HasKeyInspItems = true;
                    RF.Save(shipBill);
                    foreach (var item in keyInspItemList)
                    {
                        // The counter rises only while it is below a set WarningQty; a value under
                        // 1 becomes 1. Example with WarningQty 3: 0→1, 1→2, 2→3; at 3 the record
                        // is marked Deleted. The update sets IsKeyInspItems on every stored detail
                        // with that standard item Id, whatever bill it belongs to.
                        if (item.CumulativeQty < keyInspItemrConfigValue.WarningQty && keyInspItemrConfigValue.WarningQty != null)
                        {
                            item.CumulativeQty = item.CumulativeQty < 1 ? 1 : item.CumulativeQty + 1;
                            DB.Update<ShippingInspBillDetail>().Set(p => p.IsKeyInspItems, true).Where(p => p.StandardInspectItemId == item.InspectionItemId).Execute();
                        }
                        else
                            item.PersistenceStatus = PersistenceStatus.Deleted;
                        // The whole list is saved on every pass of the loop.
                        RF.Save(keyInspItemList);
                    }
                }
                tran.Complete();
                // Returns true whenever at least one record existed, even if all of them were
                // marked Deleted.
                return shipBill.HasKeyInspItems;
            }
        }
        /// <summary>
        /// 同步检验项关键项信息
        /// </summary>
        /// <param name="shipBill">出货检验单</param>
        public virtual ShippingInspBill UpdateDetailsIsKeyInspItems(ShippingInspBill shipBill)
        {
            var keyInspItemrConfigValue = ConfigService.GetConfig<FailedItemWarningConfigValue>(
                new FailedItemWarningConfig(), typeof(ShippingInspBill));
            var keyInspItemList = IsKeyInspItem(shipBill);
            if (keyInspItemList.Count > 0)
            {
                foreach (var item in keyInspItemList)
                {
                    // Here a counter equal to WarningQty still flags details, whereas
                    // UpdateKeyInspItemInfo stops counting at that value.
                    if (item.CumulativeQty <= keyInspItemrConfigValue.WarningQty &&
                        keyInspItemrConfigValue.WarningQty != null)
                    {
                        // Details are matched by StandardInspectItemId; the bill flag is set only
                        // if at least one detail matched.
                        var detail = shipBill.DetailList.Where(p => p.StandardInspectItemId == item.InspectionItemId);
                        detail.ForEach(p => p.IsKeyInspItems = true);
                        if (detail.Any())
                            shipBill.HasKeyInspItems = true;
                    }
                }
            }
            else
            {
                // With no key records, flags are carried over from details held in DeletedList to
                // current details with the same standard item Id, so a rebuilt list keeps the
                // flags of the lines it replaced.
                if (shipBill.DetailList.DeletedList.Count > 0)
                {
                    shipBill.DetailList.DeletedList.ForEach(item =>
                   {
                       var deletedDetail = item as ShippingInspBillDetail;
                       if (deletedDetail.IsKeyInspItems)
                       {
                           shipBill.DetailList.Where(p => p.StandardInspectItemId == deletedDetail.StandardInspectItemId)
                              .ForEach(p => p.IsKeyInspItems = deletedDetail.IsKeyInspItems);
                       }
                   });
                }
            }
            return shipBill;
        }

        /// <summary>
        /// 出货标准检验关键项检查
        /// </summary>
        /// <param name="bill">出货检验单</param>
        private void KeyInspItemWarning(ShippingInspBill bill)
        {
            var keyInspItemrConfigValue = ConfigService.GetConfig<FailedItemWarningConfigValue>(
                new FailedItemWarningConfig(), typeof(ShippingInspBill));

            // A WarningQty below 1 turns key item tracking off.
            if (keyInspItemrConfigValue.WarningQty < 1)
                return;

            // The standard item Ids of failed details are collected; the same Id can appear more
            // than once.
            var inspItemIds = new List<double>();
            bill.DetailList.Where(p => p.InspectionResult == InspectionResult.Fail)
                .ForEach(a => inspItemIds.Add(a.StandardInspectItemId));
            for (int i = 0; i < inspItemIds.Count; ++i)
            {

                #region 出货检验单关键项检查

                var templeJudgeKeyInspItemIsNotAccumulate =
                    Query<ShipInspBillInspItem>().Where(
                        p => p.InspectionItemId == inspItemIds[i] && p.ItemId == bill.ItemId &&
                            p.InspectionModeId == bill.InspectionModeId).ToList();
                // An existing record for the same inspection item, item and mode is left alone, so
                // each pair gets at most one record here.
                if (templeJudgeKeyInspItemIsNotAccumulate.Count > 0)
                    continue;

                var addKeyInspItem = new ShipInspBillInspItem()
                {
                    ItemId = bill.ItemId,
                    InspectionModeId = bill.InspectionModeId,
                    InspectionItemId = inspItemIds[i]
                };
                // Each new record is saved on its own, with CumulativeQty left at its default.
                RF.Save(addKeyInspItem);

                #endregion
            }
        }

        /// <summary>
        /// 提交检验失败单
        /// </summary>
        /// <param name="bill">检验单据</param>
        /// <param name="failedListAudit">检验失败单据</param>
        public virtual ShippingInspBill SubmitFailedAuditList(ShippingInspBill bill, FailedListAudit failedListAudit)
        {
            using (var tran = DbAccesserFactory.TransactionScope(OqcEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                var fla = failedListAudit;
                // An audit that is not new is forced to Modified so that the save writes the
                // changes below.
                if (fla.PersistenceStatus != PersistenceStatus.New)
                    fla.PersistenceStatus = PersistenceStatus.Modified;

                fla.AudittingState = AudittingState.Audited;
                // The decision date comes from the database clock, and the decision person is the
                // Employee whose Id is the current identity.
                fla.DecisionDate = (fla.GetRepository() as EntityRepository).GetDbTime();
                fla.DecisionPenson = RF.GetById<Employee>(AppRuntime.IdentityId);

                RF.Save(fla);

                // The audit save and the result events run in the same transaction.
                var childBills = GetChildBills(bill.Id);
                AuditResultSumitted(bill, childBills);
                tran.Complete();
            }
            return bill;
        }



        /// <summary>
        /// 获得待签核单据  为flySurface用
        /// </summary>
        public virtual EntityList<ShippingInspBill> GetWaittingShipInspBills(double? workShopId = null, string[] lineId = null)
        {
            // Only Undone bills created on or after today's local date are returned.
            var entity = Query<ShippingInspBill>().Where(p => p.InspectionStatus == InspectionStatus.Undone && p.CreateDate >= DateTime.Now.Date);//待质检
            if (workShopId.HasValue)
                entity.Where(p => p.EnterpriseId == workShopId);
            if (lineId != null)
            {
                var ids = new List<double>();
                // Line ids are parsed with Double.Parse, so a non-numeric entry throws
                // FormatException; the ids then filter on ResourceId.
                lineId.ForEach(p => ids.Add(Double.Parse(p)));
                entity.Where(ids.CreateContainsExpression<ShippingInspBill>("x", "ResourceId"));
            }

            return entity.ToList();
        }

        /// <summary>
        /// 审核完成，产生合格率记录
        /// </summary>
        public virtual void AuditResultSumitted(ShippingInspBill bill, EntityList<ShippingInspBill> childBill)
        {
            var eventList = new List<ShippingBillSubmittedEvent>();

            // An unmerged bill reports for itself. For a master, only its children report, never
            // the master. Bills without an InspLogId are skipped.
            if (childBill.Count == 0)
            {
                if (!bill.InspLogId.HasValue) return; //时间太仓促，ORDER单不能质检，而产生的检验记录
                eventList.Add(CreateBillInspSubmittedEvent(bill));
            }
            else
            {
                childBill.ForEach(e =>
                {
                    if (!e.InspLogId.HasValue) return; //时间太仓促，ORDER单不能质检，而产生的检验记录
                    eventList.Add(CreateBillInspSubmittedEvent(e));
                });
            }
            // UpdateAuditResult is called even when every bill was skipped and the list is empty.
            AppRuntime.Service.Resolve<IProductInsp>().UpdateAuditResult(eventList);
        }

        /// <summary>
        /// 出货检验模式是否被使用
        /// </summary>
        /// <param name="modeId">检验模式ID</param>
        public virtual bool ShipBillHasInspectionMode(double modeId)
        {
            // Counts bills whose InspectionModeId equals modeId; any count above zero means the
            // mode is in use.
            var controller = Query<ShippingInspBill>();
            controller.Where(p => p.InspectionModeId == modeId);
            return controller.Count() > 0;
        }
    }
}
