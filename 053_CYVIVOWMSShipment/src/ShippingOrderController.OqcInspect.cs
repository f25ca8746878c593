/*
 * Lists shipping-order lines that still await outbound quality inspection, and submits chosen
 * orders or lines for that inspection. Both submit methods follow the same path inside one
 * transaction scope: they load the orders, check that enough of them were found, then call
 * ValidatShippingOrderForOqc and then ShippingOrderOqcInspect. The scope is completed only after
 * both steps return. A line qualifies when it is picking or part-picking and has no inspection
 * state, is not inspected, or was inspected with a not-accepted result. The optional type decides
 * how part-picked lines are split before an inspection record is created for each order.
 */
using CYVIVO.CSM.Customers;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Items;
using CYVIVO.Resources.Employees;
using CYVIVO.WMS.Inspections;
using CYVIVO.WMS.Shipment.Configs;
using CYVIVO.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Data;
using CYVIVO.WMS.Common;
using CYVIVO.Data.Transaction;
using CYVIVO.Common.Configs;

namespace CYVIVO.WMS.Shipment
{
    public partial class ShippingOrderController
    {

        /// <summary>
        /// 获取OQC报检的数据
        /// </summary>
        /// <param name="warehouseId"></param>
        /// <param name="keyword"></param>
        /// <param name="pickingDate"></param>
        /// <param name="pageNumber"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public virtual EntityList<ShippingOrderDetail> GetShippingOrderDetailByOqcDatas(double warehouseId, string keyword, string pickingDate, int pageNumber, int pageSize)
        {
            // The inner joins keep only lines whose order ships from warehouseId and whose item
            // exists. Supplier, customer and enterprise are left-joined, so orders without them
            // stay in the list.
            var query = Query<ShippingOrderDetail>()
                .Join<ShippingOrder>((d, s) => d.ShippingOrderId == s.Id && s.ShippingWareHouseId == warehouseId)
                .Join<CYVIVO.Items.Item>((d, h) => d.ItemId == h.Id)
                .LeftJoin<ShippingOrder, Supplier>((s, t) => s.SupplierId == t.Id)
                .LeftJoin<ShippingOrder, Customer>((s, c) => s.CustomerId == c.Id)
                .LeftJoin<ShippingOrder, CYVIVO.Resources.Enterprises.Enterprise>((s, e) => s.EnterpriseId == e.Id);

            // This SQL filter accepts lines that are not inspected or have a not-accepted result.
            // It does not repeat the in-memory test used by the submit methods.
            query.Where<ShippingOrder>((d, s) => (d.OrderState == ShippingOrderState.Picking || d.OrderState == ShippingOrderState.PartPicking)
            && (d.QuaInspectionState == QuaInspectionState.NotInspecte || d.InspectionResult == InspectionResult.NotAccepted));
            if (!string.IsNullOrEmpty(keyword))
            {
                // Parameters bind in join order: a is the order, s the supplier, c the customer, e
                // the enterprise and h the item. A match on any of their codes or names, or on the
                // order number, keeps the line.
                query.Where<ShippingOrder, Supplier, Customer, CYVIVO.Resources.Enterprises.Enterprise, CYVIVO.Items.Item>((d, a, s, c, e, h) => a.No.Contains(keyword) || s.Code.Contains(keyword) || s.Name.Contains(keyword) || c.Code.Contains(keyword) || c.Name.Contains(keyword) || e.Code.Contains(keyword) || e.Name.Contains(keyword) || h.Code.Contains(keyword) || h.Name.Contains(keyword));
            }
            if (!string.IsNullOrEmpty(pickingDate))
            {
                // Any text that DateTime.TryParse accepts is allowed, and the time part is
                // discarded. For example, "2020-03-05 14:00" keeps lines created from midnight up
                // to, but not including, the next midnight.
                if (!DateTime.TryParse(pickingDate, out DateTime dateTime))
                {
                    throw new ValidationException("日期格式不正确!".L10N());
                }
                query.Where(p => p.CreateDate >= dateTime.Date && p.CreateDate < dateTime.Date.AddDays(1));
            }

            //过滤掉不检验质检的出库单类型
            var transactionController = AppRuntime.Service.Resolve<TransactionController>();
            var funOrderTypes = transactionController.GetFunctionsByIsOqc(true);
            // When no order type is flagged for OQC, this filter is skipped and all order types
            // pass.
            if (funOrderTypes.Count > 0)
            {
                query.Where<ShippingOrder>((d, a) => funOrderTypes.Contains(a.OrderType));
            }
            var pagingInfo = new PagingInfo { PageNumber = pageNumber, PageSize = pageSize };
            // Distinct drops duplicate rows the joins may produce before the rows are sorted
            // newest first and paged.
            return query.Distinct().OrderByDescending(p => p.CreateDate).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// Oqc检验发运单
        /// </summary>
        /// <param name="shippingOrderIdList"></param>
        /// <param name="type">满足条件（发运单明细拣货状态为部分拣货 或 拣货 并且质检状态为空或未检验或者质检状态=已质检且质检结果=不合格）的部分拣货明细处理方式: 1-取消未拣货的分配并更新原明细单， 2-生成补偿明细单并更新原明细单；均生成发运单项对应的检验结果（发运单头.质检状态、发运单头.质检结果）</param>
        public virtual void OqcInspectShippingOrder(List<double> shippingOrderIdList, int? type = null)
        {
            using (var scope = DbAccesserFactory.TransactionScope())
            {
                // The update has no Set clause. It is run against the chosen orders inside the
                // scope before they are read.
                DB.Update<ShippingOrder>().Where(p => shippingOrderIdList.Contains(p.Id)).Execute();
                var shippingOrderList = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrders(shippingOrderIdList);
                // Throws when fewer orders come back than ids were passed, so one unknown id
                // rejects the whole batch.
                if (shippingOrderList.Count < shippingOrderIdList.Count)
                {
                    throw new ValidationException("您想OQC报检的发运单不存在于系统！".L10N());
                }
                List<double> shippingOrderDetailIds = new List<double>();
                // Only qualifying lines are collected, so the later steps in this path never see
                // lines in other states.
                shippingOrderList.ForEach(p => p.ShippingOrderDetailList
                                    .Where(q => (q.OrderState == ShippingOrderState.PartPicking || q.OrderState == ShippingOrderState.Picking) && (!q.QuaInspectionState.HasValue || (q.QuaInspectionState == QuaInspectionState.NotInspecte) || (q.QuaInspectionState == QuaInspectionState.Inspeced && q.InspectionResult.GetValueOrDefault() == InspectionResult.NotAccepted)))
                                    .ForEach(q => shippingOrderDetailIds.Add(q.Id)));
                // Validation runs before any change, and any exception leaves scope.Complete
                // unreached.
                ValidatShippingOrderForOqc(shippingOrderList, shippingOrderDetailIds);
                ShippingOrderOqcInspect(shippingOrderList, shippingOrderDetailIds, type);
                scope.Complete();
            }
        }

        private void ValidatShippingOrderForOqc(EntityList<ShippingOrder> shippingOrderList, List<double> shippingOrderDetailIds = null)
        {
            // A null or empty list is rejected here, so an order batch with no qualifying lines
            // fails before the per-order checks run.
            if (shippingOrderDetailIds == null || shippingOrderDetailIds.Count == 0)
                throw new ValidationException("不存在需要OQC报检的发运单明细数据".L10N());

            // The label passed in is the operation name used in CheckSoIsReqCancel's messages.
            CheckSoIsReqCancel(shippingOrderList, "OQC报检".L10N());
            bool isOqcQms = false;
            // Item category checks run only when this QMS config exists and its OqcQmsRule is
            // true.
            var item = ConfigService.GetConfig<ShippingOqcQmsConfigValue>(new ShippingOqcQmsConfig(), typeof(ShippingOqcInspection));
            if (item != null && item.OqcQmsRule)
            {
                isOqcQms = item.OqcQmsRule;
            }

            shippingOrderList.ForEach(p =>
            {
                // Like the collection step, this filter accepts a null
                // QuaInspectionState. Each order must keep at least one qualifying line, or the
                // whole batch is rejected.
                var soDetailList = p.ShippingOrderDetailList
                                   .Where(q => shippingOrderDetailIds.Contains(q.Id) &&
                                           (q.OrderState == ShippingOrderState.PartPicking || q.OrderState == ShippingOrderState.Picking) && (!q.QuaInspectionState.HasValue || (q.QuaInspectionState == QuaInspectionState.NotInspecte) || (q.QuaInspectionState == QuaInspectionState.Inspeced && q.InspectionResult.GetValueOrDefault() == InspectionResult.NotAccepted))).ToList(); ;
                if (!soDetailList.Any())
                    throw new ValidationException("发运单:[{0}]不存在明细状态为部分拣货、拣货之一，并且其质检状态为未报检、已质检并且质检结果为不合格之一".L10nFormat(p.No));

                if (isOqcQms)
                {
                    // The check looks only at the relation rows returned for these items. It
                    // rejects the batch when any of those rows has no category id.
                    var itemIds = soDetailList.Select(q => q.ItemId).Distinct().ToList();
                    var itemRelations = AppRuntime.Service.Resolve<ItemController>().GetItemCategoryRelations(itemIds);
                    if (itemRelations.Any(q => q.ItemCategoryId == null))
                    {
                        throw new ValidationException("物料没有维护质量类别编码，无法报检".L10N());
                    }
                }
            });
        }

        /// <summary>
        /// 根据发运单明细自动报检
        /// </summary>
        /// <param name="soDtlIds"></param>
        public virtual void AutoSentSoDtlOqcData(List<double> soDtlIds)
        {
            var cancelConfig = ConfigService.GetConfig<CancelShippingConfigValue>(new CancelShippingConfig(), typeof(ShippingOrder));
            // The call is skipped when the cancel-shipping config is missing, when OQC is
            // disabled, or when the list is empty. Because the null config check comes first,
            // soDtlIds is not touched when that config is missing.
            if (cancelConfig != null && cancelConfig.IsEnableOqc && soDtlIds.Any())
            {
                OqcInspectShippingOrderDetail(soDtlIds);
            }
        }

        /// <summary>
        /// Oqc检验发运单明细
        /// </summary>
        /// <param name="shippingOrderDetailIdList"></param>
        /// <param name="type">满足条件（发运单明细拣货状态为部分拣货 或 拣货 并且质检状态为空或未检验或者质检状态=已质检且质检结果=不合格）的部分拣货明细处理方式: 1-取消未拣货的分配并更新原明细单， 2-生成补偿明细单并更新原明细单；均生成发运单项对应的检验结果（发运单头.质检状态、发运单头.质检结果）</param>
        public virtual void OqcInspectShippingOrderDetail(List<double> shippingOrderDetailIdList, int? type = null)
        {
            using (var scope = DbAccesserFactory.TransactionScope())
            {
                // As in the order path, an update with no Set clause is run on the chosen lines
                // before they are loaded.
                DB.Update<ShippingOrderDetail>().Where(p => shippingOrderDetailIdList.Contains(p.Id)).Execute();
                var shippingOrderDetailList = new EntityList<ShippingOrderDetail>();
                var shippingOrderList = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrdersByDetail(shippingOrderDetailIdList);
                // The matching lines are cloned into a separate list that is used only for the
                // existence count below.
                shippingOrderList.ForEach(p => shippingOrderDetailList.Add(p.ShippingOrderDetailList.Where(q => shippingOrderDetailIdList.Contains(q.Id)).Clone().ToList()));
                if (shippingOrderDetailList.Count < shippingOrderDetailIdList.Count)
                {
                    throw new ValidationException("您想OQC报检的发运单明细不存在于系统！".L10N());
                }
                // Unlike the order path, the raw id list is passed on. Lines in non-qualifying
                // states reach ShippingOrderOqcInspect, where the state filter drops them from
                // splitting and inspection, but the final reset loop still marks them.
                ValidatShippingOrderForOqc(shippingOrderList, shippingOrderDetailIdList);
                ShippingOrderOqcInspect(shippingOrderList, shippingOrderDetailIdList, type);
                scope.Complete();
            }
        }

        private void ShippingOrderOqcInspect(EntityList<ShippingOrder> shippingOrderList, List<double> shippingOrderDetailIdList, int? type = null)
        {
            //需取消的拣货分配单
            List<double> closeAssigns = new List<double>();
            List<InvCollectData> cancelInvDataList = new List<InvCollectData>();

            // Serial records are loaded once for all lines, changed in memory during type 2
            // splitting, and saved once after the loop.
            var soSns = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderSnByDetail(shippingOrderDetailIdList);

            string employeeCode = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
            //生成发运单项对应的检验结果（发运单头.质检状态、发运单头.质检结果）
            //生成发运单项结果（质检员工Id,质检时间,质检结果）
            shippingOrderList.ForEach(p =>
            {
                // soDtls is fixed here. A compensation line added by type 2 is not in it and is
                // not sent for inspection.
                var soDtls = p.ShippingOrderDetailList.Where(q => shippingOrderDetailIdList.Contains(q.Id) &&
                                            (q.OrderState == ShippingOrderState.PartPicking || q.OrderState == ShippingOrderState.Picking) && (!q.QuaInspectionState.HasValue || (q.QuaInspectionState == QuaInspectionState.NotInspecte) || (q.QuaInspectionState == QuaInspectionState.Inspeced && q.InspectionResult.GetValueOrDefault() == InspectionResult.NotAccepted))).ToList();

                // Type 1 shrinks each part-picked line to what was picked. Confirmed but unpicked
                // assignments are deleted, and their stock allocation is queued for release.
                if (type == 1)
                {
                    soDtls.Where(q => q.OrderState == ShippingOrderState.PartPicking).ForEach(q =>
                    {
                        // Setting the status to Deleted also removes these assignments from the
                        // AssignQty and PurchaseAssignQty sums just below.
                        p.ShippingOrderAssignList.Where(a => a.ShippingOrderDetailId == q.Id && a.IsConfirm && !a.IsPicking).ForEach(a =>
                        {
                            closeAssigns.Add(a.Id);
                            cancelInvDataList.Add(AddSoCollectData(p, q, a, 1, employeeCode));
                            a.PersistenceStatus = PersistenceStatus.Deleted;
                        });

                        //更新发运单项的分配数量、取消数量

                        q.CancelQty = (q.ExpectQty - q.PickingQty);
                        // Example: ExpectQty 10 with PickingQty 6 gives CancelQty 4. With a picked
                        // assignment of 6 and an unpicked one of 4, the unpicked one is deleted
                        // and AssignQty becomes 6.
                        q.AssignQty = p.ShippingOrderAssignList.Where(a => a.ShippingOrderDetailId == q.Id && a.IsConfirm && a.PersistenceStatus != PersistenceStatus.Deleted).Sum(a => a.AssignQty);
                        q.PurchaseAssignQty = p.ShippingOrderAssignList.Where(a => a.ShippingOrderDetailId == q.Id && a.IsConfirm && a.PersistenceStatus != PersistenceStatus.Deleted).Sum(a => a.PurchaseAssignQty.GetValueOrDefault());

                        AppRuntime.Service.Resolve<ShippingOrderService>().UpdateSoDtlState(q);
                    });
                }
                else if (type == 2)
                {
                    // Type 2 moves the unpicked rest of each part-picked line onto a new line and
                    // keeps the original as the picked part.
                    soDtls.Where(q => q.OrderState == ShippingOrderState.PartPicking).ForEach(q =>
                    {
                        //新建补偿发运单项
                        var soDetail = new ShippingOrderDetail();
                        // This must run before the original quantities are changed, because the
                        // new line's quantities come from q's ExpectQty and AssignQty minus
                        // PickingQty.
                        SetNewOqcSoDtl(p, q, soDetail);
                        p.ShippingOrderDetailList.Add(soDetail);
                        RepositoryFactory.Save(soDetail);

                        //分配单更新所属发运单项
                        p.ShippingOrderAssignList.Where(a => a.ShippingOrderDetailId == q.Id && a.IsConfirm && !a.IsPicking).ForEach(a =>
                        {
                            // Unpicked assignments and their serial records move to the new line,
                            // so later picking counts against the compensation line.
                            a.ShippingOrderDetailId = soDetail.Id;
                            soSns.Where(s => s.ShippingOrderDetailId == q.Id && s.AssignId == a.AssignId).ForEach(s =>
                            {
                                s.ShippingOrderDetailId = soDetail.Id;
                            });
                        });

                        //更新原始发运单项：计划数量=拣货数量，分配数量=拣货数量
                        q.ExpectQty = q.PickingQty;
                        // Example: ExpectQty 10, AssignQty 10 and PickingQty 6 leave the original
                        // at 6/6, and the new line gets 4/4.
                        q.AssignQty = q.PickingQty;

                        AppRuntime.Service.Resolve<ShippingOrderService>().UpdateSoDtlState(q);
                    });
                }

                // Any type other than 1 or 2, including null, skips splitting, so every qualifying
                // line is inspected as it stands.
                AppRuntime.Service.Resolve<ShippingOrderService>().CreateShippingOqcInspection(p, soDtls);



                //原有明细修改检验结果为空
                p.ShippingOrderDetailList.Where(q => shippingOrderDetailIdList.Contains(q.Id)).ForEach(q =>
                {
                    // Every line in the id list is reset here, whatever its state. The new
                    // compensation line's id is not in that list, so it keeps NotInspecte.
                    q.InspectionResult = null;
                    q.InspectDateTime = DateTime.Now;
                    q.InspecterId = AppRuntime.IdentityId;
                    q.QuaInspectionState = QuaInspectionState.NotAccepted;
                    q.QuaInspectDateTime = null;
                    q.QuaInspectionerId = null;
                });
            });

            // Order states are recalculated after the line states have changed and before the
            // orders are saved.
            AppRuntime.Service.Resolve<ShippingOrderService>().UpdateShippingOrderState(shippingOrderList.ToList());

            // Saving the orders writes the line changes and the assignments marked Deleted.
            // Serials are saved only when some were loaded.
            RepositoryFactory.Save(shippingOrderList);
            if (soSns.Any()) RepositoryFactory.Save(soSns);
            //关闭拣货分配单
            if (closeAssigns.Any()) CloseConfirmTask(shippingOrderList, closeAssigns);

            //取消发运单分配单，并清库存分配
            var invController = AppRuntime.Service.Resolve<InvTransactionController>();
            // Only type 1 fills cancelInvDataList, so stock allocations are released only for
            // assignments removed there.
            if (cancelInvDataList.Any()) invController.AllotInvTransaction(cancelInvDataList);

            //取消包装标签的分配关系
            if (shippingOrderList.Any(p => p.IsPickByPackage) && closeAssigns.Any())
            {
                var packingAssignController = AppRuntime.Service.Resolve<PackingLabelAssignController>();
                // Package assignments are removed for every pick-by-package order in the batch,
                // keyed by order number, even orders that had no closed assignment.
                List<string> packingIds = shippingOrderList.Where(p => p.IsPickByPackage).Select(p => p.No).ToList();
                packingAssignController.DeletePackingAssign(packingIds, typeof(ShippingOrder).FullName, TransType.ShippingPacking);
            }

        }

        /// <summary>
        /// 设置OQC补偿项属性
        /// </summary>
        private void SetNewOqcSoDtl(ShippingOrder p, ShippingOrderDetail q, ShippingOrderDetail soDetail)
        {
            soDetail.GenerateId();
            // Runs before soDetail is added to the list, so the maximum covers existing lines
            // only. Line numbers "1", "2" and "10" give 11. A non-numeric LineNo makes int.Parse
            // throw.
            var maxLineNo = p.ShippingOrderDetailList.Max(c => int.Parse(c.LineNo));
            soDetail.LineNo = (maxLineNo + 1).ToString();
            // The new line takes the unpicked remainder. Example: ExpectQty 10, AssignQty 8 and
            // PickingQty 6 give ExpectQty 4 and AssignQty 2.
            soDetail.ExpectQty = q.ExpectQty - q.PickingQty;
            soDetail.AssignQty = q.AssignQty - q.PickingQty;
            soDetail.PickingQty = 0;
            soDetail.CancelQty = 0;
            soDetail.ShippingQty = 0;

            // The state is derived from the quantities set just above, before the item and lot
            // fields are copied.
            AppRuntime.Service.Resolve<ShippingOrderService>().UpdateSoDtlState(soDetail);

            soDetail.ItemId = q.ItemId;
            soDetail.ItemExtProp = q.ItemExtProp;
            soDetail.ItemExtPropName = q.ItemExtPropName;
            soDetail.AssignRuleId = q.AssignRuleId;
            soDetail.TurnOverRuleId = q.TurnOverRuleId;
            soDetail.OrderNo = q.OrderNo;
            soDetail.ChildWo = q.ChildWo;
            soDetail.PurchaseOrderId = q.PurchaseOrderId;
            soDetail.PurchaseOrderDetailId = q.PurchaseOrderDetailId;
            soDetail.SourceKey = q.SourceKey;
            soDetail.SupplierReturnReasonId = q.SupplierReturnReasonId;
            soDetail.AppointLotId = q.AppointLotId;
            soDetail.AppointLpn = q.AppointLpn;
            soDetail.AppointProject = q.AppointProject;
            soDetail.AppointStorageAreaId = q.AppointStorageAreaId;
            soDetail.AppointStorageLocationId = q.AppointStorageLocationId;
            soDetail.AppointTaskNo = q.AppointTaskNo;
            soDetail.QuaInspectionState = QuaInspectionState.NotInspecte; //补偿item明细生成后,发运项.质检状态=未检验 
            soDetail.LotAtt01 = q.LotAtt01;
            soDetail.LotAtt02 = q.LotAtt02;
            soDetail.LotAtt03 = q.LotAtt03;
            soDetail.LotAtt04 = q.LotAtt04;
            soDetail.LotAtt05 = q.LotAtt05;
            soDetail.LotAtt06 = q.LotAtt06;
            soDetail.LotAtt07 = q.LotAtt07;
            soDetail.LotAtt08 = q.LotAtt08;
            soDetail.LotAtt09 = q.LotAtt09;
            soDetail.LotAtt10 = q.LotAtt10;
            soDetail.LotAtt11 = q.LotAtt11;
            soDetail.LotAtt12 = q.LotAtt12;
            SetElecSoDetailData(soDetail, q);
            // The order id is set last and ties the new line to the order that the caller then
            // adds it to and saves it with.
            soDetail.ShippingOrderId = p.Id;
        }

    }
}
