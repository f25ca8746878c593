/*
 * Reads silk work orders and production notes, force-closes or resumes a silk work order together
 * with its linked production notes, and builds a work order's contract numbers and customer short
 * names. Closing and resuming are paired through HelpState: CloseSilkWorkOrder copies each current
 * state into HelpState before setting Close, and ResumeSilkWorkOrder puts that state back and
 * clears it. Resuming needs HelpState to be set on the work order, which CloseSilkWorkOrder does.
 * Both methods save the work order, write a work order log through WorkOrderController and save
 * the changed notes inside one "MES" transaction.
 */
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.Datas;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.ProductionSchedulings;
using CYVIVO.MES.WorkOrders;
using CYVIVO.SO.SaleOrders;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.MES.SilkWorkOrders
{
    public partial class SilkWorkOrderController: DomainController
    {
        #region 生产通知单工单

        /// <summary>
        /// 根据工单Id和生产通知单号获取生产通知单工单
        /// </summary>
        /// <param name="workOrderId">工单Id</param>
        /// <param name="prodNoteNo">生产通知单号</param>
        public virtual SilkWOProdNote GetSilkWOProdNote(double workOrderId, string prodNoteNo)
        {
            // Matches on both the work order Id and the linked note's No; gives null when nothing
            // matches and the first row when several do.
            return Query<SilkWOProdNote>().Where(p => p.WorkOrderId == workOrderId
                && p.ProductionNote.No == prodNoteNo)
                .FirstOrDefault(EagerLoad.LoadWithViewProperty());
        }
        #endregion

        #region 生产通知单

        /// <summary>
        /// 根据主键获取生产通知单
        /// </summary>
        public virtual ProductionNote GetProductionNote(double id)
        {
            var prodNote = Query<ProductionNote>()
                .Where(p => p.Id == id)
                .FirstOrDefault(EagerLoad.LoadWithViewProperty());

            return prodNote;
        }
        #endregion

        #region   草丝工单管理

        /// <summary>
        /// 强制关闭草丝工单
        /// </summary>
        public virtual void CloseSilkWorkOrder(double id)
        {
            // Stays empty when the work order has no linked notes; the Contains filter below then
            // matches no notes, so only the work order itself is closed.
            List<double> productionNoteIds = new List<double>(); ;
            var workOrder = Query<SilkWorkOrder>()
                    .Where(p => p.Id == id)
                    .FirstOrDefault(EagerLoad.LoadWithViewProperty());
            if (workOrder == null)
            {
                throw new ValidationException(("没有找到Id为[{0}]的工单").L10nFormat(id));
            }
            // Only orders whose schedule state is PlanCancel may be force-closed; this runs before
            // the Close check, so an already closed order in another schedule state gets the
            // schedule-state message.
            if (workOrder.ScheduleState != Enum.ScheduleState.PlanCancel)
                throw new ValidationException("工单[{0}]的排产状态为[{1}],不能使用强制工单功能".L10nFormat(workOrder.No, workOrder.ScheduleState.ToLabel()));
            if (workOrder.State == Core.WorkOrders.WorkOrderState.Close)
                throw new ValidationException("工单[{0}]已经是[关闭]状态，不能重复关闭".L10nFormat(workOrder.No));
            //查询工单表对应的通知生产单信息
            var dataList = Query<SilkWOProdNote>()
                        .Where(p => p.WorkOrderId == id)
                        .ToList(null, EagerLoad.LoadWithViewProperty());
            if (dataList != null && dataList.Count > 0)
            {
                // Distinct because several link rows can point at the same production note.
                productionNoteIds = dataList.Select(p => p.ProductionNoteId).Distinct().ToList();
                if (productionNoteIds != null && productionNoteIds.Count > 0)
                {
                    //不能关闭状态为【生产中】的生产通知单
                    EntityList<ProductionNote> producing = Query<ProductionNote>()
                                       .Where(p => productionNoteIds.Contains(p.Id))
                                       .ToList(null, EagerLoad.LoadWithViewProperty());
                    // Any note in Producing state blocks the whole close before anything is
                    // changed; the message lists their numbers comma-joined, e.g. "PN1,PN2".
                    var producingList = producing.Where(p => p.State == ProdNoteState.Producing).ToList();
                    if (producingList != null && producingList.Count > 0)
                    {
                        List<string> producingNos = producingList.Select(p => p.No).Distinct().ToList();
                        string producingNoStr = string.Join(",", producingNos);
                        throw new ValidationException("请先暂停该工单对应的状态为生产中的生产通知单:[{0}]，才能进行关单！！".L10nFormat(producingNoStr));
                    }

                }
            }

            // Finished and already closed notes are left out, so their State and HelpState stay
            // untouched and a later resume will not change them.
            EntityList<ProductionNote> prodList = Query<ProductionNote>()
                    .Where(p => productionNoteIds.Contains(p.Id) && p.State != ProdNoteState.Finish && p.State != ProdNoteState.Close)
                    .ToList();
            foreach (var prodNote in prodList)
            {
                // HelpState keeps the note's state from before the close; ResumeSilkWorkOrder
                // restores the note from it.
                prodNote.HelpState = prodNote.State;
                prodNote.State = ProdNoteState.Close;
            }

            // HelpState and OldState both take the pre-close state; HelpState having a value is
            // what ResumeSilkWorkOrder later checks for.
            workOrder.HelpState = workOrder.State;
            workOrder.OldState = workOrder.State;
            workOrder.State = Core.WorkOrders.WorkOrderState.Close;
            // The work order save, the log entry and the note saves commit together; if an
            // exception is thrown before Complete, the scope is disposed uncompleted and none of
            // them commits.
            using (var scope = DbAccesserFactory.TransactionScope("MES", System.Data.IsolationLevel.Unspecified))
            {
                RepositoryFactory.Save(workOrder);
                //工单日志保存
                AppRuntime.Service.Resolve<WorkOrderController>().SaveWorkOrderLog(id, WorkOrderLogType.ForceClose, "草丝生产通知单强制关闭");
                // With no open notes there is nothing else to save.
                if (prodList.Count > 0)
                {
                    RepositoryFactory.Save(prodList);
                }
                scope.Complete();
            }
        }

        /// <summary>
        /// 恢复草丝工单
        /// </summary>
        public virtual void ResumeSilkWorkOrder(double id)
        {
            List<double> productionNoteIds = new List<double>(); ;
            var workOrder = Query<SilkWorkOrder>()
                    .Where(p => p.Id == id)
                    .FirstOrDefault(EagerLoad.LoadWithViewProperty());
            if (workOrder == null)
            {
                throw new ValidationException(("没有找到Id为[{0}]的工单").L10nFormat(id));
            }
            // Only closed work orders can be resumed.
            if (workOrder.State != Core.WorkOrders.WorkOrderState.Close)
                throw new ValidationException("工单[{0}]的状态为[{1}],不能使用工单恢复功能".L10nFormat(workOrder.No, workOrder.State.ToLabel()));
            // An order closed without HelpState being set has no state to return to, so it is
            // refused here.
            if (!workOrder.HelpState.HasValue)
                throw new ValidationException("工单[{0}]不是在当前页面[强制关闭的工单],不能使用此处的[工单恢复]功能".L10nFormat(workOrder.No, workOrder.State.ToLabel()));

            //查询工单表对应的通知生产单信息
            EntityList<SilkWOProdNote> dataList = Query<SilkWOProdNote>()
                        .Where(p => p.WorkOrderId == id)
                        .ToList(null, EagerLoad.LoadWithViewProperty());
            if (dataList != null && dataList.Count > 0)
            {
                productionNoteIds = dataList.Select(p => p.ProductionNoteId).Distinct().ToList();
            }



            // Unlike the close query, notes in Close state are included, since those are the ones
            // the close produced; finished notes are still skipped.
            EntityList<ProductionNote> prodList = Query<ProductionNote>()
                    .Where(p => productionNoteIds.Contains(p.Id) && p.State != ProdNoteState.Finish)
                    .ToList();
            foreach (var prodNote in prodList)
            {
                // Notes without HelpState keep their current state, e.g. a note that was already
                // closed before the work order was force-closed.
                if (prodNote.HelpState != null)
                {
                    prodNote.State = prodNote.HelpState.Value;
                    prodNote.HelpState = null;
                }
            }

            // OldState records Close before the order returns to the saved state; clearing
            // HelpState means the order must be force-closed again before another resume.
            workOrder.OldState = workOrder.State;
            workOrder.State = workOrder.HelpState.Value;
            workOrder.HelpState = null;

            // Same all-or-nothing save as in the close: work order, log entry and restored notes.
            using (var scope = DbAccesserFactory.TransactionScope("MES", System.Data.IsolationLevel.Unspecified))
            {
                RepositoryFactory.Save(workOrder);
                //工单日志保存
                AppRuntime.Service.Resolve<WorkOrderController>().SaveWorkOrderLog(id, WorkOrderLogType.ResumeSilkWorkOrder, "草丝生产通知单工单恢复");

                if (prodList.Count > 0)
                {
                    RepositoryFactory.Save(prodList);
                }
                scope.Complete();
            }
        }

        /// <summary>
        /// 生产通知单关联的合同号,客户简称
        /// </summary>
        public virtual ProductionNoteData GetProductionNoteDatas(double workOrderId)
        {
            List<string> woContractNoList;
            // Returned with both fields null when no scheduling rows exist.
            ProductionNoteData productionNoteData = new ProductionNoteData();
            string contractNo = null;
            string custShortName = null;
            //获取合同号
            var schedulingLst = Query<SchedulingBase>().LeftJoin<WorkOrder>((x, y) => x.WorkOrderId == y.Id).Where<WorkOrder>((x, y) => y.NoteType == WorkOrderNoteType.Silk && x.WorkOrderId == workOrderId).ToList(null, EagerLoad.LoadWithViewProperty());
            if (schedulingLst.Count == 0)
            {
                return productionNoteData;
            }
            // Only non-empty, distinct contract numbers are sent to the sale order lookup.
            List<string> contractNoList = schedulingLst.Select(p => p.ContractNo).Where(p => !p.IsNullOrEmpty()).Distinct().ToList();
            var saleOrderLst = AppRuntime.Service.Resolve<SaleOrderController>().GetSaleOrderList(contractNoList);

            //根据工单id过滤排产计划
            var schedulingBaseLstw = schedulingLst.Where(p => p.WorkOrderId == workOrderId).ToList();


            //根据工单id过滤排产计划后的合同号
            woContractNoList = new List<string>();
            if (schedulingBaseLstw.Count > 0)
            {
                woContractNoList = schedulingBaseLstw.Select(p => p.ContractNo).Where(p => !p.IsNullOrEmpty()).Distinct().ToList();
                if (woContractNoList.Count > 0)
                {
                    // For example, contract numbers "C1", "C1", "C2" become "C1,C2".
                    contractNo = string.Join(",", woContractNoList);
                }
            }

            //工单过滤后的合同号对应的销售订单
            if (woContractNoList.Count > 0)
            {
                // Keeps the sale orders whose Code is one of this work order's contract numbers,
                // and takes their non-empty customer short names.
                var filterSaleOrderList = saleOrderLst.Where(x => woContractNoList.Contains(x.Code)).ToList();
                if (filterSaleOrderList.Count > 0)
                {
                    //工单过滤后的合同号对应的销售订单过滤后对应的客户简称
                    List<string> customerShortNameList = filterSaleOrderList.Select(p => p.CustomerShortName).Where(p => !p.IsNullOrEmpty()).Distinct().ToList();
                    if (customerShortNameList.Count > 0)
                    {
                        custShortName = string.Join(",", customerShortNameList);
                    }
                }
            }
            productionNoteData.ContractNo = contractNo;

            //获取客户简称
            List<string> custNames = schedulingLst.Select(p => p.CustName).Where(p => !p.IsNullOrEmpty()).Distinct().ToList();
            if (custNames.Count > 0)
            {
                custShortName = string.Join(",", custNames);
            }
            productionNoteData.CustShortName = custShortName;

            // Either field may be null when no non-empty value was found.
            return productionNoteData;
        }


        #endregion

    }
}
