/*
 * Handles tuft return inspection bills from creation to submission. CreateTuftReturnBillInsp
 * creates them as Unchecked with a rule-generated number, and SaveData and OneClickQualified move
 * them to Inspecting. SumbitData marks them Inspected inside one transaction. While submitting,
 * each bill is validated and saved, may produce a GrassSilk exception record through
 * ToExceptionInfo and CreateGrassSilk, and then copies its result onto the ItemLabel rows with the
 * same label and, for product-in bills, into the silk work order. CancelBill marks stale Unchecked
 * bills as Cancelled, and QueryData returns a filtered, paged list.
 */
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core.Enums;
using CYVIVO.Core.Lib.Extent;
using CYVIVO.Core.Processs;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Data.Transaction;
using CYVIVO.Defects;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.PQC;
using CYVIVO.EventMessages.PQC.Models;
using CYVIVO.EventMessages.QMS.QualityExceptions;
using CYVIVO.MES.ProductionNotes;
using ProductionNoteType = CYVIVO.MES.ProductionNotes.Enum.ProdNoteType;
using CYVIVO.MES.ProductionNotes.ProductLots;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.MES.SilkWorkOrders.Datas;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Packages.Packings;
using CYVIVO.PQC.GrassSilkBills;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.QualityExceptions;
using CYVIVO.QMS.QualityExceptions.GrassSilks;
using CYVIVO.Resources;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Data;

namespace CYVIVO.PQC.TuftReturnBills
{
    /// <summary>
    /// 簇绒退纱 controller
    /// </summary>
    public class TuftReturnBillController : DomainController, ITuftReturnInsp
    {
        #region 保存数据返回保存后的数据

        /// <summary>
        /// 保存数据返回保存后的数据
        /// </summary>
        /// <param name="bills">簇绒退纱列表</param>
        /// <returns>返回签数据</returns>
        public virtual EntityList<TuftReturnBill> SaveData(EntityList<TuftReturnBill> bills)
        {
            // Every bill not yet Inspected is forced to Inspecting, including Unchecked ones, so
            // saving a draft always moves it out of Unchecked; bills already Inspected keep their
            // status.
            bills.ForEach(p =>
            {
                if (p.InspectionStatus != InspectionStatus.Inspected)
                {
                    p.InspectionStatus = InspectionStatus.Inspecting;
                }
            });

            // The repository is called only when at least one bill carries a pending change; the
            // same list instance is returned either way.
            if (bills.Any(p => p.PersistenceStatus != PersistenceStatus.None))
            {
                RepositoryFactory.Save(bills);
            }

            return bills;
        }

        #endregion 保存数据返回保存后的数据

        #region 一键合格

        /// <summary>
        /// 一键合格
        /// </summary>
        /// <param name="ids">簇绒退纱Ids</param>
        public virtual void OneClickQualified(List<double> ids)
        {
            // Ids with no matching row are silently skipped here and by the update below; an empty
            // id list passes this check and updates nothing, but still needs plan "A" to exist.
            var oldData = Query<TuftReturnBill>().Where(p => ids.Contains(p.Id)).ToList();
            if (oldData.Any(p => p.InspectionStatus != InspectionStatus.Unchecked))
            {
                throw new ValidationException("检验状态存在已检或检验中，不允许操作一键合格".L10N());
            }
            
            // Qualified bills get the usage plan whose code is "A", looked up once and applied to
            // every id.
            var production = Query<ProductionUsagePlan>().Where(p => p.Code == "A").FirstOrDefault();
            if (production == null)
            {
                throw new ValidationException("质量状态编码“A”不存在，请维护数据".L10N());
            }

            // One set-based update is used instead of loading entities. Status becomes Inspecting,
            // not Inspected, so these bills still have to go through SumbitData.
            DB.Update<TuftReturnBill>()
            .Set(p => p.InspectionResult, ZENNOTIAInspectionResult.Eligible)
            .Set(p => p.ProductionUsagePlanId, production.Id)
            .Set(p => p.InspectionStatus, InspectionStatus.Inspecting)
            .Set(p => p.InspectionDate, DateTime.Now)
            .Set(p => p.InspectionId, AppRuntime.IdentityId)
            .Where(p => ids.Contains(p.Id)).Execute();
        }

