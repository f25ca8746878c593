/*
 * Looks up special contract reviews for silk work orders and records them on the linked production
 * note. It also splits a production note into a new note for part of its quantity.
 * BindingSpecialContract and ViewGrassSpecialContract both walk from a SilkWOProdNote link to its
 * ProductionNote, WorkOrder and product Item. Both reject products whose MRP controller does not
 * start with B, then ask GetSpecialContracts for the matching reviews. BindingSpecialContract
 * writes the flag, contract ids and remark text onto the note, while ViewGrassSpecialContract only
 * sets the flag and returns one review. SplitSilkProductNote saves a new note and link and lowers
 * the original quantity inside one transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Core.Lib.Extent;
using CYVIVO.Core.Processs;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.ProductionSchedulings;
using CYVIVO.MES.SpecialContracts;
using CYVIVO.MES.SilkWorkOrders.ViewModels;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Services;

namespace CYVIVO.MES.SilkWorkOrders
{
    public partial class SilkWorkOrderController : DomainController
    {
        /// <summary>
        /// Returns Yes when any scheduling of the work order shares both contract number and
        /// contract line with a scheduling whose process is SaleOutGrass. Schedulings missing
        /// either value are skipped, and the loop stops at the first hit, so at most one extra
        /// query runs per scheduling.
        /// </summary>
        private YesNo GetIsSaleOutGrass(SilkWOProdNote silkWOProdNote, ProductionNote productionNote)
        {
            YesNo isSaleOutGrass = YesNo.No;
            var woid = silkWOProdNote.WorkOrderId;
            // For wire-product notes the work order is swapped for the one stored under the LsWoId
            // key of the wire production note data, so the check follows that order instead of the
            // linked one.
            if (productionNote.PrimaryName == ProcessNameEnum.WireProduct)
            {
                var dic = AppRuntime.Service.Resolve<ProductionNoteController>().GetWireProductionNote(silkWOProdNote.WorkOrderId);
                woid = dic["LsWoId"].ToDouble();
            }

            var schedulings = Query<SchedulingBase>().Where(p => p.WorkOrderId == woid).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            foreach (var scheduling in schedulings)
            {
                var contractNo = scheduling.ContractNo;
                var contractLineNo = scheduling.ContractLineNo;
                if (contractNo.IsNullOrEmpty() || contractLineNo.IsNullOrEmpty()) continue;
                // The match can be any scheduling under the same contract line, including
                // schedulings of other work orders.
                var list = Query<SchedulingBase>().Where(p => p.ContractNo == contractNo && p.ContractLineNo == contractLineNo && p.MesProcess.PrimaryName == ProcessNameEnum.SaleOutGrass)
                           .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
                if (list.Count > 0)
                {
                    isSaleOutGrass = YesNo.Yes;
                    break;
                }

            }
            return isSaleOutGrass;
        }

        /// <summary>
        /// 绑定特殊合同评审
        /// </summary>
        /// <param name="id"></param>
        public virtual void BindingSpecialContract(double id)
        {
            // [1] 查询 SilkWOProdNote 是否存在
            var silkWOProdNote = Query<SilkWOProdNote>().Where(p => p.Id == id).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            if (silkWOProdNote == null)
                throw new ValidationException("没有找到Id为[{0}]的工单与生产通知单对应关系".L10nFormat(id));

            // [2] 查询 ProductionNote 是否存在
            var eagerLoad = new EagerLoadOptions();
            eagerLoad.LoadWith(ProductionNote.ProcessProperty);
            eagerLoad.LoadWithViewProperty();
            var productionNoteId = silkWOProdNote.ProductionNoteId;
            var productionNote = Query<ProductionNote>().Where(p => p.Id == productionNoteId).FirstOrDefault(eagerLoad);
            if (productionNote == null)
                throw new ValidationException("没有找到Id为[{0}]的生产通知单".L10nFormat(productionNoteId));

            // 已经是特殊合同的工单，就不需要再次设置是否特殊合同
            if (productionNote.HasSpclContract == SpclContractEnum.Has)
                return;

            // [3] 查询 WorkOrder 是否存在
            var workOrderId = silkWOProdNote.WorkOrderId;
            var workOrder = Query<WorkOrder>().Where(p => p.Id == workOrderId).FirstOrDefault(eagerLoad);
            if (workOrder == null) throw new ValidationException("没有找到Id为[{0}]的工单".L10nFormat(workOrderId));

            //只有BT工单才查询是否有特殊合同
            var product = RF.GetById<Item>(workOrder.ProductId);
            if (product == null) throw new ValidationException("没有找到Id为[{0}]的物料".L10nFormat(workOrder.ProductId));
            // ToUpper makes the prefix test case-insensitive, so both b and B pass; a null or
            // empty MRP controller fails it and throws.
            if (product.MrpPerson.IsNullOrEmpty() || !product.MrpPerson.ToUpper().StartsWith("B"))
                throw new ValidationException("获取【特殊合同评审】失败：通知单[{0}]的工单的产品，不是B开通的MRP控制则".L10nFormat(productionNote.No));

            // 默认不存在 特殊合同评审
            var hasSpclContract = SpclContractEnum.No;
            string remark = null;
            string seqNo = null;
            #region 查询 特殊合同评审
            // The same B test is repeated on the product reached through the eager-loaded link; if
            // that navigation yields null, no reviews are searched and the note is written with No
            // and a null contract list.
            var mrpPerson = silkWOProdNote.WorkOrder?.Product?.MrpPerson;
            if (!mrpPerson.IsNullOrEmpty() && mrpPerson.ToUpper().StartsWith("B"))
            {
                var specialContracts = GetSpecialContracts(silkWOProdNote.WorkOrder.No);
                if (specialContracts.Count > 0)
                {
                    var remarkList = new List<string>();
                    var seqNoList = new List<string>();
                    IDictionary<string, string> dicRemarkOrder = new Dictionary<string, string>();
                    foreach (var p in specialContracts)
                    {
                        // Reviews are deduplicated on the concatenated customer name, quality
                        // feedback and process opinions, keeping the first occurrence. This
                        // matters because GetSpecialContracts can return the same review once per
                        // matching scheduling row; a repeated text adds neither a remark nor its
                        // ContractId.
                        if (!dicRemarkOrder.ContainsKey(p.CustomerName + p.QualityFeedback + p.ProcessOpinions))
                        {
                            var remarkStr = "【{0}】客户要求：质量-草丝【{1}】、工艺-草丝【{2}】".FormatArgs(p.CustomerName, p.QualityFeedback, p.ProcessOpinions);

                            remarkList.Add(remarkStr);
                            seqNoList.Add(p.ContractId);
                            dicRemarkOrder.Add(p.CustomerName + p.QualityFeedback + p.ProcessOpinions, remarkStr);
                        }
                    }

                    hasSpclContract = SpclContractEnum.Has;
                    remark = String.Join(",", remarkList);
                    // The new review text comes first, and the note's earlier remark follows after
                    // a comma.
                    remark += "," + productionNote.Remark; //备注自动获取时，连之前的备注也要保留
                    //每80个字符换行处理
                    if (remark.Length > 80)
                    {
                        var s = new System.Text.StringBuilder();
                        // Cuts the text into 80-character pieces and ends every piece, the last
                        // one included, with a newline: a 170-character remark becomes pieces of
                        // 80, 80 and 10 characters, each followed by a newline.
                        for (int i = 0; i < remark.Length; i += 80)
                        {
                            s.Append(remark.Substring(i, Math.Min(80, remark.Length - i)));
                            s.Append("\n");
                        }

                        remark = s.ToString();
                    }

                    // The ContractId values keep the same order as the remark entries they came
                    // with.
                    seqNo = String.Join(",", seqNoList);
                }
            } 
            #endregion

            // Writes all three fields even when no special contract was found, so a B-controlled
            // note with no reviews ends with HasSpclContract=No and SpecialContract=null, and
            // keeps its old remark unchanged.
            DB.Update<ProductionNote>()
                .Set(p => p.HasSpclContract, hasSpclContract)
                .Set(p => p.SpecialContract, seqNo)
                .Set(p => p.Remark, remark.IsNotEmpty() ? remark.Trim(',') : productionNote.Remark)
                .Where(p => p.Id == productionNoteId)
                .Execute();
        }

        /// <summary>
        /// 查看草丝特殊合同评审
        /// </summary>
        /// <param name="id"></param>
        public virtual SpecialContract ViewGrassSpecialContract(double id)
        {
            // Stays null when the product reached through the link is not B-controlled or no
            // review is found, and is returned as null in those cases.
            SpecialContract specialContract = null;
            // [1] 查询 SilkWOProdNote 是否存在
            var silkWOProdNote = Query<SilkWOProdNote>().Where(p => p.Id == id).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            if (silkWOProdNote == null)
                throw new ValidationException("没有找到Id为[{0}]的工单与生产通知单对应关系".L10nFormat(id));

            // [2] 查询 ProductionNote 是否存在
            var eagerLoad = new EagerLoadOptions();
            eagerLoad.LoadWith(ProductionNote.ProcessProperty);
            eagerLoad.LoadWithViewProperty();
            var productionNoteId = silkWOProdNote.ProductionNoteId;
            var productionNote = Query<ProductionNote>().Where(p => p.Id == productionNoteId).FirstOrDefault(eagerLoad);
            if (productionNote == null)
                throw new ValidationException("没有找到Id为[{0}]的生产通知单".L10nFormat(productionNoteId));

            // [3] 查询 WorkOrder 是否存在
            var workOrderId = silkWOProdNote.WorkOrderId;
            var workOrder = Query<WorkOrder>().Where(p => p.Id == workOrderId).FirstOrDefault(eagerLoad);
            if (workOrder == null) throw new ValidationException("没有找到Id为[{0}]的工单".L10nFormat(workOrderId));

            //只有BT工单才查询是否有特殊合同
            var product = RF.GetById<Item>(workOrder.ProductId);
            if (product == null) throw new ValidationException("没有找到Id为[{0}]的物料".L10nFormat(workOrder.ProductId));
            if (product.MrpPerson.IsNullOrEmpty() || !product.MrpPerson.ToUpper().StartsWith("B"))
                throw new ValidationException("获取【特殊合同评审】失败：通知单[{0}]的工单的产品，不是B开通的MRP控制则".L10nFormat(productionNote.No));

            #region 查询 特殊合同评审
            var mrpPerson = silkWOProdNote.WorkOrder?.Product?.MrpPerson;
            if (!mrpPerson.IsNullOrEmpty() && mrpPerson.ToUpper().StartsWith("B"))
            {
                var specialContracts = GetSpecialContracts(silkWOProdNote.WorkOrder.No);
                if (specialContracts.Count > 0)
                {
                    // The first review follows the order of the scheduling rows in
                    // GetSpecialContracts, so it is not necessarily the latest review overall.
                    specialContract = specialContracts.FirstOrDefault();

                    // Viewing has a side effect: the note is marked as having a special contract,
                    // but SpecialContract and Remark are left untouched. BindingSpecialContract
                    // then returns early for this note and never writes them.
                    DB.Update<ProductionNote>()
                        .Set(p => p.HasSpclContract, SpclContractEnum.Has)
                        .Where(p => p.Id == productionNoteId)
                        .Execute();
                }
            } 
            #endregion
            return specialContract;
        }

        /// <summary>
        /// 获取工单特殊合同
        /// </summary>
        /// <param name="workOrderNo"></param>
        /// <returns></returns>
        public virtual List<SpecialContract> GetSpecialContracts(string workOrderNo)
        {
            // Returned empty, never null, when the work order has no grass-silk schedulings or no
            // review matches any row.
            List<SpecialContract> specialContracts = new List<SpecialContract>();
            var scheduling = Query<GrasssilkScheduling>().Where(p => p.OrderNo == workOrderNo).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            if (scheduling.Count > 0)
            {
                // Only empty strings are excluded; repeated contract numbers just widen the
                // Contains filter below.
                var contractNos = scheduling.Where(p => p.ContractNo != "").Select(p => p.ContractNo).ToList();
                var itemIdList = scheduling.Select(p => p.IawnItemId).Distinct().ToList();
                //产出丝
                var items = Query<Item>().Where(p => itemIdList.Contains(p.Id)).ToList();

                // All candidate reviews are fetched in one query and then filtered in memory for
                // each scheduling row.
                var spclSpecialContracts = Query<SpecialContract>().Where(p => contractNos.Contains(p.ContractNo))
                    .OrderByDescending(p => p.OriginationDate).ToList();

                foreach (var row in scheduling)
                {
                    var lawnItemId = (double)row.IawnItemId;
                    // The product type of the row's output item is matched against the review's
                    // ProductModel. When no item with a non-empty type matches, productType is
                    // null, and only reviews whose ProductModel is null can match.
                    var productType = items.Where(p => p.Id == lawnItemId && p.ProductType.IsNotEmpty()).FirstOrDefault()?.ProductType;
                    //相同品规用最后一次创建时间的特殊合同
                    var spclContract = spclSpecialContracts
                        .Where(p => p.ContractNo == row.ContractNo && p.ProductModel == productType)
                        .OrderByDescending(p => p.OriginationDate)
                        .FirstOrDefault();
                    if (spclContract != null)
                    {
                        specialContracts.Add(spclContract);
                    }
                }

            }

            return specialContracts;
        }

        /// <summary>
        /// 工单拆包
        /// </summary>
        /// <param name="splitProdNoteViewModel"></param>
        public virtual void SplitSilkProductNote(SplitProdNoteViewModel splitProdNoteViewModel)
        {
            // [1] 参数验证 
            var originalProdNoteId = splitProdNoteViewModel.OriginalProdNoteId;
            var machineId = splitProdNoteViewModel.MachineId;
            var qty = splitProdNoteViewModel.PlanQty;
            // The split quantity must be positive; zero or negative is rejected before any lookup.
            if (qty <= 0)
            {
                throw new ValidationException("拆分的通知单的计划数量应该是：大于零的整数".L10N());
            }

            var planBeginDate = splitProdNoteViewModel.PlanBeginDate;
            var planEndDate = splitProdNoteViewModel.PlanEndDate;
            if (machineId == null) throw new ValidationException("请选择机台号".L10N());
            // Equal begin and end dates are accepted; only a begin date after the end date is
            // rejected.
            if (planBeginDate > planEndDate) throw new ValidationException("计划结束日期应该大于计划开始日期".L10N());

            // [2] 查询 ProductionNote 是否存在
            var eagerLoad = new EagerLoadOptions();
            eagerLoad.LoadWith(ProductionNote.ProcessProperty);
            eagerLoad.LoadWith(ProductionNote.MachineProperty);
            eagerLoad.LoadWithViewProperty();
            var productionNote = Query<ProductionNote>().Where(p => p.Id == originalProdNoteId).FirstOrDefault(eagerLoad);
            if (productionNote == null)
                throw new ValidationException("没有找到Id为[{0}]的生产通知单".L10nFormat(originalProdNoteId));

            // Finished or closed notes cannot be split.
            if (productionNote.State == ProdNoteState.Finish || productionNote.State == ProdNoteState.Close)
                throw new ValidationException("生产通知单[{0}]的状态是[{1}],不能进行拆单".L10nFormat(productionNote.No, productionNote.State.ToLabel()));

            // The split must leave the original a positive quantity: with an original of 100, a
            // split of 30 gives a new note of 30 and leaves 70, while a split of 100 is rejected.
            if (qty >= productionNote.Qty)
            {
                throw new ValidationException("拆分的通知单的计划数量[{0}]应该小于原通知单的计划数量[{1}]".L10nFormat(qty, productionNote.Qty));
            }

            if (productionNote.Process == null)
                throw new ValidationException("生产通知单[{0}]没有工序,不能进行拆单".L10nFormat(productionNote.No, productionNote.State.ToLabel()));

            // For NewMade and Redrying notes the new note must stay on the original machine; notes
            // of other processes may move to the chosen machine.
            if (productionNote.Process.PrimaryName == ProcessNameEnum.NewMade ||
                productionNote.Process.PrimaryName == ProcessNameEnum.Redrying)
            {
                if (productionNote.MachineId != machineId)
                    throw new ValidationException("拆分的生产通知单的机台号与原通知单的机台号不一致，请选择机台号【{0}】"
                        .L10nFormat(productionNote.MachineCode));
            }

            //[3]获取SilkWOProdNote
            var silkWOProdNote = Query<SilkWOProdNote>().Where(p => p.ProductionNoteId == originalProdNoteId)
                .FirstOrDefault();
            // The new note is tied to the same work order as the original through this link. If
            // several links exist, the first returned is used.
            if (silkWOProdNote == null)
                throw new ValidationException("生产通知单[{0}]没有找到工单关联关系"
                    .L10nFormat(productionNote.No));

            // [4] 构建生产通知单
            var prodNote = new ProductionNote();
            // Starts the new note as a copy of the original; the lines after it override machine,
            // quantity, remaining quantity, dates and the inventory flag.
            prodNote.Clone(productionNote, CloneOptions.NewComposition());
            prodNote.MachineId = machineId;
            prodNote.IsMesh = productionNote.IsMesh;
            prodNote.ProductionType = productionNote.ProductionType;
            prodNote.Qty = qty;
            prodNote.ToBeProduceQty = qty;
            prodNote.PlanBeginDate = planBeginDate;
            prodNote.PlanEndDate = planEndDate;
            prodNote.IsInventory = false;
            // Material preparation carries over only when already complete; any other state
            // restarts at Wait.
            if (productionNote.PreItemState == PrepareItemState.Complete)
            {
                prodNote.PreItemState = PrepareItemState.Complete;
            }
            else
            {
                prodNote.PreItemState = PrepareItemState.Wait;
            }

            // [3] 更改生产通知单 , 增加 SilkWOProdNote
            var productionNoteController = AppRuntime.Service.Resolve<ProductionNoteController>();
            // The new note gets its own number and the New state whatever state the original is
            // in.
            prodNote.No = productionNoteController.GetProductionNoteNo();
            prodNote.State = ProdNoteState.New;
            // Ids are generated before the transaction so the link can reference prodNote.Id
            // before either record is saved.
            prodNote.GenerateId();

            var newSilk = new SilkWOProdNote();
            newSilk.ProductionNoteId = prodNote.Id;
            newSilk.WorkOrderId = silkWOProdNote.WorkOrderId;
            newSilk.GenerateId();
            newSilk.INDEX_ = newSilk.Id;

            // Both inserts and the quantity decrement run in one MES transaction, and Complete is
            // reached only if all three succeed.
            using (var db = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                RepositoryFactory.Save(prodNote);
                RepositoryFactory.Save(newSilk);
                // The decrement is computed in the database from the stored Qty, not from the
                // value loaded earlier.
                DB.Update<ProductionNote>().Set(p => p.Qty, p => p.Qty - qty).Where(p => p.Id == originalProdNoteId)
                    .Execute();

                db.Complete();
            }
        }
    }
}
