/*
 * Runs quality inspection of rolled products: quick pass, batch re-judgment, submission, and
 * short-roll handling. Submitting a bill calls RolledCheckJudge, which for qualifying bills
 * adjusts on-hand stock, calls InAllocate to create a transfer to a configured lineside warehouse,
 * updates item labels and refreshes the linked work report, then saves the bills. Submission and
 * RolledCheckJudge read InspectionStatus, Judge, JudgeResultEnum and HandleScheme, which the
 * quick-pass and re-judgment methods write. The short-roll path first builds view models from the
 * parent label's children. It then validates the entered sizes and, in one transaction, unbinds
 * the packing, reverses posted receipts, splits the labels, creates and collects a new receipt per
 * serial, rebinds the serials and stores the short dimensions on the bill found by CheckNo.
 */
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core.Labels;
using CYVIVO.Core.Lib.Extent;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.WMS.Inventory;
using CYVIVO.Items.Items.Enums;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.LES.LinesideWarehouses;
using CYVIVO.LES.LinesideWarehouses.Enums;
using CYVIVO.MES.LawnWorkReports;
using CYVIVO.MES.MaterialStocks;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.ProductNodeVolumns;
using CYVIVO.MES.ProductionVolumes;
using CYVIVO.MES.TaskManagement.Reports;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.ProductIntfc.ProductStorages;
using CYVIVO.QMS.Interface;
using CYVIVO.QMS.RolledChecks;
using CYVIVO.QMS.RolledChecks.Datas;
using CYVIVO.QMS.RolledChecks.ViewModels;
using CYVIVO.Services;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV.Allocate;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Receipt;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace CYVIVO.QMS.RolledChecks
{
    /// <summary>
    /// 打卷检验,行为定义,继承自域控制器
    /// </summary>
    public partial class RolledCheckController : DomainController
    {
        /// <summary>
        /// 自动判合格
        /// </summary>
        /// <param name="ids"></param>
        public virtual void OneClickOkRolledChecks(List<double> ids)
        {
            // Takes the time from the database, so inspection time follows the database clock and
            // not the application server's clock.
            DateTime dbTime = RepositoryFactory.Find<RolledCheck>().GetDbTime();
            double identityId = AppRuntime.IdentityId;
            // A null or empty selection is rejected before any query is run.
            if (ids == null || ids.Count <= 0)
            {
                throw new ValidationException("请选择【打卷检验】单据".L10N());
            }
            // The bills are loaded only to check their status; the update below is issued directly
            // against the database by id.
            EntityList<RolledCheck> rolledChecks = Query<RolledCheck>().Where(p => ids.Contains(p.Id)).ToList();
            // Ids that match no bill are ignored, as long as at least one id matches an existing
            // bill.
            if (!(rolledChecks.Count > 0))
            {
                throw new ValidationException("没有查询到【打卷检验】单据".L10N());
            }
            // One bill that is not ToBeInspected or Inspecting rejects the whole batch, and
            // nothing is updated.
            if (rolledChecks.Any(p => p.InspectionStatus != InspectionStatusEnum.ToBeInspected && !(p.InspectionStatus == InspectionStatusEnum.Inspecting)))
            {
                throw new ValidationException("存在不是【待检】或【检验中】的打卷检验单据".L10N());
            }
            // One set-based update marks every selected bill OK, records the inspector and time,
            // and clears every defect field so an earlier defect entry does not remain with a
            // passing judge. InspectionStatus is not changed here; submission moves the status
            // later.
            DB.Update<RolledCheck>().Set(p => p.Judge, JudgeEnum.OK).Set(p => p.InspectorId, identityId).Set(p => p.InspecteTime, dbTime)
                .Set(p => p.DefectCodes, (string)null)
                .Set(p => p.DefectDescription, (string)null)
                .Set(p => p.JoinDefectCodes, (string)null)
                .Set(p => p.JoinDefectCodeDescriptions, (string)null)
                .Set(p => p.JoinCategoryDescriptions, (string)null)
                .Where(p => ids.Contains(p.Id))
                .Execute();
        }

        /// <summary>
        /// 批量复判打卷检验
        /// </summary>
        /// <param name="rolledCheckData"></param>
        public virtual void BatchReInspectRolledChecks(RolledCheckData rolledCheckData)
        {
            // Database time, so ReDate follows the same clock as the first inspection time.
            DateTime dbTime = RepositoryFactory.Find<RolledCheck>().GetDbTime();
            double identityId = AppRuntime.IdentityId;
            if (rolledCheckData == null)
            {
                throw new ValidationException("批量复判,数据为空".L10N());
            }
            // The bill ids come from the request and are not taken from a prior query.
            double[] billIds = rolledCheckData.BillIdList;
            if (billIds == null || billIds.Length == 0)
            {
                throw new ValidationException("请选择【打卷检验】单据".L10N());
            }
            // A re-judgment result is mandatory; the two checks below apply only when it is FF.
            if (!rolledCheckData.JudgeResultEnum.HasValue)
            {
                throw new ValidationException("请选择【复判】".L10N());
            }
            // For FF, a handling scheme and a responsible party must both be given, because
            // RolledCheckJudge later decides on stock, transfer and label handling from
            // HandleScheme.
            if (rolledCheckData.JudgeResultEnum == JudgeResultEnum.FF)
            {
                if (!rolledCheckData.SolutionType.HasValue)
                {
                    throw new ValidationException("请选择【处理方案】".L10N());
                }
                if (rolledCheckData.JoinResponsible.IsNullOrEmpty())
                {
                    throw new ValidationException("请选择【处理人】".L10N());
                }
            }
            // Ids that match no bill are ignored if at least one bill is found.
            EntityList<RolledCheck> list = Query<RolledCheck>().Where(p => billIds.Contains(p.Id)).ToList();
            if (list.Count <= 0)
            {
                throw new ValidationException("没有查询到【打卷检验】单据".L10N());
            }
            // Every loaded bill must be WaitReInspect or ReInspecting, or the whole batch is
            // rejected.
            if (list.Any(p => p.InspectionStatus != InspectionStatusEnum.WaitReInspect && p.InspectionStatus != InspectionStatusEnum.ReInspecting))
            {
                throw new ValidationException("存在不是【待复判】或【复判中】的打卷检验单据".L10N());
            }
            // Only the FF branch writes HandleScheme and the responsible fields. Other results
            // leave any values already stored in those columns, and RolledCheckJudge still reads
            // HandleScheme for such bills.
            if (rolledCheckData.JudgeResultEnum == JudgeResultEnum.FF)
            {
                DB.Update<RolledCheck>().Set(p => p.JudgeResultEnum, rolledCheckData.JudgeResultEnum).Set(p => p.ReInspectorId, identityId).Set(p => p.ReDate, dbTime).Set(p => p.HandleScheme, rolledCheckData.SolutionType)
                    .Set(p => p.JoinResponsible, rolledCheckData.JoinResponsible)
                    .Set(p => p.Responsible, rolledCheckData.Responsible)
                    .Where(p => billIds.Contains(p.Id)).Execute();
            }
            else
            {
                // Writes only the result, the re-inspector and the date.
                DB.Update<RolledCheck>().Set(p => p.JudgeResultEnum, rolledCheckData.JudgeResultEnum).Set(p => p.ReInspectorId, identityId).Set(p => p.ReDate, dbTime)
                    .Where(p => billIds.Contains(p.Id))
                    .Execute();
            }
        }

        /// <summary>
        /// 获取打卷检验单号
        /// </summary>
        /// <returns></returns>
        public virtual string GetCheckNo()
        {
            // The numbering configuration is looked up with the RolledCheck type as key; both the
            // configuration and its rule must exist.
            NoConfigValue noConfigValue = ConfigService.GetConfig(new NoConfig(), typeof(RolledCheck));
            if (noConfigValue == null || noConfigValue.BacodeRule == null)
            {
                throw new ValidationException("未找到打卷检验单号配置规则,请检查规则配置".L10N());
            }
            // Asks the number rule for one segment and returns the first; FirstOrDefault yields
            // null if the rule returns nothing.
            return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(noConfigValue.BacodeRule.Id, 1).FirstOrDefault();
        }

        /// <summary>
        /// 根据Id获取打卷检验信息
        /// </summary>
        public virtual EntityList<RolledCheck> GetRolledCheck(double Id)
        {
            // Returns a list, which is empty when no bill has this Id.
            return Query<RolledCheck>().Where(p => p.Id == Id).ToList();
        }

        /// <summary>
        /// 按查询条件查询打卷检验单，按创建时间倒序
        /// </summary>
        public virtual EntityList<RolledCheck> GetItems(CYVIVO.QMS.RolledCheckCriterias.RolledCheckCriteria criteria)
        {
            // Each criterion is applied only when it is filled. Text criteria match on substrings
            // (CheckNo "12" matches "A1203"), while enum and id criteria must match exactly.
            var q = Query<RolledCheck>();
            if (criteria.CheckNo.IsNotEmpty()) q.Where(p => p.CheckNo.Contains(criteria.CheckNo));
            if (criteria.ContractNo.IsNotEmpty()) q.Where(p => p.ContractNo.Contains(criteria.ContractNo));
            if (criteria.ProductionNoteNo.IsNotEmpty()) q.Where(p => p.ProductionNoteNo.Contains(criteria.ProductionNoteNo));
            if (criteria.CustomerName.IsNotEmpty()) q.Where(p => p.CustomerName.Contains(criteria.CustomerName));
            if (criteria.ProductModel.IsNotEmpty()) q.Where(p => p.ProductModel.Contains(criteria.ProductModel));
            if (criteria.ProductName.IsNotEmpty()) q.Where(p => p.ProductName.Contains(criteria.ProductName));
            if (criteria.JudgeResultEnum.HasValue) q.Where(p => p.JudgeResultEnum == criteria.JudgeResultEnum);
            if (criteria.Judge.HasValue) q.Where(p => p.Judge == criteria.Judge);
            if (criteria.InspectorId.HasValue) q.Where(p => p.InspectorId == criteria.InspectorId);
            // Both date bounds are inclusive, and either bound may be given alone; a null
            // CreateDate criterion skips both.
            if (criteria.CreateDate != null && criteria.CreateDate.BeginValue.HasValue) q.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue.Value);
            if (criteria.CreateDate != null && criteria.CreateDate.EndValue.HasValue) q.Where(p => p.CreateDate <= criteria.CreateDate.EndValue.Value);
            // Resource criteria match on the Code of the related resource, not on its id.
            if (criteria.WipResource.IsNotEmpty()) q.Where(p => p.WipResource.Code.Contains(criteria.WipResource));
            if (criteria.BackGlueWipResource.IsNotEmpty()) q.Where(p => p.BackGlueWipResource.Code.Contains(criteria.BackGlueWipResource));
            if (criteria.InspectionStatus.HasValue) q.Where(p => p.InspectionStatus == criteria.InspectionStatus.Value);
            if (criteria.ItemLabelCode.IsNotEmpty()) q.Where(p => p.ItemLabelCode.Contains(criteria.ItemLabelCode));
            if (criteria.JoinItemLabelNo.IsNotEmpty()) q.Where(p => p.JoinItemLabelNo.Contains(criteria.JoinItemLabelNo));
            // Newest bills come first; paging follows criteria.PagingInfo, and view properties are
            // loaded eagerly for display.
            return q.OrderByDescending(p => p.CreateDate).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 打卷检验单据提交
        /// </summary>
        /// <returns></returns>
        public virtual void SumbitRolledCheck(RolledCheck tuf)
        {
            // One database timestamp is used for both UpdateDate and SumbitTime.
            DateTime dbTime = RepositoryFactory.Find<RolledCheck>().GetDbTime();
            // Everything below, including the judging side effects, commits together only when
            // Complete is reached.
            using (SingleTransactionScope transactionScope = DbAccesserFactory.TransactionScope(QmsEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                // Writes the row before re-reading it inside the transaction. On databases that
                // hold row locks until commit, a concurrent submit of the same bill waits here and
                // then sees the Inspectioned status.
                DB.Update<RolledCheck>().Where(p => p.Id == tuf.Id).Set(p => p.UpdateDate, dbTime)
                    .Execute();
                // The status check uses the stored record, not the tuf instance passed in by the
                // caller.
                RolledCheck byId = RF.GetById<RolledCheck>(tuf.Id);
                if (byId != null && byId.InspectionStatus == InspectionStatusEnum.Inspectioned)
                {
                    throw new ValidationException("检验单[{0}]为已检状态，不能重复提交。".L10nFormat(byId.CheckNo));
                }
                // The required fields are checked on the caller's tuf, because that instance is
                // the one judged and saved.
                if (!tuf.ProductionNoteId.HasValue)
                {
                    throw new ValidationException("检验单[{0}]生产通知单为空，不能提交。".L10nFormat(byId.CheckNo));
                }
                if (tuf.ItemLabelCode.IsNullOrEmpty())
                {
                    throw new ValidationException("检验单[{0}]物料标签为空，不能提交。".L10nFormat(byId.CheckNo));
                }
                if (tuf.JoinItemLabelNo.IsNullOrEmpty())
                {
                    throw new ValidationException("检验单[{0}]标签号为空，不能提交。".L10nFormat(byId.CheckNo));
                }
                // Submission is blocked while IsExistsLawnDetail reports open quality exceptions
                // for this roll.
                if (IsExistsLawnDetail(tuf))
                {
                    throw new ValidationException("当前草卷存在未处理的质量异常清单，不允许提交。");
                }
                // Judging must run before the status is reassigned below, because RolledCheckJudge
                // uses the current InspectionStatus to choose the re-inspection path.
                RolledCheckJudge(new EntityList<RolledCheck>()
                {
                    tuf
                });
                // A bill already waiting for re-inspection, or one judged OK, becomes
                // Inspectioned; otherwise it goes to WaitReInspect. For example, Judge NG with
                // status Inspecting gives WaitReInspect, and a later submit with status
                // WaitReInspect gives Inspectioned whatever the re-judge result.
                tuf.InspectionStatus = (tuf.InspectionStatus == InspectionStatusEnum.WaitReInspect || tuf.Judge == JudgeEnum.OK) ? InspectionStatusEnum.Inspectioned : InspectionStatusEnum.WaitReInspect;
                tuf.SumbitId = AppRuntime.IdentityId;
                tuf.SumbitTime = dbTime;
                // Saves the submitter, the time and the new status; the commit follows only if
                // saving succeeds.
                RepositoryFactory.Save(tuf);
                transactionScope.Complete();
            }
        }

        /// <summary>
        /// Applies the inventory and label consequences of a judgment to each qualifying bill, then
        /// saves the whole list.
        /// </summary>
        private void RolledCheckJudge(EntityList<RolledCheck> bills)
        {
            // Production notes for all bills are fetched in one query and keyed by No; two notes
            // with the same No that pass the filter make ToDictionary throw.
            List<string> productionNoteNos = bills.Select(p => p.ProductionNoteNo).ToList();
            EagerLoadOptions options = new EagerLoadOptions().LoadWithViewProperty();
            Dictionary<string, ProductionNote> productionNotes = Query<ProductionNote>().Where(p => productionNoteNos.Contains(p.No) && (int)p.Process.PrimaryName == 1)
                 .ToList(null, options).ToDictionary((ProductionNote p) => p.No);
            // Item labels are fetched once for all bills and matched per bill inside the loop.
            List<string> barcodes = bills.Select(p => p.JoinItemLabelNo).Distinct().ToList();
            List<string> barcodes1 = bills.Select(p => p.ItemLabelCode).Distinct().ToList();
            InterfaceController service = AppRuntime.Service.Resolve<InterfaceController>();
            EntityList<ItemLabel> itemLabels = service.GetItemLabels(barcodes);
            // Opened on the QMS connection, so when called from submission it runs within that
            // outer transaction scope.
            using (SingleTransactionScope transactionScope = DbAccesserFactory.TransactionScope(QmsEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                foreach (RolledCheck item in bills)
                {
                    // Skips bills that are neither waiting for re-inspection nor judged OK; a
                    // first-round bill that is not OK only has its status changed by the caller.
                    if (item.InspectionStatus != InspectionStatusEnum.WaitReInspect && item.Judge != JudgeEnum.OK)
                    {
                        continue;
                    }
                    // isHandle marks the re-inspection path, on which the re-judge result and
                    // handling scheme decide the handling.
                    bool isHandle = item.InspectionStatus == InspectionStatusEnum.WaitReInspect;
                    // A missing production note aborts the whole batch.
                    if (!productionNotes.TryGetValue(item.ProductionNoteNo, out var productionNote))
                    {
                        throw new ValidationException("没有找到生产通知单".L10N());
                    }
                    // JoinItemLabelNo holds comma-separated label numbers; for example "L1,L2"
                    // gives ["L1","L2"], matched against the preloaded labels.
                    List<string> barcodeList = item.JoinItemLabelNo.Split(new char[] { ',' }).ToList();
                    List<ItemLabel> listItemLabel = itemLabels.Where((ItemLabel p) => barcodeList.Contains(p.Label)).ToList();
                    if (listItemLabel.Count <= 0)
                    {
                        throw new ValidationException("标签号:[{0}]没有找到物料标签".L10nFormat((object)item.JoinItemLabelNo));
                    }
                    // The on-hand lookup is built from all loaded labels and keyed by label Id.
                    Dictionary<double, LotLpnOnhand> lotLpnOnhand = service.GetLotLpnOnhandDic(itemLabels.ToList());
                    // The source on-hand is taken from the last matched label. With no match, key
                    // 0.0 is used, and a missing entry leaves lotLpnOnhand1 null.
                    lotLpnOnhand.TryGetValue(listItemLabel.LastOrDefault()?.Id ?? 0.0, out var lotLpnOnhand1);
                    // -1 stands for "no source on-hand" and makes InAllocate reject the bill.
                    double sourceWarehouseId = lotLpnOnhand1?.WarehouseId ?? (-1);
                    // The result is OK when the first judge is OK, the re-judge is OK, or the
                    // scheme is Return; everything else is NG.
                    InspectionResult result = ((item.Judge == JudgeEnum.OK || item.JudgeResultEnum == JudgeResultEnum.OK || item.HandleScheme == ZENNOTIAProcessMode.Return) ? InspectionResult.OK : InspectionResult.NG);
                    // Stock is adjusted for a first-pass OK, or on re-inspection for an OK
                    // re-judge or an FF re-judge with scheme Return. For example, a re-inspection
                    // with FF and Scrap gets no adjustment and an NG result.
                    if (item.Judge == JudgeEnum.OK || (isHandle && item.JudgeResultEnum == JudgeResultEnum.OK) || (isHandle && item.JudgeResultEnum == JudgeResultEnum.FF && item.HandleScheme == ZENNOTIAProcessMode.Return))
                    {
                        service.AuditOnhandAdjust(item.JoinItemLabelNo, listItemLabel, lotLpnOnhand, CYVIVO.Inventory.Task.SourceType.QMS);
                    }
                    // No transfer is created for the Release, Scrap and HaulBack schemes; other
                    // schemes move the stock using the first matched label.
                    if (!item.HandleScheme.Belongs(ZENNOTIAProcessMode.Release, ZENNOTIAProcessMode.Scrap, ZENNOTIAProcessMode.HaulBack))
                    {
                        InAllocate(item, productionNote, sourceWarehouseId, barcodeList, listItemLabel.First(), result);
                    }
                    // Every label in the bill gets the result and the scheme.
                    service.UpdateLabel(barcodeList, result, item.HandleScheme);
                    // Reads the first label again after the update, so the work report uses the
                    // InspectionResult as stored.
                    ItemLabel updatedLabel = service.GetItemLabels(new List<string> { listItemLabel.First().Label }).FirstOrDefault();
                    // The work report is touched only when the bill carries a WorkGuid and an item
                    // label code and the label has a result.
                    if (!item.WorkGuid.IsNullOrEmpty() && item.ItemLabelCode.IsNotEmpty() && updatedLabel != null && updatedLabel.InspectionResult.HasValue)
                    {
                        InspectionResult aql = updatedLabel.InspectionResult.Value;
                        // Only the first report detail with this WorkGuid is updated.
                        LawnWorkReportDetail lawnWorkReportDetail = Query<LawnWorkReportDetail>().Where(p => p.WorkGuid == item.WorkGuid).FirstOrDefault();
                        if (lawnWorkReportDetail != null)
                        {
                            AppRuntime.Service.Resolve<WorkOrderReportController>().UpdateWorkOrderReport(lawnWorkReportDetail, aql);
                        }
                    }
                }
                // Saves every bill in the list, including the ones skipped above.
                RepositoryFactory.Save(bills);
                transactionScope.Complete();
            }
        }

        /// <summary>
        /// Moves the labelled stock from its current warehouse to the lineside warehouse configured
        /// for the roll type, result and scheme.
        /// </summary>
        private void InAllocate(RolledCheck rolledCheck, ProductionNote productionNote, double sourceWarehouseId, List<string> barcodeList, ItemLabel itemLabel, InspectionResult inspectionResult)
        {
            // Stops the transfer when the caller found no source on-hand for the label.
            if (sourceWarehouseId == -1.0)
            {
                throw new ValidationException("条码没有来源批次库存，无法创建调拨。".L10N());
            }
            // The line number is text on the label; if parsing fails, noteLineNo stays 0.
            int.TryParse(itemLabel.ProductionNoteLineNo, out var noteLineNo);
            if (noteLineNo.IsNullOrEmpty())
            {
                throw new ValidationException("物料标签[{0}]生产通知单行号为空。".L10nFormat(itemLabel.Label));
            }
            // Finds the note line through the production note id and the parsed line number, and
            // reads only its volume-segment id.
            ProductNoteVolume productNoteVolumeId = Query<ProductNoteVolume>().Where(p => p.ProdNoteId == productionNote.Id && p.LineNo == noteLineNo).Select(p => p.ProductionVolumeId).FirstOrDefault();
            if (productNoteVolumeId == null)
            {
                throw new ValidationException("生产通知单[{0}]行号[{1}]不存在。".L10nFormat(productionNote.No, noteLineNo));
            }
            // A line without a volume-segment id throws here, so the value is never null below.
            double productionVolumeId = productNoteVolumeId.ProductionVolumeId ?? throw new ValidationException("生产通知单[{0}]行号[{1}]卷号段Id不能为空".L10nFormat(productionNote.No, noteLineNo));
            ProductionVolume productionVolume = RF.GetById<ProductionVolume>(productionVolumeId);
            if (productionVolume == null)
            {
                throw new ValidationException("没有找到Id为[{0}]的卷号段".L10nFormat(productionVolumeId));
            }
            GlueWarehouseController service = AppRuntime.Service.Resolve<GlueWarehouseController>();
            // The target warehouse depends on roll type, result and handling scheme, so OK and NG
            // rolls can be sent to different warehouses; the business type is fixed to PurchaseIn.
            GlueWarehouse glueWarehouse = service.GetGlueWarehouse(productionVolume.GrassVolumeType, inspectionResult, BusinessType.PurchaseIn, rolledCheck.HandleScheme);
            // A configuration without a positive AllocateWarehouseId counts as missing; the
            // message lists the four keys used for the lookup.
            if (glueWarehouse == null || !glueWarehouse.AllocateWarehouseId.HasValue || glueWarehouse.AllocateWarehouseId <= 0.0)
            {
                throw new ValidationException("没有找到背胶工序线边仓数据,请检查以下配置：草卷类型[{0}]、业务类型[{1}]、检验结果[{2}]、处理方案[{3}]".L10nFormat(productionVolume.GrassVolumeType.ToLabel(), BusinessType.PurchaseIn.ToLabel(), inspectionResult.ToLabel(), rolledCheck.HandleScheme?.ToLabel()));
            }
            // This LinesideWarehouse only carries the source and target ids to the material-bill
            // calls and is not saved here.
            LinesideWarehouse wh = new LinesideWarehouse
            {
                WarehouseId = sourceWarehouseId,
                AllocateWarehouseId = glueWarehouse.AllocateWarehouseId
            };
            // NORMAL rolls use the AllocateAFW move type; every other roll type uses ODWHYM.
            OnhandMoveType moveType = ((productionVolume.GrassVolumeType == GrassVolumeType.NORMAL) ? OnhandMoveType.AllocateAFW : OnhandMoveType.ODWHYM);
            MaterialBillController materialBillController = AppRuntime.Service.Resolve<MaterialBillController>();
            // Glue-patrol cut types take the one-step path, which also needs the contract number
            // and the volume. The return prevents the generic transfer below from running as well.
            if (productionVolume.CutType.Belongs(CutType.GluePatrolOneStepCut, CutType.GluePatrolThreeStepCut))
            {
                materialBillController.GluePatrolInspOneStepAutoExcute(productionNote.Id, barcodeList, rolledCheck.ItemLabelCode, wh, moveType, productionNote.ContractNo, productionVolume);
                return;
            }
            // All other cut types create the transfer from the barcodes.
            materialBillController.CreatetFinInAllocateByBarcodes(productionNote.Id, barcodeList, rolledCheck.ItemLabelCode, wh, moveType);
        }

        /// <summary>
        /// 初始化处理短卷界面ViewModel（单个）
        /// </summary>
        /// <returns></returns>
        public virtual DealShortRollViewModel InitDealShortRollViewModel(string parentLabel, double noteId, string checkNo)
        {
            // Reads note number, note line and volume number from the first child label of
            // parentLabel.
            ItemLabel packingLabel = Query<ItemLabel>().Where(p => p.ParentLabel == parentLabel).Select(p => new
            {
                PRODUCTION_NOTE_NO = p.ProductionNoteNo,
                PRODUCTION_NOTE_LINE_NO = p.ProductionNoteLineNo,
                VOLUME_NO_SORTIE = p.VolumeNoSortie
            }).FirstOrDefault();
            // If the line number does not parse, noteLineNo is 0 for the check below.
            int.TryParse(packingLabel.ProductionNoteLineNo, out var noteLineNo);
            if (noteLineNo.IsNullOrEmpty())
            {
                throw new ValidationException("物料标签主标签[{0}]的生产通知单行号为空。".L10nFormat(parentLabel));
            }
            // The original roll dimensions come from the production volume of the note line
            // identified by noteId and the label's line number.
            ProductNoteVolume prodNoteVolume = Query<ProductNoteVolume>().Where(p => p.ProdNoteId == noteId && p.LineNo == noteLineNo).Select(p => new
            {
                VOLUME_LONG = p.ProductionVolume.VolumeLong,
                WIDTH = p.ProductionVolume.Width,
                GRASS_VOLUME_TYPE = p.ProductionVolume.GrassVolumeType
            }).FirstOrDefault();
            if (prodNoteVolume == null)
            {
                throw new ValidationException("生产通知单[{0}]行号[{1}]不存在。".L10nFormat(packingLabel.ProductionNoteNo, noteLineNo));
            }
            // Old and new dimensions start equal. The user edits VolumeLength or VolumeWidth, and
            // OldLength and OldWidth remain the baseline that DealShortRollValidatePara compares
            // against.
            return new DealShortRollViewModel
            {
                ParentLabel = parentLabel,
                VolumeNo = packingLabel.VolumeNoSortie,
                VolumeLength = prodNoteVolume.VolumeLong,
                VolumeWidth = prodNoteVolume.Width,
                OldLength = prodNoteVolume.VolumeLong,
                OldWidth = prodNoteVolume.Width,
                GrassVolumeType = prodNoteVolume.GrassVolumeType,
                ProdNoteId = noteId,
                ProductionNoteNo = packingLabel.ProductionNoteNo,
                CheckNo = checkNo
            };
        }

        /// <summary>
        /// 初始化处理短卷界面ViewModel（批量）
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<DealShortRollViewModel> InitMoreDealShortRollViewModel(string parentLabel, double noteId, string checkNo)
        {
            // All child labels are loaded, and each label supplies its own dimensions.
            EntityList<ItemLabel> packingLabel = Query<ItemLabel>().Where(p => p.ParentLabel == parentLabel).ToList();
            // The first label's line number is used for the whole parent.
            ItemLabel itemLab = packingLabel.FirstOrDefault();
            int.TryParse(itemLab.ProductionNoteLineNo, out var noteLineNo);
            if (noteLineNo.IsNullOrEmpty())
            {
                throw new ValidationException("物料标签主标签[{0}]的生产通知单行号为空。".L10nFormat(parentLabel));
            }
            // Here the note-line volume only confirms that the line exists and supplies
            // GrassVolumeType; the dimensions come from each label.
            ProductNoteVolume prodNoteVolume = Query<ProductNoteVolume>().Where(p => p.ProdNoteId == noteId && p.LineNo == noteLineNo).Select(p => new
            {
                VOLUME_LONG = p.ProductionVolume.VolumeLong,
                WIDTH = p.ProductionVolume.Width,
                GRASS_VOLUME_TYPE = p.ProductionVolume.GrassVolumeType
            }).FirstOrDefault();
            if (prodNoteVolume == null)
            {
                throw new ValidationException("生产通知单[{0}]行号[{1}]不存在。".L10nFormat(itemLab.ProductionNoteNo, noteLineNo));
            }
            EntityList<DealShortRollViewModel> EntityList = new EntityList<DealShortRollViewModel>();
            foreach (ItemLabel item in packingLabel)
            {
                DealShortRollViewModel dito = new DealShortRollViewModel();
                dito.ParentLabel = parentLabel;
                dito.ItemLabelNo = item.Label;
                dito.VolumeNo = item.VolumeNoSortie;
                // Length and width are converted to decimal so they can be multiplied and compared
                // exactly.
                dito.VolumeLength = Convert.ToDecimal(item.VolumeLong);
                dito.VolumeWidth = Convert.ToDecimal(item.VolumeWidth);
                // The area is length times width; for example 30 by 4 gives 120. OldQty keeps the
                // same starting value.
                dito.VolumeQty = Convert.ToDecimal(item.VolumeLong) * Convert.ToDecimal(item.VolumeWidth);
                dito.OldLength = Convert.ToDecimal(item.VolumeLong);
                dito.OldWidth = Convert.ToDecimal(item.VolumeWidth);
                dito.OldQty = Convert.ToDecimal(item.VolumeLong) * Convert.ToDecimal(item.VolumeWidth);
                dito.GrassVolumeType = prodNoteVolume.GrassVolumeType;
                dito.ProdNoteId = noteId;
                dito.ProductionNoteNo = item.ProductionNoteNo;
                dito.CheckNo = checkNo;
                EntityList.Add(dito);
            }
            return EntityList;
        }

        /// <summary>
        /// 执行处理短卷（批量）
        /// </summary>
        public virtual void ExecuteMoreDealShortRoll(EntityList<DealShortRollViewModel> ShortRollList)
        {
            // Gathers each row's old and new size together with its label number, so the split can
            // reshape each label separately.
            List<LabelInfo> labelInfos = new List<LabelInfo>();
            foreach (DealShortRollViewModel item in ShortRollList)
            {
                // Batch validation does not require any dimension to shrink, unlike the
                // single-roll check.
                DealShortRollValidatePara2(item);
                LabelInfo config = new LabelInfo();
                config.VolumeLength = item.VolumeLength;
                config.VolumeWidth = item.VolumeWidth;
                config.OldLength = item.OldLength;
                config.OldWidth = item.OldWidth;
                config.LabelNo = item.ItemLabelNo;
                labelInfos.Add(config);
            }
            // The first row supplies ParentLabel and CheckNo for the whole batch; rows built by
            // InitMoreDealShortRollViewModel all share one parent.
            DealShortRollViewModel vm = ShortRollList.FirstOrDefault();
            PackingLabelEx packingLabelEx = Query<PackingLabelEx>().Where(p => p.No == vm.ParentLabel).FirstOrDefault();
            if (packingLabelEx == null)
            {
                throw new ValidationException("标签查询没有找到主条码[{0}]。".L10nFormat(vm.ParentLabel));
            }
            PackingLabelExService packingLabelService = AppRuntime.Service.Resolve<PackingLabelExService>();
            PackingLabelExService serv = AppRuntime.Service.Resolve<PackingLabelExService>();
            // Unbinding, receipt reversal, the split, new receipts and rebinding commit together
            // or not at all.
            using (SingleTransactionScope transactionScope = DbAccesserFactory.TransactionScope(QmsEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                // Touches the serial rows first inside the transaction, using the local clock
                // rather than database time.
                DB.Update<PackingLabelSn>().Where(p => p.PackingLabelId == packingLabelEx.Id).Set(p => p.UpdateDate, DateTime.Now)
                   .Execute();
                // PackingLabel is loaded eagerly because the unbinding loop reads
                // item.PackingLabel.Id.
                EntityList<PackingLabelSn> packingLabelSns = Query<PackingLabelSn>().Where(p => p.PackingLabel.PackageNo == vm.ParentLabel).ToList(null, new EagerLoadOptions().LoadWith(PackingLabelSn.PackingLabelProperty));
                // Validation runs before any change and returns the posted receipt details that
                // must be reversed.
                List<AsnDetail> asnDetailList = DealShortRollValidateSn(vm, packingLabelSns);
                // Each serial's packing label is detached: PackageNo is cleared and RootId is set
                // to its own Id, so the label becomes its own root. The change is logged as an
                // unpacking operation.
                foreach (PackingLabelSn item in packingLabelSns)
                {
                    AppRuntime.Service.Resolve<PackingLabelExService>().UpdatePackingLabels(new List<double>()
                    {
                        item.PackingLabel.Id
                    }, delegate (IEntityUpdate<PackingLabelEx> p)
                    {
                        p.Set((PackingLabelEx s) => s.PackageNo, string.Empty);
                        p.Set((PackingLabelEx s) => s.RootId, (PackingLabelEx s) => s.Id);
                    }, OperateType.解箱, "[短卷处理]包装解绑".L10N());
                }
                // Reverses each posted receipt detail; CollectDate must have a value, or .Value
                // throws.
                foreach (AsnDetail item in asnDetailList)
                {
                    AppRuntime.Service.Resolve<AsnController>().UnPostingAsnDtl(item.Id, item.CollectDate.Value);
                }
                // Splits the labels using the per-label sizes gathered above.
                AppRuntime.Service.Resolve<PackingLabelExController>().DealMoreShortRollSplitPackingLabel(packingLabelSns, labelInfos, vm.ParentLabel);
                // Serials are queried again after the split so their new quantities are read.
                List<string> snNoList = packingLabelSns.Select(s => s.Sn).ToList();
                EntityList<PackingLabelSn> snItemList = Query<PackingLabelSn>().Where(p => snNoList.Contains(p.Sn)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
                foreach (PackingLabelSn item in snItemList)
                {
                    // Keeps the storage barcode quantity and the detail FinishQty equal to each
                    // serial's quantity after the split.
                    DB.Update<ToStorageBarcode>().Where(p => p.Barcode == item.Sn).Set(p => p.Qty, item.Qty)
                        .Execute();
                    DB.Update<ToStorageBarcodeDetail>().Where(p => p.Barcode == item.Sn).Set(p => p.FinishQty, item.Qty)
                        .Execute();
                }
                // Creates and collects a fresh receipt for each serial with its reduced quantity.
                DealShortRollToStorage(vm, snItemList, asnDetailList);
                if (snItemList.Select(p => p.ItemId).ToList().Distinct().ToList().Count > 1)
                {
                    // Rebinds all serials under the original parent number with a virtual item.
                    serv.BindingMixPackingLabels(snNoList, packingLabelEx.No, isDragonFishLabel: false, isCreateVirtualItem: true);
                }
                else
                {
                    serv.BindingMixPackingLabels(snNoList, packingLabelEx.No, isDragonFishLabel: false, isCreateVirtualItem: true);
                }
                // Only rows whose width or length actually changed are summed into the bill's
                // short dimensions.
                List<DealShortRollViewModel> widthdViewModels = ShortRollList.Where(p => p.OldWidth != p.VolumeWidth).ToList();
                List<DealShortRollViewModel> lengthdViewModels = ShortRollList.Where(p => p.OldLength != p.VolumeLength).ToList();
                if (widthdViewModels.Count > 0)
                {
                    // Changed widths are summed and stored together with the first row's length;
                    // for example, changed widths 2 and 3 store ShortVolumeWidth 5.
                    var volumeWidth = widthdViewModels.Sum(p => p.VolumeWidth);
                    DB.Update<RolledCheck>().Set(p => p.ShortVolumeLong, (decimal?)vm.VolumeLength).Set(p => p.ShortVolumeWidth, (decimal?)volumeWidth)
                        .Where(p => p.CheckNo == vm.CheckNo)
                        .Execute();
                }
                // When lengths changed as well, this update runs last and stores the summed length,
                // keeping the summed width when widths changed.
                if (lengthdViewModels.Count > 0)
                {
                    // For example, changed lengths 20 and 25 with no width change store
                    // ShortVolumeLong 45 and the first row's VolumeWidth.
                    var volumeLength = lengthdViewModels.Sum(p => p.VolumeLength);
                    DB.Update<RolledCheck>().Set(p => p.ShortVolumeLong, (decimal?)volumeLength).Set(p => p.ShortVolumeWidth, (decimal?)(widthdViewModels.Count > 0 ? widthdViewModels.Sum(w => w.VolumeWidth) : vm.VolumeWidth))
                        .Where(p => p.CheckNo == vm.CheckNo)
                        .Execute();
                }
                // Nothing above is kept unless this point is reached.
                transactionScope.Complete();
            }
        }

        /// <summary>
        /// 执行处理短卷（单个）
        /// </summary>
        public virtual void ExecuteDealShortRoll(DealShortRollViewModel vm)
        {
            // The single-roll check also requires at least one dimension to shrink.
            DealShortRollValidatePara(vm);
            PackingLabelEx packingLabelEx = Query<PackingLabelEx>().Where(p => p.No == vm.ParentLabel).FirstOrDefault();
            if (packingLabelEx == null)
            {
                throw new ValidationException("标签查询没有找到主条码[{0}]。".L10nFormat(vm.ParentLabel));
            }
            PackingLabelExService packingLabelService = AppRuntime.Service.Resolve<PackingLabelExService>();
            PackingLabelExService serv = AppRuntime.Service.Resolve<PackingLabelExService>();
            // The steps below match the batch flow and commit together.
            using (SingleTransactionScope transactionScope = DbAccesserFactory.TransactionScope(QmsEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                DB.Update<PackingLabelSn>().Where(p => p.PackingLabelId == packingLabelEx.Id).Set(p => p.UpdateDate, DateTime.Now)
                    .Execute();
                // PackingLabel is loaded eagerly for the unbinding loop below.
                EntityList<PackingLabelSn> packingLabelSns = Query<PackingLabelSn>().Where(p => p.PackingLabel.PackageNo == vm.ParentLabel).ToList(null, new EagerLoadOptions().LoadWith(PackingLabelSn.PackingLabelProperty));
                // Throws before any change if a serial has no reversible posted receipt.
                List<AsnDetail> asnDetailList = DealShortRollValidateSn(vm, packingLabelSns);
                foreach (PackingLabelSn item in packingLabelSns)
                {
                    AppRuntime.Service.Resolve<PackingLabelExService>().UpdatePackingLabels(new List<double>()
                    {
                        item.PackingLabel.Id
                    }, delegate (IEntityUpdate<PackingLabelEx> p)
                    {
                        p.Set((PackingLabelEx s) => s.PackageNo, string.Empty);
                        p.Set((PackingLabelEx s) => s.RootId, (PackingLabelEx s) => s.Id);
                    }, OperateType.解箱, "[短卷处理]包装解绑".L10N());
                }
                foreach (AsnDetail item in asnDetailList)
                {
                    AppRuntime.Service.Resolve<AsnController>().UnPostingAsnDtl(item.Id, item.CollectDate.Value);
                }
                // One LabelInfo without a label number is applied to all of the parent's serials.
                AppRuntime.Service.Resolve<PackingLabelExController>().DealShortRollSplitPackingLabel(packingLabelSns, new LabelInfo
                {
                    VolumeLength = vm.VolumeLength,
                    VolumeWidth = vm.VolumeWidth,
                    OldLength = vm.OldLength,
                    OldWidth = vm.OldWidth
                }, vm.ParentLabel);
                List<string> snNoList = packingLabelSns.Select(s => s.Sn).ToList();
                // Queried again to get the quantities after the split.
                EntityList<PackingLabelSn> snItemList = Query<PackingLabelSn>().Where(p => snNoList.Contains(p.Sn)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
                foreach (PackingLabelSn item in snItemList)
                {
                    DB.Update<ToStorageBarcode>().Where(p => p.Barcode == item.Sn).Set(p => p.Qty, item.Qty)
                        .Execute();
                    DB.Update<ToStorageBarcodeDetail>().Where(p => p.Barcode == item.Sn).Set(p => p.FinishQty, item.Qty)
                        .Execute();
                }
                // Creates one new receipt per serial from the reversed details.
                DealShortRollToStorage(vm, snItemList, asnDetailList);
                if (snItemList.Select(p => p.ItemId).ToList().Distinct().ToList().Count > 1)
                {
                    serv.BindingMixPackingLabels(snNoList, packingLabelEx.No, isDragonFishLabel: false, isCreateVirtualItem: true);
                }
                else
                {
                    serv.BindingMixPackingLabels(snNoList, packingLabelEx.No, isDragonFishLabel: false, isCreateVirtualItem: true);
                }
                // The entered length and width are stored as short dimensions, whichever of them
                // changed.
                DB.Update<RolledCheck>().Set(p => p.ShortVolumeLong, (decimal?)vm.VolumeLength).Set(p => p.ShortVolumeWidth, (decimal?)vm.VolumeWidth)
                    .Where(p => p.CheckNo == vm.CheckNo)
                    .Execute();
                transactionScope.Complete();
            }
        }

        /// <summary>
        /// 处理短卷校验参数
        /// </summary>
        private void DealShortRollValidatePara(DealShortRollViewModel vm)
        {
            // All problems are collected and thrown together, so the user sees every issue at
            // once.
            StringBuilder sb = new StringBuilder();
            if (vm.ParentLabel.IsNullOrEmpty())
            {
                sb.AppendLine("数据异常：主标签为空。".L10N());
            }
            if (vm.VolumeNo.IsNullOrEmpty())
            {
                sb.AppendLine("数据异常：卷号为空。".L10N());
            }
            if (vm.OldLength <= 0m)
            {
                sb.AppendLine("数据异常：原卷长为0。".L10N());
            }
            if (vm.OldWidth <= 0m)
            {
                sb.AppendLine("数据异常：原幅宽为0。".L10N());
            }
            if (vm.VolumeLength <= 0m)
            {
                sb.AppendLine("短卷卷长必须大于0。".L10N());
            }
            if (vm.VolumeWidth <= 0m)
            {
                sb.AppendLine("短卷幅宽必须大于0。".L10N());
            }
            // At least one dimension must be strictly smaller than before. With an old size of 50
            // by 4: 50 by 4 is rejected, 49 by 4 passes, and 55 by 3 passes because the width
            // shrank.
            if (vm.VolumeLength >= vm.OldLength && vm.VolumeWidth >= vm.OldWidth)
            {
                sb.AppendLine("短卷卷长必须小于原卷长[{0}]，或者短卷幅宽必须小于原卷长[{1}]。".L10nFormat(vm.OldLength, vm.OldWidth));
            }
            if (sb.Length > 0)
            {
                throw new ValidationException(sb.ToString());
            }
        }

        /// <summary>
        /// 处理短卷校验参数
        /// </summary>
        private void DealShortRollValidatePara2(DealShortRollViewModel vm)
        {
            // Same field checks as DealShortRollValidatePara, but with no rule that a dimension
            // must shrink.
            StringBuilder sb = new StringBuilder();
            if (vm.ParentLabel.IsNullOrEmpty())
            {
                sb.AppendLine("数据异常：主标签为空。".L10N());
            }
            if (vm.VolumeNo.IsNullOrEmpty())
            {
                sb.AppendLine("数据异常：卷号为空。".L10N());
            }
            if (vm.OldLength <= 0m)
            {
                sb.AppendLine("数据异常：原卷长为0。".L10N());
            }
            if (vm.OldWidth <= 0m)
            {
                sb.AppendLine("数据异常：原幅宽为0。".L10N());
            }
            if (vm.VolumeLength <= 0m)
            {
                sb.AppendLine("短卷卷长必须大于0。".L10N());
            }
            if (vm.VolumeWidth <= 0m)
            {
                sb.AppendLine("短卷幅宽必须大于0。".L10N());
            }
            if (sb.Length > 0)
            {
                throw new ValidationException(sb.ToString());
            }
        }

        /// <summary>
        /// Confirms that every serial of the parent is a known child label and has a reversible
        /// posted receipt, and returns those receipt details.
        /// </summary>
        private List<AsnDetail> DealShortRollValidateSn(DealShortRollViewModel vm, EntityList<PackingLabelSn> packingLabelSns)
        {
            List<string> barcodeList = packingLabelSns.Select(p => p.Sn).ToList();
            // Child label numbers of the parent, used as the allowed set of serials.
            List<string> barcodeItemLabelList = Query<ItemLabel>().Where(p => p.ParentLabel == vm.ParentLabel).Select(p => p.Label).ToList()
                .Select(p => p.Label)
                .ToList();
            // The check fails if any serial is missing from the child labels, and the message
            // lists the missing serials.
            List<string> noContainsLabel = barcodeList.Except(barcodeItemLabelList).ToList();
            if (noContainsLabel.Count > 0)
            {
                throw new ValidationException("标签[{0}]在《物料标签》不存在，请检查标签信息。".L10nFormat(string.Join(",", noContainsLabel)));
            }
            // Receipt serials are matched on serial number and warehouse. Only details with a
            // SapVoucher that are not yet unposted (IsUnPosting null or false) and that are in
            // state AsnState.已完成 count as reversible.
            EntityList<AsnSn> list = Query<AsnSn>().Join<PackingLabelSn>((AsnSn x, PackingLabelSn y) => x.SN == y.Sn && x.Asn.WarehouseId == y.WarehouseId).Where((AsnSn x, PackingLabelSn y) => y.PackingLabel.PackageNo == vm.ParentLabel)
                .Where(p => p.AsnDetail.SapVoucher != null && (p.AsnDetail.IsUnPosting == null || p.AsnDetail.IsUnPosting == false))
                .Where(p => p.AsnDetail.AsnState == AsnState.已完成)
                .ToList(null, new EagerLoadOptions().LoadWith(AsnSn.AsnDetailProperty));
            // Every serial needs at least one such receipt line, or nothing is changed.
            noContainsLabel = barcodeList.Except(list.Select(p => p.SN).Distinct()).ToList();
            if (noContainsLabel.Count > 0)
            {
                throw new ValidationException("标签[{0}]未关联到已完成可冲销的生产入库单，请检查单据。".L10nFormat(string.Join(",", noContainsLabel)));
            }
            // A detail shared by several serials appears once per serial here, so only one copy
            // of each detail is returned.
            return list.Select(p => p.AsnDetail).GroupBy(p => p.Id).Select(g => g.First()).ToList();
        }

        /// <summary>
        /// For each serial, builds a new receipt with one detail, copying its header and detail
        /// fields from the reversed detail of the same item, then links the serial and collects the
        /// receipt.
        /// </summary>
        private void DealShortRollToStorage(DealShortRollViewModel vm, EntityList<PackingLabelSn> packingLabelSns, List<AsnDetail> asnDtls)
        {
            foreach (PackingLabelSn cache in packingLabelSns)
            {
                // First throws if no reversed detail has the serial's ItemId, so each serial's
                // item must appear among the reversed details.
                Asn asna = asnDtls.First(a => a.ItemId == cache.ItemId).Asn;
                AsnDetail asndtla = asnDtls.First(a => a.ItemId == cache.ItemId);
                Asn asn = new Asn();
                AsnDetail asnDtl = new AsnDetail();
                // Each new receipt gets a fresh id and a number from AsnService.
                asn.GenerateId();
                asn.No = AppRuntime.Service.Resolve<AsnService>().GetAsnNo(1).First();
                // The receipt is created in state 新建, released at once, and given priority 紧急.
                asn.AsnState = AsnState.新建;
                asn.UpdateDate = DateTime.Now;
                asn.OrderType = asna.OrderType;
                asn.TransactionId = asna.TransactionId;
                asn.DeliveryDate = null;
                asn.Connecter = null;
                asn.Remark = "";
                asn.RequireNo = asna.RequireNo;
                asn.RequireId = null;
                asn.CustomerId = null;
                asn.AsnSource = asna.AsnSource;
                asn.PriorityType = PriorityType.紧急;
                asn.IsRelease = true;
                asn.ReleaseDate = DateTime.Now;
                asn.ReleaserId = AppRuntime.IdentityId;
                asn.EnterpriseId = asna.EnterpriseId;
                asn.SupplierId = asna.SupplierId;
                asn.PrepareState = GoodsPrepareState.成功;
                asn.ProjectNo = asna.ProjectNo;
                asn.TaskNo = asna.TaskNo;
                asn.IsEnableDelivery = false;
                asn.IsDelivery = false;
                asn.ShipperCode = asna.ShipperCode;
                asn.ShipperName = asna.ShipperName;
                asn.ShipperId = asna.ShipperId;
                asn.PostingInvOrg = asna.PostingInvOrg;
                asn.WarehouseId = asna.WarehouseId;
                asn.WorkOrderId = asna.WorkOrderId;
                asn.AsnSource = asna.AsnSource;
                asnDtl.GenerateId();
                asnDtl.LineNo = "1";
                // Expected and actual quantity both equal the serial's quantity after the split.
                asnDtl.ExpectQty = cache.Qty;
                asnDtl.ActualQty = cache.Qty;
                asnDtl.Volume = asndtla.Volume;
                asnDtl.Weight = asndtla.Weight;
                asnDtl.OrderNo = asndtla.OrderNo;
                asnDtl.AsnState = AsnState.新建;
                asnDtl.ReceiveStorageLocationId = asndtla.ReceiveStorageLocationId;
                asnDtl.GroudingStorageLocationId = asndtla.GroudingStorageLocationId;
                asnDtl.ItemId = asndtla.ItemId;
                asnDtl.ItemExtProp = asndtla.ItemExtProp;
                asnDtl.ItemExtPropName = asndtla.ItemExtPropName;
                asnDtl.ItemPackQty = asndtla.ItemPackQty;
                asnDtl.ItemPackageRuleId = asndtla.ItemPackageRuleId;
                asnDtl.ItemPackageRuleDetailId = asndtla.ItemPackageRuleDetailId;
                // The detail is attached through AsnDetailList, so saving the header below also
                // saves the detail.
                asnDtl.AsnId = asn.Id;
                asnDtl.Lpn = asndtla.Lpn;
                asnDtl.Lot = asndtla.Lot;
                asnDtl.LotAtt01 = asndtla.LotAtt01;
                asnDtl.LotAtt02 = asndtla.LotAtt02;
                asnDtl.CollectDate = asndtla.CollectDate;
                asnDtl.LotAtt04 = asndtla.LotAtt04;
                asnDtl.LotAtt05 = asndtla.LotAtt05;
                asnDtl.LotAtt06 = asndtla.LotAtt06;
                asnDtl.LotAtt07 = asndtla.LotAtt07;
                asnDtl.LotAtt08 = asndtla.LotAtt08;
                asnDtl.LotAtt09 = asndtla.LotAtt09;
                asnDtl.CostCenterId = asndtla.CostCenterId;
                asn.AsnDetailList.Add(asnDtl);
                // The header and detail must be saved before the AsnSn, which refers to both ids.
                RepositoryFactory.Save(asn);
                AsnSn asnSn = new AsnSn();
                asnSn.GenerateId();
                asnSn.AsnId = asn.Id;
                asnSn.AsnDetailId = asnDtl.Id;
                asnSn.LineNo = asnDtl.LineNo;
                asnSn.Qty = cache.Qty;
                asnSn.Lpn = "*";
                asnSn.SourceType = CYVIVO.Inventory.Task.SourceType.生产入库;
                asnSn.SN = cache.Sn;
                // The package number is read from the serial's packing label and stays null if
                // that label is not loaded.
                asnSn.PackageNo = cache.PackingLabel?.PackageNo;
                asnSn.ItemExtPropName = asnDtl.ItemExtPropName;
                asnSn.ItemId = asnDtl.ItemId;
                RepositoryFactory.Save(asnSn);
                // Each receipt is collected separately, right after its serial link is saved.
                AppRuntime.Service.Resolve<AsnController>().CollectAsn(new List<double>
                {
                    asn.Id
                });
            }
        }
    }
}
