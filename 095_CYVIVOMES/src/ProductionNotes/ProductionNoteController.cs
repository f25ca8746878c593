/*
 * Builds read-only views of production notes for a caller: display fields for a supermarket grass
 * note (comma-joined work order and product values plus the sale-order customer name), gram weight
 * and product details reached through a note's silk work-order link, and a plain lookup by id.
 * GetLatestSchedulingValidateMachine compares a lawn note's machine, plan dates, sort index and
 * over-production number with the scheduling data. It skips some note kinds and otherwise passes
 * the note to either the sample-order or the normal path. Both paths start from the note's own
 * values, overwrite only what differs, and set a Changed flag per field plus IsChanged. Nothing is
 * saved here; the caller decides what to do with the returned flags.
 */
using ProcessTypeEnum = CYVIVO.Core.Processs.Enums.ProcessNameEnum;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using CYVIVO.CSM.Customers;
using CYVIVO.Diagnostics;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.Domain.Validation;
using CYVIVO.EMS;
using CYVIVO.EMS.Equipments;
using CYVIVO.ESop;
using CYVIVO.EventMessages;
using CYVIVO.Inventory;
using CYVIVO.MES.LawnWorkOrders;
using CYVIVO.MES.LawnWorkOrders.Datas;
using CYVIVO.MES.LawnWorkOrders.SupermarketGrassNotes;
using CYVIVO.MES.ProductionDesigns;
using CYVIVO.MES.ProductionNotes.Datas;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.ProductionSchedulings;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Resources;
using CYVIVO.Resources.WipResources;
using CYVIVO.Services;
using CYVIVO.Tech;

namespace CYVIVO.MES.ProductionNotes
{
    public partial class ProductionNoteController: DomainController
    {