        #endregion 一键合格

        #region 提交

        /// <summary>
        /// 提交
        /// </summary>
        /// <param name="bills">做提交列表</param>
        /// <returns>返回提交后的数据</returns>
        public virtual EntityList<TuftReturnBill> SumbitData(EntityList<TuftReturnBill> bills)
        {
            // Ids are de-duplicated, so a list holding the same bill twice yields fewer rows than
            // bills.Count and fails the count check below.
            List<double> ids = bills.Select(p => p.Id).Distinct().ToList();
            EntityList<TuftReturnBill> newBills;
            List<string> unSubmit;
            using (var trans = DbAccesserFactory.TransactionScope(PqcEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                #region 1.数据检验

                #region 过期重提

                // SplitContains runs the callback on subsets of the id list and merges the
                // results. Inside the transaction each row's UpdateDate is written before No and
                // InspectionStatus are read back, so the status check sees the rows as they stand
                // after this write.
                newBills = ids.SplitContains(splitIds =>
                {
                    DB.Update<TuftReturnBill>().Where(p => splitIds.Contains(p.Id)).Set(p => p.UpdateDate, DateTime.Now).Execute();
                    return Query<TuftReturnBill>().Where(p => splitIds.Contains(p.Id)).Select(p => new { NO = p.No, INSPECTION_STATUS = p.InspectionStatus }).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
                });

                //判定提交单据的状态
                unSubmit = newBills.Where(p => p.InspectionStatus == InspectionStatus.Inspected).Select(p => p.No).ToList();
                // Any bill already Inspected blocks the whole batch, and all offending numbers are
                // listed in one message.
                if (unSubmit.Count > 0)
                {
                    throw new ValidationException("单据[{0}]是[已检验]状态，不允许提交。".L10nFormat(string.Join(",", unSubmit)));
                }
                // Example: three bills are selected but one was removed meanwhile, so two rows are
                // read back, 2 != 3, and the submit is refused.
                if (newBills.Count != bills.Count)
                {
                    throw new ValidationException("数据异常:选择的单据存在数据缺失，请刷新页面重试。".L10N());
                }
                #endregion
                #endregion

                #region 2.数据处理

                // Bills are handled one at a time. If any check or save throws, Complete is never
                // reached and the scope is left uncommitted for the whole batch.
                bills.ForEach(bill =>
                {
                    #region 判定检验结果
               
                    CheckSubmitData(bill);
                    #endregion

                    bill.InspectionStatus = InspectionStatus.Inspected;
                    // SumbitId must be set before CreateExceptionBill, because ToExceptionInfo
                    // copies it into ProcessingId.
                    bill.SumbitId = AppRuntime.IdentityId;
                    bill.SumbitDate = DateTime.Now;
                    RepositoryFactory.Save(bill);
                    // CreateExceptionBill runs after the bill is saved, and UpdateItemLabel runs
                    // last so the label receives the final result, plan and inspection data.
                    this.CreateExceptionBill(bill);
                    UpdateItemLabel(bill);
                });
                #endregion
                trans.Complete();
            }

            return bills;
        }

        /// <summary>
        /// 判定数据
        /// </summary>
        /// <param name="bill">簇绒退纱</param>
        private void CheckSubmitData(TuftReturnBill bill)
        {
            // A result and a batch number are needed for every bill; the later checks apply only
            // to unqualified ones.
            if (bill.InspectionResult.IsNullOrEmpty())
            {
                throw new ValidationException("判定不能为空".L10N());
            }
            if (bill.BatchNo.IsNullOrEmpty())
            {
                throw new ValidationException("批次号不能为空".L10N());
            }
            if (bill.InspectionResult == ZENNOTIAInspectionResult.UnEligible)
            {
                if (bill.DefectDescription.IsNullOrEmpty())
                {
                    throw new ValidationException("判定不合格时，缺陷描述不能为空".L10N());
                }
                // Both the joined defect codes and the defect id string must be filled, since
                // CreateGrassSilk rebuilds its defect list from the ids.
                if (bill.JoinDefectCodes.IsNullOrEmpty() || bill.DefectCodes.IsNullOrEmpty())
                {
                    throw new ValidationException("判定不合格时，缺陷代码不能为空".L10N());
                }
            }
        }

        /// <summary>
        /// 创建异常单
        /// </summary>
        /// <param name="bill">簇绒退纱</param>
        private void CreateExceptionBill(TuftReturnBill bill)
        {
            if (bill.InspectionResult.HasValue)
            {
                // An exception record is created only for an unqualified bill whose usage plan is
                // missing or has no solution type. An unqualified bill with a solution type
                // creates none.
                if (bill.InspectionResult == ZENNOTIAInspectionResult.UnEligible)
                {
                    if (bill.ProductionUsagePlan == null || bill.ProductionUsagePlan.PlanSolutionType == null)
                    {
                        var info = ToExceptionInfo(bill);
                        CreateGrassSilk(info);
                    }
                }
            }
        }

        /// <summary>
        /// 根据异常信息，创建异常单
        /// </summary>
        /// <param name="info">异常信息</param>
        public virtual GrassSilk CreateGrassSilk(QualityExceptionSilkInfo info)
        {
            // These checks run on the info object, so callers outside the submit path get the same
            // validation.
            if (info.ProcessId.IsNullOrEmpty())
            {
                throw new ValidationException("异常工序不能为空".L10N());
            }
            if (info.ProductionNoteNo.IsNullOrEmpty())
            {
                throw new ValidationException("生产通知单号不能为空".L10N());
            }
            if (info.BatchNo.IsNullOrEmpty())
            {
                throw new ValidationException("批次号不能为空".L10N());
            }
            if (info.Model.IsNullOrEmpty())
            {
                throw new ValidationException("草丝型号不能为空".L10N());
            }
           
            if (info.InspectionResult == null)
            {
                throw new ValidationException("判定不能为空".L10N());
            }
            if (info.SourceType == null)
            {
                throw new ValidationException("来源不能为空".L10N());
            }
            if (info.SourceNo.IsNullOrEmpty())
            {
                throw new ValidationException("来源单号不能为空".L10N());
            }
            // A missing ProductionNoteId becomes 0, which matches no note, so the lookup below
            // fails and reports Id[0].
            double productionNoteId = info.ProductionNoteId.GetValueOrDefault();
            var productionNote = Query<ProductionNote>().Where(p => p.Id == productionNoteId)
               .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            if (productionNote == null)
            {
                throw new ValidationException("不存在Id[{0}]的生产通知单号".L10nFormat(productionNoteId));
            }

            MultiDefectBillController specification = AppRuntime.Service.Resolve<MultiDefectBillController>();
            var defectIds = specification.ConvertDefectIds(info.DefectIds);
            // Defects are sorted by code before joining, so ids and codes come out in the same
            // order. Example: codes B then A give "A,B" and the ids in that same A-then-B order.
            var defects = specification.GetDefects(defectIds).OrderBy(p => p.Code).ToList();
            string defectIdString = string.Join(",", defects.Select(p => p.Id));
            string defectCode = string.Join(",", defects.Select(p => p.Code));
            string defectCodeDescription = null;
            string categoryCodeDescription = null;

            List<string> defectCodeDescriptions = new List<string>();
            List<string> categoryDescriptions = new List<string>();
            // Descriptions and category descriptions are de-duplicated and empty ones skipped.
            // Each joined value stays null when nothing remains.
            foreach (var defect in defects)
            {
                if (!defect.Description.IsNullOrEmpty() && !defectCodeDescriptions.Contains(defect.Description))
                {
                    defectCodeDescriptions.Add(defect.Description);
                }
                if (!defect.CategoryDescription.IsNullOrEmpty() && !categoryDescriptions.Contains(defect.CategoryDescription))
                {
                    categoryDescriptions.Add(defect.CategoryDescription);
                }
            }
            if (defectCodeDescriptions.Count > 0)
            {
                defectCodeDescription = string.Join(",", defectCodeDescriptions);
            }
            if (categoryDescriptions.Count > 0)
            {
                categoryCodeDescription = string.Join(",", categoryDescriptions);
            }

            GrassSilk grassSilK = new GrassSilk();
            // The id is generated before saving, and the number comes from the same rule as the
            // tuft return bills (GetNo).
            grassSilK.GenerateId();
            grassSilK.No = GetNo();
            grassSilK.ScrappedQty = 0;
            grassSilK.ProcessId = info.ProcessId;
            grassSilK.ProductionNoteNo = info.ProductionNoteNo;
            // WorkOrderId is filled only when a note with this number and the silk note type
            // exists. Otherwise, or when that note has no work-order link, it stays null.
            if (!grassSilK.ProductionNoteNo.IsNullOrEmpty())
            {
                ProductionNote silkProductionNote = this.Query<ProductionNote>().Where(p => p.No == grassSilK.ProductionNoteNo && p.NoteType == ProductionNoteType.SilkPN).FirstOrDefault();
                if (silkProductionNote != null)
                {
                    SilkWorkOrderController workOrderSvc = AppRuntime.Service.Resolve<SilkWorkOrderController>();
                    SilkWOProdNote silkWOProdNote = workOrderSvc.GetSilkWOProdNote(silkProductionNote.Id);
                    grassSilK.WorkOrderId = silkWOProdNote?.WorkOrderId;
                }
            }
            grassSilK.BatchNo = info.BatchNo;
            grassSilK.ColorMasterNo = info.ColorMasterNo;
            // The int result from the info is cast back to the enum, and null stays null.
            grassSilK.InspectionResult = info.InspectionResult == null ? (ZENNOTIAInspectionResult?)null : (ZENNOTIAInspectionResult)info.InspectionResult.GetValueOrDefault();
            grassSilK.DefectDescription = info.DefectDescription;
            grassSilK.DefectCodes = defectIdString;
            grassSilK.JoinDefectCodes = defectCode;
            grassSilK.JoinDefectCodeDescriptions = defectCodeDescription;
            grassSilK.JoinCategoryDesc = categoryCodeDescription;
            grassSilK.GrassSilkSource = (GrassSilkSource)info.SourceType.Value;
            grassSilK.GrassSilkSourceNo = info.SourceNo;
            grassSilK.MachineName = info.MachineName;
            grassSilK.InspectionId = info.InspectionId;
            grassSilK.InspectionDate = info.InspectionDate;
            grassSilK.ProductionUsagePlanId = info.ProductionUsagePlanId;

            // Responsible is filled from the info's processing data. When ProcessingId is null,
            // ToString on the nullable gives an empty string.
            if (grassSilK.Responsible.IsNullOrEmpty())
            {
                grassSilK.Responsible = info.ProcessingId.ToString();
                grassSilK.JoinResponsible = info.ProcessByName;
            }

            grassSilK.Qty = info.Qty;
            grassSilK.LabelNo = info.LabelNo;
            grassSilK.HostDirection = info.HostDirection == null ? (HostDirection?)null : (HostDirection)info.HostDirection.GetValueOrDefault();
            // The customer name comes from the note loaded by id above, not from the note found by
            // number.
            grassSilK.CustomerName = productionNote.CustShortName;
            grassSilK.GrassSilkStatus = GrassSilkStatus.New;
            grassSilK.ResourceId = info.ResourceId;
            grassSilK.ContractNo = info.ContractNo;
            grassSilK.ItemId = info.ProductId;
            // Marked as Inserted so the save performs an insert.
            grassSilK.PersistenceStatus = PersistenceStatus.Inserted;
            RepositoryFactory.Save(grassSilK);
            return grassSilK;
        }

        /// <summary>
        /// 将单据转为异常单信息
        /// </summary>
        /// <param name="bill">簇绒退纱</param>
        /// <returns>返回记录信息</returns>
        public virtual QualityExceptionSilkInfo ToExceptionInfo(TuftReturnBill bill)
        {
            // ProductionNote and its Machine are dereferenced directly, so both must be loaded.
            // InspectionResult.Value assumes a result, which the submit path guarantees by calling
            // this only for unqualified bills.
            QualityExceptionSilkInfo qualityExceptionInfo = new QualityExceptionSilkInfo
            {
                ProcessId = bill.ProcessId,
                ProductionNoteNo = bill.ProductionNote.No,
                ProductionNoteId = bill.ProductionNoteId,
                MachineName = bill.ProductionNote.Machine.Name,
                ProductId = bill.ItemId,
                BatchNo = bill.BatchNo,
                ColorMasterNo = bill.ColorMaster,
                Model = bill.Model,
                InspectionResult = (int)bill.InspectionResult.Value,
                InspectionId = bill.InspectionId,
                InspectionDate = bill.InspectionDate,
            };
            qualityExceptionInfo.DefectDescription = bill.DefectDescription;
            qualityExceptionInfo.DefectIds = bill.DefectCodes;
            qualityExceptionInfo.DefectCodes = bill.JoinDefectCodes;
            qualityExceptionInfo.JoinDefectCodeDescriptions = bill.JoinDefectCodeDescriptions;
            // The source type is a fixed code for this bill kind, and the bill's own number is the
            // source number.
            qualityExceptionInfo.SourceType = 4;
            qualityExceptionInfo.SourceNo = bill.No;
            qualityExceptionInfo.ContractNo = bill.ProductionNote.ContractNo;
            qualityExceptionInfo.ResourceId = bill.WipResourceId;
            qualityExceptionInfo.ProductionUsagePlanId = bill.ProductionUsagePlanId;
            // Processor id and name are copied only when a usage plan is set. Without one they are
            // null and an empty string, and CreateGrassSilk then fills Responsible with an empty
            // value.
            qualityExceptionInfo.ProcessingId = bill.ProductionUsagePlanId == null ? (double?)null : bill.SumbitId;
            qualityExceptionInfo.ProcessByName = bill.ProductionUsagePlanId == null ? "" : bill.Sumbit.Name;

            qualityExceptionInfo.LabelNo = bill.Label;
            return qualityExceptionInfo;
        }

        #endregion 提交

        #region
        private void UpdateItemLabel(TuftReturnBill bill)
        {
            // Label result: a qualified bill gives Qualified. An unqualified bill gives Qualified
            // if its plan's solution type is Reject, and Unqualified otherwise, including when
            // there is no plan.
            var inspRes = (bill.InspectionResult == ZENNOTIAInspectionResult.UnEligible) ? ((bill.ProductionUsagePlan?.PlanSolutionType == ZENNOTIAProcessMode.Reject) ? InspectionResult.Qualified : InspectionResult.Unqualified) : InspectionResult.Qualified;
            // Every ItemLabel row with the bill's label is updated in one statement; no matching
            // row means no change, and no error is raised.
            DB.Update<ItemLabel>()
            .Where(p => p.Label == bill.Label)
            .Set(p => p.InspectionResult, inspRes)
            .Set(p => p.QualityGrade, bill.QualityLevel)
            .Set(p => p.ColorMasterBatch, bill.ColorMaster)
            .Set(p => p.ColorAddedValue, bill.ColorMasterAddVal)
            .Set(p => p.ProductionUsagePlanId, bill.ProductionUsagePlanId)
            .Set(p => p.HandleScheme, bill.ProductionUsagePlan?.PlanSolutionType)
            .Set(p => p.InspectionId, bill.InspectionId)
            .Set(p => p.InspectionDate, bill.InspectionDate)
            .Set(p => p.DefectDescription, bill.DefectDescription)
            .Execute();

            // The push to the work order follows the label update, so it reads the label as just
            // updated.
            this.QmsToMesWms(bill);
        }
       
        private void QmsToMesWms(TuftReturnBill bill)
        {
            // Only product-in bills whose process has the ChkGrassSilkIn primary name go further;
            // all others return without any side effect.
            if (bill.BusinessType.GetValueOrDefault() != BusinessType.ProductIn)
            {
                return;
            }

            if (!(bill.Process.PrimaryName == ProcessNameEnum.ChkGrassSilkIn))
            {
                return;
            }
            SilkWorkOrderController controller = AppRuntime.Service.Resolve<SilkWorkOrderController>();
            // ProductionNoteId.Value needs the bill to carry a note id. The product-in call gets
            // an empty SubmitLabelData and false as its last argument.
            SilkWOProdNote silkWOProdNote = controller.GetSilkWOProdNote(bill.ProductionNoteId.Value);
            ItemLabel label = AppRuntime.Service.Resolve<ItemLabelController>().GetItemLabel(bill.Label);
            controller.ProductIn(silkWOProdNote, label, new SubmitLabelData(), false);
        }
        #endregion 

        #region QMS推MES  推送

        /// <summary>
        /// 创建簇绒退纱检验单
        /// </summary>
        /// <param name="inspModels">检验数据</param>
        public virtual void CreateTuftReturnBillInsp(List<GrassSilkInspModel> inspModels)
        {
            // One Unchecked bill is created and saved per model, each with its own generated
            // number. The nullable int business type is cast to the enum, and null stays null.
            inspModels.ForEach(p =>
            {
                var billInsp = new TuftReturnBill
                {
                    Label = p.Label,
                    SourceLabel = p.SourceLabel,
                    BatchNo = p.BatchNo,
                    BusinessType = p.BusinessType == null ? (BusinessType?)null : (BusinessType)p.BusinessType.GetValueOrDefault(),
                    ColorMaster = p.ColorMaster,
                    ColorMasterAddVal = p.ColorMasterAddVal,
                    Sorties = p.Sorties,
                    ProductionNoteId = p.ProductionNoteId,
                    ItemId = p.ItemId,
                    Model = p.Model,
                    WipResourceId = p.WipResourceId,
                    WorkGroupId = p.WorkGroupId,
                    ProcessId = p.ProcessId,
                    Qty = p.Qty,
                    UnitId = p.UnitId,
                    VolumesQty = p.VolumesQty,
                    No = this.GetNo(),
                    InspectionStatus = InspectionStatus.Unchecked
                };
                RepositoryFactory.Save(billInsp);
            });
        }

        /// <summary>
        /// 获取单据号
        /// </summary>
        /// <returns>返回单据号</returns>
        public virtual string GetNo()
        {
            // The numbering config is looked up for the TuftReturnBill type. Without it or its
            // barcode rule, no bill can be created.
            var config = ConfigService.GetConfig<NoConfigValue>(new NoConfig(), typeof(TuftReturnBill));
            if (config != null && config.BacodeRule != null)
            {
                // One number is requested from the rule's segment, and the first one is returned.
                return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(config.BacodeRule.Id, 1).FirstOrDefault();
            }
            else
            {
                throw new ValidationException("【簇绒退纱检验】单号生成规则没有配置,请检查规则配置".L10N());
            }
        }

        public virtual void UpdateTuftReturnBillInsp(string labelNo, decimal qty)
        {
            // Changes Qty on every bill with this label, whatever its inspection status.
            DB.Update<TuftReturnBill>()
                .Set(p => p.Qty, qty)
                .Where(p => p.Label == labelNo)
                .Execute();
        }

        #endregion QMS推MES  推送


        /// <summary>
        /// 作废超时未提交单据
        /// </summary>
        /// <param name="hourLimit">超时时间限制（小时）</param>
        /// <returns>作废成功数量</returns>
        public virtual int CancelBill(int hourLimit)
        {
            // A zero or negative limit cancels nothing and returns 0.
            if (hourLimit <= 0) return 0;

            // The cutoff uses database time, not server time. Example: hourLimit 24 with database
            // time 10:00 gives a cutoff of 10:00 the previous day.
            DateTime limitDate = RepositoryFactory.Find<TuftReturnBill>().GetDbTime().AddHours(-hourLimit);

            using (var trans = DbAccesserFactory.TransactionScope(PqcEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                string remark = " --超时[{0}]小时触发定时作废，[{1}]。".L10nFormat(
                    hourLimit, limitDate.ToString("yyyy-MM-dd HH:mm:ss"));

                // Only Unchecked bills created before the cutoff are cancelled. The remark with
                // the limit and cutoff is appended to the existing Remark, and the affected row
                // count is returned.
                int count = DB.Update<TuftReturnBill>()
                    .Where(p => p.InspectionStatus == InspectionStatus.Unchecked)
                    .Where(p => p.CreateDate < limitDate)
                    .Set(p => p.InspectionStatus, InspectionStatus.Cancelled)
                    .Set(p => p.Remark, p => p.Remark + remark)
                    .Execute();
                trans.Complete();
                return count;
            }
        }

        /// <summary>
        /// 按查询条件查询簇绒退回检验单
        /// </summary>
        public virtual EntityList<TuftReturnBill> QueryData(TuftReturnBillCriteria criteria)
        {
            var q = Query<TuftReturnBill>();
            // Each filled criterion adds one more condition, so all conditions must hold. Text
            // fields match by substring, while ids, result and status must match exactly.
            if (criteria.Label.IsNotEmpty()) q.Where(p => p.Label.Contains(criteria.Label));
            if (criteria.ContractNo.IsNotEmpty()) q.Where(p => p.ProductionNote.ContractNo.Contains(criteria.ContractNo));
            if (criteria.ProductionNoteNo.IsNotEmpty()) q.Where(p => p.ProductionNote.No.Contains(criteria.ProductionNoteNo));
            if (criteria.WipResourceId.HasValue) q.Where(p => p.WipResourceId == criteria.WipResourceId);
            if (criteria.ItemId.HasValue) q.Where(p => p.ItemId == criteria.ItemId);
            if (criteria.InspectionResult.HasValue) q.Where(p => p.InspectionResult == criteria.InspectionResult);
            if (criteria.InspectionId.HasValue) q.Where(p => p.InspectionId == criteria.InspectionId);
            if (criteria.InspectionStatus.HasValue) q.Where(p => p.InspectionStatus == criteria.InspectionStatus);
            if (criteria.SilkColor.IsNotEmpty()) q.Where(p => p.Item.Color.Contains(criteria.SilkColor));
            if (criteria.ItemName.IsNotEmpty()) q.Where(p => p.Item.Name.Contains(criteria.ItemName));
            // Either end of the creation date range may be open, and both ends are inclusive.
            if (criteria.CreateDate != null)
            {
                if (criteria.CreateDate.BeginValue.HasValue) q.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue);
                if (criteria.CreateDate.EndValue.HasValue) q.Where(p => p.CreateDate <= criteria.CreateDate.EndValue);
            }
            // Caller ordering wins; by default the newest bills come first.
            if (criteria.OrderInfoList != null && criteria.OrderInfoList.Count > 0) q.OrderBy(criteria.OrderInfoList);
            else q.OrderByDescending(p => p.CreateDate);
            // Paging comes from the criteria, and view properties are loaded eagerly for display.
            return q.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