        /// <summary>
        /// 获取超市草皮生产通知单的数据
        /// </summary>
        /// <param name="productionNoteId"></param>
        /// <returns></returns>
        public virtual ProductionNoteData GetSupermarketGrassNoteData(double productionNoteId)
        {
            ProductionNoteData data = new ProductionNoteData();
            var productionNote = Query<SupermarketGrassNote>().Where(p => p.Id == productionNoteId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            var workOrders = Query<LawnWOProdNote>()
                .Where(p => p.ProductionNoteId == productionNoteId)
                .Select(p => new
                {
                    WORK_ORDER_NO_VIEW = p.LawnWorkOrder.No,
                    PRODUCT_CODE_VIEW = p.LawnWorkOrder.Product.Code,
                    PRODUCT_NAME_VIEW = p.LawnWorkOrder.Product.Name,
                    PRODUCTION_NOTE_ID = p.ProductionNoteId,
                    PRODUCT_GAUGE_VIEW = p.LawnWorkOrder.Product.Gauge,
                    PRODUCT_STITCH_RATE_VIEW = p.LawnWorkOrder.Product.StitchRate
                })
                .ToList();
            // The note must exist for this id, because ContractNo is read on the next line without
            // a null check; the customer is then looked up through the sale-order controller for
            // that one contract number.
            var productionNote2 = RF.GetById<ProductionNote>(productionNoteId);
            var contractNos = new List<string> { productionNote2.ContractNo };
            var customerService = AppRuntime.Service.Resolve<SO.SaleOrders.SaleOrderController>();
            var customers = customerService.GetSaleOrderCustomers(contractNos);
            var customer = customers.FirstOrDefault(p => p.SaleOrderNo == productionNote2.ContractNo);
            // When no customer row matches the contract number, the short name stays null instead
            // of throwing.
            data.CustShortName = customer?.CustomerName;
            // Each field is the distinct values across all linked lawn work orders, comma-joined;
            // for example, two links to orders A and B of the same product give WorkOrderNo "A,B"
            // and a single product code.
            data.WorkOrderNo = string.Join(",", workOrders.Select(p => p.WorkOrderNoView).Distinct().ToList());
            data.ProductCode = string.Join(",", workOrders.Select(p => p.ProductCodeView).Distinct().ToList());
            data.ProductName = string.Join(",", workOrders.Select(p => p.ProductNameView).Distinct().ToList());
            data.Gauge = string.Join(",", workOrders.Select(p => p.ProductGaugeView).Distinct().ToList());
            data.StitchRate = string.Join(",", workOrders.Select(p => p.ProductStitchRateView).Distinct().ToList());
            

            return data;
        }
        /// <summary>
        /// 获取生产通知单的数据
        /// </summary>
        /// <param name="productionNoteId"></param>
        /// <returns></returns>
        public virtual ProductionNoteData GetProductionNoteData(double productionNoteId)
        {
            ProductionNoteData data = new ProductionNoteData();
            // Each step below stops quietly on a missing record, so a note without a silk link,
            // work order or product returns data whose GramWeight is left at its default.
            var silkWOProdNote = AppRuntime.Service.Resolve<ProductionNoteController>().GetSilkWOProdNote(productionNoteId);
            if (silkWOProdNote != null)
            {
                var workord = RF.GetById<WorkOrder>(silkWOProdNote.WorkOrderId);
                if (workord != null)
                {
                    var product = GetById<CYVIVO.Items.Item>(workord.ProductId);
                    if (product != null)
                    {
                        data.GramWeight = product.GramWeight;
                    }
                }
            }
            return data;
        }

        /// <summary>
        /// 根据通知单red根据id获取对应的产品信息
        /// </summary>
        /// <param name="noteId"></param>
        /// <returns></returns>
        public virtual CYVIVO.Items.Item GetProdNoteProductByNoteId(Double noteId)
        {
            // Despite its name, this holds the product Item, not a work order, and it stays null
            // when the link, the work order or the item is missing.
            CYVIVO.Items.Item workord = null;
            // Only the first silk link for the note is used; FirstOrDefault is called without
            // ordering, so with several links which one wins is not fixed here.
            var silkWOProdNote = Query<SilkWOProdNote>().Where(p => p.ProductionNoteId == noteId)
                                   .FirstOrDefault();
            if (silkWOProdNote != null)
            {
                var workOrder = RF.GetById<CYVIVO.MES.WorkOrders.WorkOrder>(silkWOProdNote.WorkOrderId);
                if (workOrder != null)
                { 
                workord = Query<CYVIVO.Items.Item>().Where(p => p.Id == workOrder.ProductId)
                    .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                }
            }

            return workord;
        }

        /// <summary>
        /// 根据id获取对应的通知单
        /// </summary>
        /// <param name="noteId"></param>
        /// <returns></returns>
        public virtual ProductionNote GetProductionNoteByNoteId(Double noteId)
        {
            // Returns null when no note has this id; callers must handle that themselves.
            var productionNote = Query<ProductionNote>().Where(p => p.Id == noteId)
                                   .FirstOrDefault();
            return productionNote;
        }
        /// <summary>
        /// 获取最后的排产数据
        /// </summary>
        /// <param name="noteId"></param>
        public virtual ZennotiaProductionNoteData GetLatestSchedulingValidateMachine(double noteId, string NotMachin = "")
        {
            // The early returns below hand back this object as it is: every flag false, no machine
            // or dates, and an empty scheduling id list.
            ZennotiaProductionNoteData info = new ZennotiaProductionNoteData();
            info.SchedulingIdList = new List<double>();
            info.IsChanged = false;
            info.MachineChanged = false;
            info.PlanBeginDateChanged = false;
            info.PlanEndDateChanged = false;
            info.SortIndexChanged = false;
            info.OverProductionNoChanged = false;
            info.SchedulingIdList = new List<double>();
            var note = Query<ProductionNote>().Where(p => p.Id == noteId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            // A missing note is an error here, unlike the plain lookup methods above, which return
            // null.
            if (note == null) throw new ValidationException("没有找到Id【{0}】的通知单".L10nFormat(noteId));
            // 反洗/卡纸通知单，不验证排产信息，直接返回
            if (note.NoteType != ProdNoteType.LawnFactory && note.NoteType != ProdNoteType.LawnWorkShop)
            {
                return info;
            }

            // A note tied to a process whose primary name is anything other than Non is not
            // checked against scheduling.
            if (note.ProcessId.HasValue && note.PrimaryName != ProcessTypeEnum.Non)
            {
                return info;
            }
            // Rework notes whose grass is not rolled are also exempt from scheduling validation.
            if (note.ProductionType == CYVIVO.MES.ProductionDesigns.ProductionType.Rework && note.GrassVolumeType == Items.Items.Enums.GrassVolumeType.NotRoll)
            {
                return info;
            }
            info.OverProductionNo = note.OverProductionNo;
            info.SortIndex = note.SortIndex;
            info.MachineId = note.MachineId;
            info.MachineCode = note.MachineCode;
            info.MachineName = note.MachineName;
            info.PlanBeginDate = note.PlanBeginDate;
            info.PlanEndDate = note.PlanEndDate;
            //样品订单的排产信息与正常的排产信息不一样
            if (note.IsSampleOrderNew == YesNo.Yes)
            {
                // Sample orders are matched to a single schedule by the note number; the normal
                // path matches through the note's work orders instead.
                info = GetSampleOrderSchedulingValidateMachine(note, NotMachin); 
            }
            else
            {
                info = GetNormalSchedulingValidateMachine(note, NotMachin); 
            }
        
            return info;
        }
        /// <summary>
        /// 获取样品订单的排产数据并验证机台
        /// </summary>
        /// <param name="productionNote"></param>
        /// <returns></returns>
        public virtual ZennotiaProductionNoteData GetSampleOrderSchedulingValidateMachine(ProductionNote productionNote, string NotMachin = "")
        {
            ZennotiaProductionNoteData info = new ZennotiaProductionNoteData();
            info.SchedulingIdList = new List<double>();
            info.IsChanged = false;
            info.MachineChanged = false;
            info.PlanBeginDateChanged = false;
            info.PlanEndDateChanged = false;
            info.SortIndexChanged = false;
            info.OverProductionNoChanged = false;
            // Seeding with the note's current values means unchanged fields echo the note, so the
            // caller can apply the result whole.
            info.OverProductionNo = productionNote.OverProductionNo;
            info.SortIndex = productionNote.SortIndex;
            info.MachineId = productionNote.MachineId;
            info.MachineCode = productionNote.MachineCode;
            info.MachineName = productionNote.MachineName;
            info.PlanBeginDate = productionNote.PlanBeginDate;
            info.PlanEndDate = productionNote.PlanEndDate;

            // Direct callers must pass a sample-order note; a null IsSampleOrderNew counts as not
            // Yes.
            if (productionNote.IsSampleOrderNew.GetValueOrDefault() != YesNo.Yes) throw new ValidationException("通知单【{0}】不是样品订单".L10nFormat(productionNote.No));
            // The schedule is found by its No being equal to the note No, and the first match is
            // used.
            var schedule = Query<SchedulingBase>().Where(p => p.No == productionNote.No).FirstOrDefault();
            if (schedule == null) throw new ValidationException("样品订单的通知单【{0}】没有找到【排产数据】".L10nFormat(productionNote.No));

            //机台信息
            if (NotMachin != "1")
            {
                if (string.IsNullOrEmpty(schedule.Machine))
                    throw new ValidationException("排产单号【{0}】的机台号为空".L10nFormat(schedule.No));
                // The schedule stores a machine code, which is resolved to a WipResource so that
                // it can be compared by id with the note.
                var line = Query<WipResource>().Where(p => p.Code == schedule.Machine).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());

                if (line == null)
                    throw new ValidationException("排产系统中机台号【{0}】在MOM中找不到，请联系计划调整排产系统".L10nFormat(schedule.Machine));
                // Only MachineId is replaced; MachineCode and MachineName in the result keep the
                // note's old values.
                if (productionNote.MachineId != line.Id)
                {
                    info.MachineId = line.Id;
                    info.IsChanged = true;
                    info.MachineChanged = true;
                }
            }
          
            // A null schedule date turns into an empty string, which fails TryParse, so the note's
            // plan date is kept and no flag is set.
            var startDate = schedule.StartPlanDate;
            DateTime parsedADate = DateTime.Now;
            if (DateTime.TryParse(startDate.ToString(), out parsedADate))
            {
                if (info.PlanBeginDate != parsedADate)
                {
                    info.PlanBeginDate = parsedADate;
                    info.IsChanged = true;
                    info.PlanBeginDateChanged = true;
                }
            }
            var endDate = schedule.EndPlanDate;
            DateTime parsedEDate = DateTime.Now;
            if (DateTime.TryParse(endDate.ToString(), out parsedEDate))
            {
                if (info.PlanEndDate != parsedEDate)
                {
                    info.PlanEndDate = parsedEDate;
                    info.IsChanged = true;
                    info.PlanEndDateChanged = true;
                }
            }
            var sortIndex = schedule.SortIndex;

            // The schedule's sort index always wins when it differs, including when either side is
            // null.
            if (info.SortIndex != sortIndex)
            {
                info.SortIndex = sortIndex;
                info.IsChanged = true;
                info.SortIndexChanged = true;
            }

            // The over-production number is copied exactly as the schedule holds it, so an empty
            // value can replace the note's value.
            var singleMachline = schedule.OverProductionNo;
            if (info.OverProductionNo != singleMachline)
            {
                info.OverProductionNo = singleMachline;
                info.IsChanged = true;
                info.OverProductionNoChanged = true;
            }

            return info;
        }

        /// <summary>
        /// 获取通知单对应工单的排产数据
        /// </summary>
        /// <param name="productionNote"></param>
        /// <returns></returns>
        public virtual ZennotiaProductionNoteData GetNormalSchedulingValidateMachine(ProductionNote productionNote, string NotMachin = "")
        {

            ZennotiaProductionNoteData info = new ZennotiaProductionNoteData();
            info.SchedulingIdList = new List<double>();
            info.IsChanged = false;
            info.MachineChanged = false;
            info.PlanBeginDateChanged = false;
            info.PlanEndDateChanged = false;
            info.SortIndexChanged = false;
            info.OverProductionNoChanged = false;
            info.OverProductionNo = productionNote.OverProductionNo;
            info.SortIndex = productionNote.SortIndex;
            info.MachineId = productionNote.MachineId;
            info.MachineCode = productionNote.MachineCode;
            info.MachineName = productionNote.MachineName;
            info.PlanBeginDate = productionNote.PlanBeginDate;
            info.PlanEndDate = productionNote.PlanEndDate;

            //通知单获取工单
            var workOrders = AppRuntime.Service.Resolve<LawnProdNoteController>().GetWorkOrdersByProductionNoteId(productionNote.Id);
            var workOrderNos = workOrders.Select(p => p.No).Distinct().ToList();
            if (workOrderNos == null || workOrderNos.Count <= 0)
                throw new ValidationException("通知单【{0}】没有找到工单，请检查卷号段【工单信息】和确保【工单】菜单里的工单没有被删除".L10nFormat(productionNote.No));
            // Only schedules whose bill state is DepositPaid and whose OrderNo is one of the
            // note's work orders count.
            var schedules = workOrderNos.SplitContains(orderNos => Query<SchedulingBase>().Where(t => orderNos.Contains(t.OrderNo) && t.BillState == BillState.DepositPaid)
                                                                    .ToList(null, new EagerLoadOptions().LoadWithViewProperty()));

            // Having no deposit-paid schedule at all stops validation, and the message lists every
            // work order that was searched.
            if (schedules == null || !(schedules.Count > 0))
            {
                var orders = string.Join(",", workOrderNos);
                throw new ValidationException("通过通知单的工单【{0}】找不到定金已付的排产数据，请联系计划调整排产系统".L10nFormat(orders));
            }

            //机台信息
            //根据工单号获取设计单里的机台(窗口机台)
            if (NotMachin != "1")
            {
                // By default the machine must agree across all work orders; isChangeMachine "1"
                // means a mismatch is an error.
                var orderNoList = workOrderNos;
                var notesVolum = productionNote.VolumeList;
                var isChangeMachine = "1";
                // Volumes are scanned in turn. The first volume that has more than one work-order
                // detail narrows the machine lookup to its widest detail's work order and ends the
                // scan, before that volume's contract-line check.
                if (notesVolum.Any())
                {
                    var ProductionVolumeId = notesVolum.Select(p => p.ProductionVolumeId).ToList();
                    var productionVolumes = Query<CYVIVO.MES.ProductionVolumes.ProductionVolume>().Where(p=> ProductionVolumeId.Contains(p.Id)).ToList();
                    foreach (var item in notesVolum)
                    {
                        // Sorting by Width descending puts the widest detail first; for example,
                        // details of width 4 and 2 pick the width-4 detail's work order.
                        var orderInfos = new List<CYVIVO.Domain.OrderInfo>() { new CYVIVO.Domain.OrderInfo() { Property = "Width", SortOrder = System.ComponentModel.ListSortDirection.Descending} };
                        var workOrders1 = AppRuntime.Service.Resolve<LawnProdNoteController>().GetProductionWorkOrderDtlsByProductNoteVolumeId(item.Id,null, orderInfos);
                        if (workOrders1.Any() && workOrders1.Count > 1)
                        {
                            orderNoList = new List<string>();
                            orderNoList.Add(workOrders1.FirstOrDefault().WorkOrderNo);
                            break;
                        }
                        var productionVolume = productionVolumes.Where(p => p.Id == item.ProductionVolumeId).FirstOrDefault();
                        // A volume whose contract line number contains "/" relaxes the rule, so
                        // differing machines no longer raise an error.
                        if(productionVolume != null && productionVolume.ContractLineNo.Contains("/"))
                        {
                            isChangeMachine = "0";
                        }
                    }
                }

                // The machines come from the production designs of the chosen work orders, which
                // is the window machine named in the comment above.
                var machines = AppRuntime.Service.Resolve<CYVIVO.MES.ProductionDesigns.ProductionDesignController>().GetSchedulingMachines(orderNoList);

                // With isChangeMachine "0", two differing machines pass, and the first one
                // returned becomes the candidate below.
                if (machines.Count != 1 && isChangeMachine == "1")
                {
                    var orders = string.Join(",", workOrderNos);
                    throw new ValidationException("排产系统中以下工单【{0}】的机台不一致，请联系计划调整排产系统".L10nFormat(orders));
                }
                var mach = machines.FirstOrDefault();
                // This is reached with no machines only when the consistency check was relaxed;
                // otherwise an empty list already failed the count test above.
                if (mach == null)
                    throw new ValidationException("排产系统中机台号在MOM中找不到，请联系计划调整排产系统".L10N());
                // If the note's current machine is among the returned machines it is kept; a null
                // MachineId is compared as 0, and otherwise the first machine is proposed.
                if (!machines.Select(p => p.Id).ToList().Contains(productionNote.MachineId == null ? 0 : (double)productionNote.MachineId))
                {
                    info.MachineId = mach.Id;
                    info.IsChanged = true;
                    info.MachineChanged = true;
                }
            }
            //排产数据

            var schedulingIdList = schedules.Select(p => p.Id).Distinct().ToList();
            // Every distinct matching schedule id is returned so that the caller can act on all of
            // the schedules involved.
            info.SchedulingIdList.AddRange(schedulingIdList);
            // Empty numbers are dropped and the rest are joined; for example, "A", "", "A", "B"
            // gives "A,B".
            var singleMachline = schedules.Select(p => p.OverProductionNo).Distinct().Where(p => !string.IsNullOrEmpty(p)).ToList();
           
            var singleMach = string.Join(",", singleMachline);

            var plans = schedules.Where(p => p.StartPlanDate.HasValue).ToList();
            if (plans.Count > 0)
            {
                // Min over the nullable start dates ignores nulls, so the earliest known start
                // across the schedules is used.
                var startDate = schedules.Min(p => p.StartPlanDate);
                DateTime parsedSDate = DateTime.Now;
                if (DateTime.TryParse(startDate.ToString(), out parsedSDate))
                {
                    if (info.PlanBeginDate != parsedSDate)
                    {
                        info.PlanBeginDate = parsedSDate;
                        info.IsChanged = true;
                        info.PlanBeginDateChanged = true;
                    }
                }
            }

            var plan2 = schedules.Where(p => p.EndPlanDate.HasValue).ToList();
            if (plan2.Count > 0)
            {
                // Likewise Max gives the latest known end date across the schedules.
                var endDate = schedules.Max(p => p.EndPlanDate);
                DateTime parsedEDate = DateTime.Now;
                if (DateTime.TryParse(endDate.ToString(), out parsedEDate))
                {
                    if (info.PlanEndDate != parsedEDate)
                    {
                        info.PlanEndDate = parsedEDate;
                        info.IsChanged = true;
                        info.PlanEndDateChanged = true;
                    }
                }
            }
            // The smallest sort index among the matching schedules represents the whole note.
            var sortIndex = schedules.Min(p => p.SortIndex);

            if (info.SortIndex != sortIndex)
            {
                info.SortIndex = sortIndex;
                info.IsChanged = true;
                info.SortIndexChanged = true;
            }
            // The joined string is compared as it is, so when no schedule has a number the empty
            // string differs from a null on the note and is flagged as a change.
            if (info.OverProductionNo != singleMach)
            {
                info.OverProductionNo = singleMach;
                info.IsChanged = true;
                info.OverProductionNoChanged = true;
            }
            return info;
        }
    }
}
