/*
 * Records lawn quality exceptions as a header (Lawn) with per-roll details (LawnDetail), then
 * moves those details through submission, stock adjustment, warehouse allocation, label updates
 * and event publishing. CreateLawnDetail resolves the defects and finds or creates a header
 * through CreateLawn. It then builds one or several details and hands them to AddLawnDetail or
 * AddLawnDetailList, which recompute the header's roll count, area and merged defect description.
 * SaveLawnSpecificPlanDes and SaveReInspectionHandleData write the plan and re-inspection fields
 * that LawnDetailSumbit later validates. Each submit passes the detail through
 * SetLawnDetailStatus, so a Rework or Sampled detail needs a second submit after review. The
 * remaining methods cancel and clone details, page or export details with header and report data,
 * and raise the outbound bill event.
 */
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Common;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Core.Items;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.MES.LawnWorkOrders;
using CYVIVO.MES.LawnWorkReports;
using CYVIVO.Core.Lib.Extent;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Common.InvOrg;
using CYVIVO.Common.NumberRules;
using CYVIVO.Data.Transaction;
using CYVIVO.Data;
using CYVIVO.Defects;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.OQC;
using CYVIVO.EventMessages.PQC;
using CYVIVO.EventMessages.QMS.QualityExceptions;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Items;
using CYVIVO.Items.Items.Enums;
using CYVIVO.LES.LinesideWarehouses;
using CYVIVO.LES.LinesideWarehouses.Enums;
using CYVIVO.MES.AdhesiveReportSeqs;
using CYVIVO.MES.MaterialStocks;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.ProductNodeVolumns;
using CYVIVO.MES.ProductionNotes.ProductNoteBatchs;
using CYVIVO.MES.ProductionVolumes;
using CYVIVO.MES.TaskManagement.Reports;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Packages.Packings;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.Interface;
using CYVIVO.QMS.QualityExceptions.Lawns.Datas;
using CYVIVO.QMS.StorageInspections;
using CYVIVO.SO.SaleOrders;
using CYVIVO.Tech.Processs;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV.Allocate;
using CYVIVO.WMS.Receipt.InvOnhandInit;
using CYVIVO.WMS.Shipment.Deliverys;
using SourceType = CYVIVO.Inventory.Task.SourceType;
using ProductionNoteType = CYVIVO.MES.ProductionNotes.Enum.ProdNoteType;

namespace CYVIVO.QMS.QualityExceptions.Lawns
{
    public partial class LawnController : DomainController
    {
        /// <summary>
        /// 取得单号
        /// </summary>
        /// <returns></returns>
        public virtual string GetNo()
        {
            // Reads the number rule configured for Lawn. When there is no config or no BacodeRule
            // on it, no number can be produced and the method throws instead of returning an empty
            // number.
            var numberRuleConfig = CYVIVO.Common.Configs.ConfigService.GetConfig<NoConfigValue>(new NoConfig(), typeof(Lawn));

            var no = "";

            if (numberRuleConfig != null && numberRuleConfig.BacodeRule != null)
            {
                // Asks the rule for a single segment and takes the first one. An empty result
                // leaves no as null rather than failing.
                no = AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(numberRuleConfig.BacodeRule.Id, 1).FirstOrDefault();
            }
            else
            {
                throw new ValidationException("单号生成规则,请检查规则配置".L10N());
            }
            return no;
        }


        /// <summary>
        /// 生成草坪表单头
        /// </summary>
        /// <param name="productionNoteId"></param>
        /// <param name="defectIdStr"></param>
        /// <param name="joinDefectCodes"></param>
        /// <param name="joinDefectCodeDescriptions"></param>
        /// <param name="defectDescription"></param>
        /// <param name="joinCategoryDesc"></param>
        /// <param name="source"></param>
        /// <returns></returns>
        public virtual Lawn CreateLawn(double? productionNoteId, string defectIdStr, string joinDefectCodes, string joinDefectCodeDescriptions, string defectDescription, string joinCategoryDesc, LawmSource source, bool isFromGlueInsp = false)
        {
            // Looks for an existing header with the same production note, defect id string, joined
            // codes and source. The descriptions and isFromGlueInsp are not part of this key, so a
            // repeat call returns the stored header unchanged, still holding the values it was
            // first created with.
            var lawn = this.Query<Lawn>()
                      .Where(p => p.ProductionNoteId == productionNoteId && p.DefectCodes == defectIdStr && p.JoinDefectCodes == joinDefectCodes && p.LawmSource == source).ToList().FirstOrDefault();

            if (lawn != null)
                return lawn;

            lawn = new Lawn();

            // A number is drawn only when a new header is built, so a matched header keeps its
            // number and consumes none from the rule.
            lawn.No = GetNo();

            lawn.ProductionNoteId = productionNoteId;

            lawn.DefectCodes = defectIdStr;

            lawn.JoinDefectCodes = joinDefectCodes;

            lawn.JoinDefectCodeDescriptions = joinDefectCodeDescriptions;

            lawn.DefectDescription = defectDescription;

            lawn.JoinCategoryDesc = joinCategoryDesc;

            lawn.LawmSource = source;

            lawn.IsFromGlueInsp = isFromGlueInsp;

            // The header is saved before any detail is attached, because details are later linked
            // to it through its Id.
            RepositoryFactory.Save(lawn);

            return lawn;
        }

        /// <summary>
        /// 添加草坪明细
        /// </summary>
        /// <param name="detail"></param>
        /// <returns></returns>
        public virtual Lawn AddLawnDetail(LawnDetail detail)
        {
            // The detail must already carry its LawnId. The header is loaded by that id, and the
            // detail is added to its child list.
            var lawnId = detail.LawnId;

            var lawn = this.GetById<Lawn>(lawnId);

            // A new detail starts as Processing, whatever status the caller set on it.
            detail.LawnDetailStatus = LawnDetailStatus.Processing;

            lawn.LawnDetailList.Add(detail);

            // Volumes counts the details in the header's list and Area sums their VolumeQty. For
            // example, rolls of 12.5 and 7.5 give Volumes 2 and Area 20.
            lawn.Volumes = lawn.LawnDetailList.Count();

            lawn.Area = lawn.LawnDetailList.Sum(x => x.VolumeQty);

            RepositoryFactory.Save(lawn);

            // After the save, the details are read back from the database, so the merged
            // description covers every stored detail and not only the new one.
            var detailList = this.Query<LawnDetail>()
                .Where(p => p.LawnId == detail.LawnId).ToList();

            if (detailList.Count > 0)
            {
                // Distinct non-empty descriptions are joined with commas in read order. For
                // example, A, empty, A, B gives A,B. If none remain, the header's description is
                // left as it was.
                var defectDescriptionList = detailList.Where(p => p.DefectDescription.IsNotEmpty()).Select(p => p.DefectDescription).Distinct().ToList();

                if (defectDescriptionList.Count > 0)
                {
                    string defectDescription = string.Join(",", defectDescriptionList);

                    // The description is written by a direct update and also copied onto the
                    // in-memory header, so the returned object matches the row.
                    DB.Update<Lawn>().Set(p => p.DefectDescription, defectDescription).Where(p => p.Id == lawnId).Execute();

                    lawn.DefectDescription = defectDescription;
                }
            }

            return lawn;
        }

        /// <summary>
        /// 创建废卷多个
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public virtual Lawn CreateLawnDetail(QualityExceptionLawnInfo info)
        {
            // The request's defect ids are converted and resolved, and the defects are sorted by
            // code. Sorting keeps the joined id and code strings in a stable order, and CreateLawn
            // compares those strings when it looks for an existing header.
            var service = AppRuntime.Service.Resolve<MultiDefectBillController>();

            var convertDefectIds = service.ConvertDefectIds(info.DefectIds);

            var defects = AppRuntime.Service.Resolve<MultiDefectBillController>().GetDefects(convertDefectIds).OrderBy(p => p.Code);

            var defectIdStr = string.Join(",", defects.Select(p => p.Id));

            var joinDefectCodes = string.Join(",", defects.Select(p => p.Code));

            string defectDescription = null;

            string joinCategoryDesc = null;

            List<string> defectDescriptionList = new List<string>();

            List<string> joinCategoryDescrenList = new List<string>();

            // Collects descriptions and category descriptions in the order first seen, skipping
            // empty values and repeats. When a list stays empty, its joined value remains null and
            // is stored as null.
            foreach (var i in defects)
            {
                if (i.Description.IsNullOrEmpty() == false && defectDescriptionList.Contains(i.Description) == false)
                {
                    defectDescriptionList.Add(i.Description);
                }

                if (i.CategoryDescription.IsNullOrEmpty() == false && joinCategoryDescrenList.Contains(i.CategoryDescription) == false)
                {
                    joinCategoryDescrenList.Add(i.CategoryDescription);
                }
            }

            if (defectDescriptionList.Count > 0)
            {
                defectDescription = string.Join(",", defectDescriptionList);
            }

            if (joinCategoryDescrenList.Count > 0)
            {
                joinCategoryDesc = string.Join(",", joinCategoryDescrenList);
            }

            // When no note id is given, it is looked up by note number among notes of type Fact.
            // No match leaves it null, and the header is then keyed on a null note.
            if (!info.ProductionNoteId.HasValue)
            {
                var prod = this.Query<ProductionNote>().Where(p => p.No == info.ProductionNoteNo && p.NoteType == ProductionNoteType.Fact)
                    .Select(p => new { Id = p.Id }).FirstOrDefault();
                if (prod != null)
                    info.ProductionNoteId = prod.Id;
            }

            // The descriptions joined from the defects fill the header's
            // JoinDefectCodeDescriptions, while the caller's DefectDescription fills its
            // DefectDescription. SourceType is a nullable int, so .Value throws if the request has
            // no source.
            var lawn = this.CreateLawn(info.ProductionNoteId, defectIdStr, joinDefectCodes, defectDescription, info.DefectDescription, joinCategoryDesc, (LawmSource)info.SourceType.Value);

            // For adhesive backing, the exception is split into one detail per roll, and each
            // detail gets an equal share of the exception area.
            if (info.SourceType.Value == (int)LawmSource.AdhesiveBacking)
            {

                var detailList = new EntityList<LawnDetail>();

                // Example: ExceptionVolumeQty 3 and ExceptionArea 90 give three details of 30
                // each. A fractional count such as 2.5 still loops three times (i = 0, 1, 2),
                // while each detail gets 90 / 2.5 = 36, so the details add up to 108.
                var roundUp = Convert.ToDecimal(info.ExceptionVolumeQty);

                // With a non-null area, a roll count of zero makes this decimal division throw
                // before any detail is built.
                var expAreaAsDecimal = info.ExceptionArea / roundUp;

                for (int i = 0; i < roundUp; i++)
                {

                    var detail = new LawnDetail()
                    {
                        LawnId = lawn.Id,
                        ProductionVolumeId = info.ProductionVolumeId,
                        VolumeQty = expAreaAsDecimal,
                        ProductModel = info.ProductModel,
                        SilkModel = info.SilkModel,
                        SourceNo = info.SourceNo,
                        ParentLabel = info.ParentLabel,
                        LabelNo = info.LabelNo,
                        VolumeNoSortie = info.VolumeNoSortie,
                        SolutionType = info.ProcessMode,
                        Responsible = info.ProcessById,
                        JoinResponsible = info.ProcessByName,
                        ItemId = info.ProductId,
                        SilkName = info.SilkName,
                        WorkGuid = info.WorkGuid,
                        BackGlueMachineId = info.ActualMachineId,
                        ProcessName = info.ProcessName,
                        DefectDescription = info.DefectDescription,
                    };
                    // Maps the request's wrap type onto the detail's roll type. Curved is cast
                    // across by its numeric value, and Left and Right become LeftWound and
                    // RightWound. Any other value, including null, leaves the roll type unset.
                    switch (info.GrassVolumeType)
                    {
                        case (int)GrassVolumeWrapType.Curved:
                            detail.GrassVolumeType = (GrassVolumeType)GrassVolumeWrapType.Curved;
                            break;
                        case (int)GrassVolumeWrapType.Left:
                            detail.GrassVolumeType = GrassVolumeType.LeftWound;
                            break;
                        case (int)GrassVolumeWrapType.Right:
                            detail.GrassVolumeType = GrassVolumeType.RightWound;
                            break;
                    }

                    detailList.Add(detail);

                }
                // The header id, not a volume id, is what AddLawnDetailList receives as its LawnId
                // argument.
                var productionVolumeId = lawn.Id;

                // All copies share SourceNo, LawnId and VolumeNoSortie. If a detail with those
                // values is already stored, every copy is skipped and the header comes back
                // unchanged; otherwise all copies are added together.
                var lawnWorkDetailsList = AddLawnDetailList(detailList, productionVolumeId);

                return lawnWorkDetailsList;
            }
            else
            {
                // Every other source produces a single detail that holds the whole exception area.
                // Unlike the backing path, ProcessName and DefectDescription are copied only for
                // the sources tested below.
                var detail = new LawnDetail()
                {
                    LawnId = lawn.Id,
                    ProductionVolumeId = info.ProductionVolumeId,
                    VolumeQty = info.ExceptionArea,
                    ProductModel = info.ProductModel,
                    SilkModel = info.SilkModel,
                    SourceNo = info.SourceNo,
                    ParentLabel = info.ParentLabel,
                    LabelNo = info.LabelNo,
                    VolumeNoSortie = info.VolumeNoSortie,
                    SolutionType = info.ProcessMode,
                    Responsible = info.ProcessById,
                    JoinResponsible = info.ProcessByName,
                    ItemId = info.ProductId,
                    SilkName = info.SilkName,
                    WorkGuid = info.WorkGuid,
                    BackGlueMachineId = info.ActualMachineId
                };

                switch (info.GrassVolumeType)
                {
                    case (int)GrassVolumeWrapType.Curved:
                        detail.GrassVolumeType = (GrassVolumeType)GrassVolumeWrapType.Curved;
                        break;
                    case (int)GrassVolumeWrapType.Left:
                        detail.GrassVolumeType = GrassVolumeType.LeftWound;
                        break;
                    case (int) GrassVolumeWrapType.Right:
                        detail.GrassVolumeType = GrassVolumeType.RightWound;
                        break;
                } 
                
                // Tufting and glue width inspection keep both the process name and the defect
                // description from the request.
                if(info.SourceType == (int)LawmSource.Tufting || info.SourceType == (int)LawmSource.GlueWidthInsp)
                {
                    detail.ProcessName = info.ProcessName;
                    detail.DefectDescription = info.DefectDescription;
                }

                // These inspection sources keep the defect description but not the process name.
                if(info.SourceType == (int)LawmSource.DeliverySurvey
                    || info.SourceType == (int)LawmSource.ProcessInspection
                    || info.SourceType == (int)LawmSource.MachiningInspection
                    || info.SourceType == (int)LawmSource.AssemblyInspection
                    || info.SourceType == (int)LawmSource.FinalInspection
                    || info.SourceType == (int)LawmSource.IncomingInspection)
                {
                    detail.DefectDescription = info.DefectDescription;
                }

              

                // This single detail goes through AddLawnDetail, which does not look for an
                // already stored detail with the same source and roll number.
                var addLawnDetail = AddLawnDetail(detail);
                
                return addLawnDetail;
            }

        }

        /// <summary>
        /// 新增草坪明细List
        /// </summary>
        /// <param name="listLawnDetail"></param>
        /// <param name="LawnId"></param>
        /// <returns></returns>
        public virtual Lawn AddLawnDetailList(EntityList<LawnDetail> listLawnDetail,double LawnId)
        {
            // Loads the header whose child list receives the new details.
            var lawn = this.GetById<Lawn>(LawnId);
            int lawnDetailCount = 0;
            // Each detail is checked against stored details with the same source number, header
            // and roll number, and a match is skipped. The check reads only the database, so it
            // does not see details added earlier in this same loop.
            foreach(var detail in listLawnDetail) 
            {
                var lawnDetail = this.Query<LawnDetail>()
                      .Where(p =>p.SourceNo == detail.SourceNo && p.LawnId == detail.LawnId && p.VolumeNoSortie == detail.VolumeNoSortie).FirstOrDefault();
                if (lawnDetail!=null)
                    continue;

                detail.LawnDetailStatus = LawnDetailStatus.Processing;

                lawn.LawnDetailList.Add(detail);
                // Works as a flag: it becomes 1 once at least one detail has been added. The
                // header is recalculated and saved only when something changed; otherwise it is
                // returned untouched.
                lawnDetailCount = 1;
            }
            
            if(lawnDetailCount == 1)
            {
                // Recomputes the roll count and total area over the header's list, as
                // AddLawnDetail does.
                lawn.Volumes = lawn.LawnDetailList.Count();

                lawn.Area = lawn.LawnDetailList.Sum(x => x.VolumeQty);

                RepositoryFactory.Save(lawn);

                // Rebuilds the merged defect description from every stored detail of the header,
                // the same way AddLawnDetail does after a single add.
                var detailList = this.Query<LawnDetail>()
                    .Where(p => p.LawnId == lawn.Id).ToList();

                if (detailList.Count > 0)
                {
                    var defectDescriptionList = detailList.Where(p => p.DefectDescription.IsNotEmpty()).Select(p => p.DefectDescription).Distinct().ToList();

                    if (defectDescriptionList.Count > 0)
                    {
                        string defectDescription = string.Join(",", defectDescriptionList);

                        DB.Update<Lawn>().Set(p => p.DefectDescription, defectDescription).Where(p => p.Id == lawn.Id).Execute();

                        lawn.DefectDescription = defectDescription;
                    }
                }
                return lawn;
            }

            return lawn;
        }


        /// <summary>
        /// 批量创建废卷
        /// </summary>
        /// <param name="infos"></param>
        public virtual void CreateLawnDetails(List<QualityExceptionLawnInfo> infos)
        {
            // One scope covers the whole batch. Complete runs only after every request has been
            // processed, so an exception from any CreateLawnDetail call leaves the scope
            // uncompleted.
            using (var ts = DbAccesserFactory.TransactionScope(QmsEntityDataProvider.ConnectionStringName, System.Data.IsolationLevel.Unspecified))
            {
                infos.ForEach(x =>
                {
                    this.CreateLawnDetail(x);
                });

                ts.Complete();
            }
        }


        /// <summary>
        /// 提交废卷
        /// </summary>
        /// <param name="bills"></param>
        public virtual void LawnDetailSumbit(EntityList<LawnDetail> bills)
        {
            // Rejects a null or empty selection before any lookup is made.
            if (bills == null || bills.Count <= 0)
                throw new ValidationException("请选择要提交的数据".L10nFormat(InspectionResult.Disqualification.ToLabel()));

            // These whole-batch checks run first, so a single cancelled or processed detail blocks
            // every detail in the selection.
            if (bills.Any(p => p.LawnDetailStatus == LawnDetailStatus.Cancel || p.LawnDetailStatus == LawnDetailStatus.Processed))
                throw new ValidationException("状态为【作废】或【已处理】，不能提交".L10N());

            // A Processing detail needs a plan and both handler fields before it can be submitted;
            // SaveLawnSpecificPlanDes fills them.
            if (bills.Any(p => p.LawnDetailStatus == LawnDetailStatus.Processing && (p.SolutionType == null || string.IsNullOrEmpty(p.JoinResponsible) || string.IsNullOrEmpty(p.Responsible))))
                throw new ValidationException("状态等于【待处理】时，【处理方案】和【处理人】不能为空".L10N());

            // A detail under review needs its re-inspection result, and a failed re-inspection
            // then also needs a re-plan.
            if (bills.Any(p => p.LawnDetailStatus == LawnDetailStatus.Reviewing && p.ReInspectionResult == null))
                throw new ValidationException("状态等于【待复判】时，【返工后复判】不能为空".L10N());

            if (bills.Any(p => p.ReInspectionResult == InspectionResult.Disqualification && p.ReSolutionType == null))
                throw new ValidationException("【返工后复判】等于【不合格】时，返工后处理方案不能为空".L10N());

            // Headers, their production notes and all label data are loaded once for the whole
            // batch, then looked up per detail inside the loop.
            var lawnIds = bills.Select(p => p.LawnId).ToList();

            var lawnDic = this.Query<Lawn>().Where(p => lawnIds.Contains(p.Id)).ToList().ToDictionary(p => p.Id);

            var productionNoteIds = lawnDic.Values.Select(p => p.ProductionNoteId).ToList();

            var nodeOptions = new EagerLoadOptions().LoadWithViewProperty();

            var productionNoteDic = this.Query<ProductionNote>().Where(p => productionNoteIds.Contains(p.Id)).ToList(nodeOptions).ToDictionary(p => p.Id);

            // Each detail's LabelNo is passed whole, without splitting on commas, while the
            // per-detail code below splits it into barcodes.
            var noteGuids = bills.Select(p => p.LabelNo).ToList();

            var interfaceService = AppRuntime.Service.Resolve<InterfaceController>();

            var itemLabels = interfaceService.GetItemLabels(noteGuids);

            var packLabels = AppRuntime.Service.Resolve<PackingLabelExController>().GetPackingLabelsNoView(noteGuids);

            // initLabels holds the barcodes returned by GetInventoryInitBySns. IsInitData compares
            // each detail's barcodes against this list.
            var initLabels = AppRuntime.Service.Resolve<InventoryInitController>().GetInventoryInitBySns(noteGuids, true);

            foreach (var lawnDetail in bills)
            {
                if (lawnDetail.ReInspectionResult.HasValue && lawnDetail.ReInspectionResult == InspectionResult.Disqualification && lawnDetail.ReSolutionType == null)
                {
                    throw new ValidationException("返工后复判为【{0}】时，必须填写【返工后处理方案】".L10nFormat(InspectionResult.Disqualification.ToLabel()));
                }

                // A right-wound roll with an Unwind plan must state whether it is reworked before
                // it can be submitted.
                if (lawnDetail.GrassVolumeType == GrassVolumeType.RightWound && lawnDetail.SolutionType == ZENNOTIAProcessMode.Unwind)
                {
                    if (lawnDetail.IsRework == null)
                    {
                        throw new ValidationException("当草卷类型【{0}】、 处理方案【{1}】时，必须填写【是否返工返修】".L10nFormat(lawnDetail.GrassVolumeType?.ToLabel(), lawnDetail.SolutionType?.ToLabel()));
                    }
                }

                // isSubmit is true for a first-round submit and false while the detail is under
                // review. It is read before SetLawnDetailStatus changes the status, and later
                // steps use it to pick SolutionType or ReSolutionType.
                var isSubmit = lawnDetail.LawnDetailStatus == LawnDetailStatus.Reviewing ? false : true;

                // Repeats the plan and handler checks per detail and fetches the detail's header.
                // It throws if the header was not among the headers loaded for the batch.
                Lawn db = ValidLawnDetailData(lawnDetail, lawnDic);

                var isInitData = IsInitData(initLabels, lawnDetail);

                // Rows accepted by IsInitData may only come from Shipping or Detention headers,
                // and every other row must name a production note.
                if (isInitData && !db.LawmSource.Belongs(LawmSource.Shipping, LawmSource.Detention))
                    throw new ValidationException("数据异常：单据[{0}]为期初数据，只允许执行[滞库检验]和[出货检验]业务。".L10nFormat(db.No));

                if (!isInitData && !db.ProductionNoteId.HasValue)
                    throw new ValidationException("数据异常：非期初单据[{0}]生产通知单为空。".L10nFormat(db.No));

                // Each detail gets its own scope, completed at the end of its iteration. Details
                // before a failing one have therefore already completed their scopes.
                using (var ss = DbAccesserFactory.TransactionScope(QmsEntityDataProvider.ConnectionStringName, System.Data.IsolationLevel.Unspecified))
                {
                    // Warehouse-sourced details are handled before SetLawnDetailStatus runs, so
                    // SumbitLawnDetailIsWarehouse still sees the status from before the submit.
                    if (db.LawmSource == LawmSource.Warehouse)
                    {
                        SumbitLawnDetailIsWarehouse(db, lawnDetail);
                    }

                    // The status moves on here. SubmitEvent further down reads the new value and
                    // publishes only when it is Processed.
                    SetLawnDetailStatus(lawnDetail);

                    // Label and stock work runs for backing details that have a label, a parent
                    // label and a note, and for shipping, detention and warehouse details that
                    // have a label.
                    if ((db.LawmSource == LawmSource.AdhesiveBacking && lawnDetail.LabelNo.IsNotEmpty() && lawnDetail.ParentLabel.IsNotEmpty() && db.ProductionNoteId != null)
                                          || ((db.LawmSource == LawmSource.Shipping || db.LawmSource == LawmSource.Detention) && lawnDetail.LabelNo.IsNotEmpty())
                                          || (db.LawmSource == LawmSource.Warehouse && lawnDetail.LabelNo.IsNotEmpty()))
                    {
                        ProductionNote prod = null;

                        // For rows accepted by IsInitData the lookup is skipped and prod stays
                        // null, which keeps those rows out of allocation below.
                        if (!isInitData && !productionNoteDic.TryGetValue(db.ProductionNoteId.Value, out prod))
                            throw new ValidationException("没有找到生产通知单".L10N());

                        // LabelNo holds comma-separated barcodes, so A1,A2 gives two entries.
                        List<string> barcodeList = lawnDetail.LabelNo.Split(',').ToList();

                        // The label result is Qualified when the first plan or the re-plan is
                        // Unwind, or when the re-inspection passed. For example, Rework with a
                        // failed re-inspection and a Scrapped re-plan gives Disqualification.
                        var inspectionResult = (lawnDetail.SolutionType == ZENNOTIAProcessMode.Unwind || lawnDetail.ReInspectionResult == InspectionResult.Qualified || lawnDetail.ReSolutionType == ZENNOTIAProcessMode.Unwind) ? InspectionResult.Qualified : InspectionResult.Disqualification;


                        // Returns the warehouse that holds the labels' stock, or -1 when no stock
                        // record is found. On some plans it also posts the stock adjustment.
                        var sourceWarehouseId = GetAndAuditOnhandAdjust(isInitData, isSubmit, lawnDetail, itemLabels, packLabels, barcodeList);

                        // Allocation runs when a first submit chooses Unwind or DirectBack, when a
                        // re-inspection passes, or when a failed re-inspection is re-planned as
                        // Unwind or DirectBack. It runs only for rolls not flagged IsUnwind, not
                        // accepted by IsInitData, and with a loaded note.
                        if (((isSubmit && lawnDetail.SolutionType.Belongs(ZENNOTIAProcessMode.Unwind, ZENNOTIAProcessMode.DirectBack))
                            || (!isSubmit && lawnDetail.ReInspectionResult == InspectionResult.Qualified)
                            || (!isSubmit && lawnDetail.ReInspectionResult == InspectionResult.Disqualification
                            && lawnDetail.ReSolutionType.Belongs(ZENNOTIAProcessMode.Unwind, ZENNOTIAProcessMode.DirectBack))) && !lawnDetail.IsUnwind && !isInitData && prod != null)
                        {
                            // The plan passed on is the first-round plan on a submit and the
                            // re-plan on a review.
                            InAllocate(lawnDetail, prod, sourceWarehouseId, barcodeList, inspectionResult, isSubmit ? lawnDetail.SolutionType : lawnDetail.ReSolutionType);
                        }

                        // Shipping and detention labels are updated through the packing-label
                        // path, and every other source goes through the item-label calls below.
                        if (db.LawmSource == LawmSource.Shipping || db.LawmSource == LawmSource.Detention)
                        {
                            interfaceService.UpdateLabelPackingLabelEx(barcodeList, inspectionResult, isSubmit ? lawnDetail.SolutionType : lawnDetail.ReSolutionType);
                        }

                        else
                        {
                            // A roll flagged both IsUnwind and spot-checked has its labels updated
                            // without a result, and it may raise an outbound bill event.
                            if (lawnDetail.IsUnwind && lawnDetail.IsSpotCheck.GetValueOrDefault())
                            {
                                interfaceService.UpdateLabelWithNoResult(barcodeList, inspectionResult, isSubmit ? lawnDetail.SolutionType : lawnDetail.ReSolutionType);
                                var isCreateOutbound = true;
                                // For backing rolls, the MES database is searched for an existing
                                // outbound inspection bill with the same org, note number and
                                // label string. Any matching row stops the outbound event from
                                // being raised.
                                if (db.LawmSource == LawmSource.AdhesiveBacking)
                                {
                                    string productionNoteNo = db.ProductionNote?.No;
                                    string labels = lawnDetail.LabelNo;
                                    using (var dbAccesser = DbAccesserFactory.Create("MES"))
                                    {
                                        // Single quotes in the note number and labels are doubled
                                        // so they stay inside the SQL string literals, and a null
                                        // note number formats as an empty string. D.LABELS must
                                        // equal the whole LabelNo, so the same barcodes in a
                                        // different order do not match.
                                        string sql = string.Format(@"SELECT B.OUTBOUND_NO
                                            FROM OQC_OBB_INSP_DTL D
                                                     INNER JOIN OQC_OBB_INSP_BILL B
                                            ON D.OUTBOUND_BILL_ID = B.ID
                                            WHERE B.INV_ORG_ID = {0}
                                            AND D.INV_ORG_ID = {0}
                                            AND B.IS_PHANTOM = 0
                                            AND D.IS_PHANTOM = 0
                                            AND B.PRODUCTION_NOTE_NO = '{1}'
                                            AND B.OUTBOUND_BILL_TYPE = 5
                                            AND D.LABELS = '{2}'", AppRuntime.InvOrg, productionNoteNo?.Replace("'", "''"), labels?.Replace("'", "''"));

                                        DataTable demandList = dbAccesser.ExecuteDataTable(sql);

                                        if (demandList.Rows.Count > 0)
                                        {
                                            isCreateOutbound = false;
                                        }
                                    }
                                }
                                if (isCreateOutbound)
                                {
                                    // Publishes an outbound bill event built from the header's
                                    // production note and this roll.
                                    CreateOutboundBillFromLawnEvent(db, lawnDetail);
                                }
                            }
                            else
                            {
                                // All other cases update the item labels with the computed result
                                // and the plan chosen by isSubmit.
                                interfaceService.UpdateLabel(barcodeList, inspectionResult, isSubmit ? lawnDetail.SolutionType : lawnDetail.ReSolutionType);
                            }
                        }
                    }

                    // Publishes only when the detail has just reached Processed.
                    SubmitEvent(lawnDetail, db);

                    // Assembly supervision writes the first-round plan and the current user's name
                    // to the storage inspection whose check number equals the detail's source
                    // number. It then writes the plan to the matching abnormal serial on that
                    // inspection's delivery note.
                    if (db.LawmSource == LawmSource.AssemblySupervision)
                    {
                        DB.Update<StorageInspection>()
                            .Set(p => p.DealScenarios, lawnDetail.SolutionType)
                            .Set(p => p.DealUsers, AppRuntime.Identity.Name)
                            .Where(p => p.CheckNo == lawnDetail.SourceNo).Execute();

                        var storageInspection = this.Query<StorageInspection>().Where(p => p.CheckNo == lawnDetail.SourceNo).FirstOrDefault();

                        if (storageInspection != null)
                        {
                            // The abnormal serial is matched by delivery note number and roll
                            // number. The first match is updated, and a missing inspection or
                            // serial is ignored.
                            var deliveryNoteAbnormalSn = this.Query<DeliveryNoteAbnormalSn>()
                                                            .Where(p => p.DeliveryNote.No == storageInspection.DeliveryNo
                                                            && p.VolumeNoSortie == lawnDetail.VolumeNoSortie).FirstOrDefault();

                            if (deliveryNoteAbnormalSn != null)
                            {
                                deliveryNoteAbnormalSn.DealScenarios = lawnDetail.SolutionType;

                                RepositoryFactory.Save(deliveryNoteAbnormalSn);
                            }
                        }
                    }
                    else if (db.LawmSource == LawmSource.Fixture)
                    {
                        // Fixture-sourced details pass their plan to the fixture bill that has the
                        // same source and roll number.
                        AppRuntime.Service.Resolve<IFixtureBill>().UpdateFixtureBillSolutionType(lawnDetail.SourceNo, lawnDetail.VolumeNoSortie, lawnDetail.SolutionType);
                    }
                    // For backing headers or headers from glue inspection that have a work guid
                    // and a parent label, the first item label under that parent is read. If that
                    // label has an inspection result, the result is applied to the work report
                    // detail with the same guid.
                    if ((db.LawmSource == LawmSource.AdhesiveBacking || db.IsFromGlueInsp == true) && !lawnDetail.WorkGuid.IsNullOrEmpty() && !lawnDetail.ParentLabel.IsNullOrEmpty())
                    {
                        var label = lawnDetail.ParentLabel;
                        var itemlabel = this.Query<ItemLabel>().Where(p => p.ParentLabel == label).FirstOrDefault();

                        if (itemlabel != null)
                        {
                            if (itemlabel.InspectionResult != null)
                            {
                                InspectionResult inspectionResult = itemlabel.InspectionResult.Value;
                                var workOrderReport = this.Query<LawnWorkReportDetail>().Where(p => p.WorkGuid == lawnDetail.WorkGuid).FirstOrDefault();
                                if (workOrderReport != null)
                                {
                                    AppRuntime.Service.Resolve<WorkOrderReportController>().UpdateWorkOrderReport(workOrderReport, inspectionResult);
                                }
                            }
                        }
                    }

                    // The detail is saved last, inside the scope, carrying its new status.
                    RepositoryFactory.Save(lawnDetail);
                    ss.Complete();
                }
            }
        }

        /// <summary>
        /// 草坪工序提交入库操作(来源入库)
        /// </summary>
        /// <param name="lawn"></param>
        /// <param name="lawnDetail"></param>
        /// <exception cref="ValidationException"></exception>
        public virtual void SumbitLawnDetailIsWarehouse(Lawn lawn,LawnDetail lawnDetail)
        {
            // Both arguments are required, and the body acts only when the header's source is
            // Warehouse.
            if (lawn == null)
                throw new ValidationException("【质量异常清单-草坪】数据不能为空".L10N());
            if (lawnDetail == null)
                throw new ValidationException("【卷号明细】不能为空".L10N());
            if (lawn.LawmSource == LawmSource.Warehouse)
            {
                // The status tested here is the one from before SetLawnDetailStatus runs. A
                // first-round Unwind posts the stock adjustment for the parent label and records
                // the plan on its packing labels, while DirectBack and Scrapped only record the
                // plan. Processing with Rework or Sampled matches no branch and changes nothing.
                if(lawnDetail.LawnDetailStatus == LawnDetailStatus.Processing && lawnDetail.SolutionType == ZENNOTIAProcessMode.Unwind)
                {
                    AuditOnhandAdjust(lawnDetail.ParentLabel);

                    DB.Update<PackingLabelEx>()
                    .Set(p => p.HandleScheme, lawnDetail.SolutionType)
                    .Where(p => p.PackageNo == lawnDetail.ParentLabel).Execute();
                }
                else if(lawnDetail.LawnDetailStatus == LawnDetailStatus.Processing && (lawnDetail.SolutionType == ZENNOTIAProcessMode.DirectBack || lawnDetail.SolutionType == ZENNOTIAProcessMode.Scrapped))
                {
                    DB.Update<PackingLabelEx>()
                    .Set(p => p.HandleScheme, lawnDetail.SolutionType)
                    .Where(p => p.PackageNo == lawnDetail.ParentLabel).Execute();
                }
                else if(lawnDetail.LawnDetailStatus == LawnDetailStatus.Reviewing && lawnDetail.ReInspectionResult == InspectionResult.Qualified)
                {
                    // On review, a passed re-inspection posts the stock adjustment and leaves the
                    // recorded plan untouched.
                    AuditOnhandAdjust(lawnDetail.ParentLabel);
                }
                else if(lawnDetail.LawnDetailStatus ==LawnDetailStatus.Reviewing && lawnDetail.ReInspectionResult == InspectionResult.Disqualification)
                {
                    // A failed re-inspection records the re-plan on the packing labels, and only
                    // an Unwind re-plan also posts the stock adjustment.
                    if(lawnDetail.ReSolutionType == ZENNOTIAProcessMode.Unwind)
                    {
                        AuditOnhandAdjust(lawnDetail.ParentLabel);

                        DB.Update<PackingLabelEx>()
                        .Set(p => p.HandleScheme, lawnDetail.ReSolutionType)
                        .Where(p => p.PackageNo == lawnDetail.ParentLabel).Execute();
                    }
                    else if(lawnDetail.ReSolutionType == ZENNOTIAProcessMode.DirectBack || lawnDetail.ReSolutionType == ZENNOTIAProcessMode.Scrapped 
                              || lawnDetail.ReSolutionType == ZENNOTIAProcessMode.Rework || lawnDetail.ReSolutionType == ZENNOTIAProcessMode.Sampled)
                    {


                        DB.Update<PackingLabelEx>()
                        .Set(p => p.HandleScheme, lawnDetail.ReSolutionType)
                        .Where(p => p.PackageNo == lawnDetail.ParentLabel).Execute();
                    }
                }
            }
        }

        /// <summary>
        /// 审核库存
        /// </summary>
        /// <param name="parentLabel"></param>
        /// <exception cref="ValidationException"></exception>
        public virtual void AuditOnhandAdjust(string parentLabel)
        {
            var onhandController = AppRuntime.Service.Resolve<InvOnhandController>();
            var interfaceService = AppRuntime.Service.Resolve<InterfaceController>();
            // The parent label is required, so an empty value throws before any query runs.
            if (string.IsNullOrEmpty(parentLabel))
                throw new ValidationException("主标签【{0}】不能为空。".L10nFormat(parentLabel));

            // Item labels, packing-label records and serial records under the parent label must
            // all exist, and each empty set throws its own message.
            var itemLabels = this.Query<ItemLabel>().Where(p => p.ParentLabel == parentLabel).ToList(new EagerLoadOptions().LoadWithViewProperty());

            if (itemLabels.Count == 0)
                throw new ValidationException("没有找主标签【{0}】的到物料标签。".L10nFormat(parentLabel));

            var packingLabels = this.Query<PackingLabelEx>().Where(p => p.PackageNo == parentLabel).ToList(new EagerLoadOptions().LoadWithViewProperty());

            if (packingLabels.Count == 0)
                throw new ValidationException("没有找到主标签【{0}】的标签查询。".L10nFormat(parentLabel));

            var packLabelSns = this.Query<PackingLabelSn>().Where(p => p.PackingLabel.PackageNo == parentLabel).ToList(new EagerLoadOptions().LoadWithViewProperty());

            if (packLabelSns.Count == 0)
                throw new ValidationException("没有找到主标签条码【{0}】的【序列号状态表】".L10nFormat(parentLabel));

            // All serial records must sit in one storage location. Serials in locations 10 and 11,
            // for example, form two groups and the call throws.
            if (packLabelSns.GroupBy(p => p.StorageLocationId).Count() > 1)
                throw new ValidationException("主标签条码【{0}】的多个子标签不在同一个库存。".L10nFormat(parentLabel));

            var packLabelSn = packLabelSns.First();

            var optionalParam = new InvOptionalParam() { Lpn = packLabelSn.Lpn, ProjectNo = packLabelSn.ProjectNo, StorerCode = packLabelSn.StorerCode, TaskNo = packLabelSn.TaskNo, State = packLabelSn.OnhandState, ItemExtProp = packLabelSn.ItemExtProp };

            var itemLabelList = itemLabels.ToList();

            // Stock for the item labels is gathered into a dictionary and passed with them to the
            // adjustment, tagged with the QualityExceptionLawn source type.
            var onhandDic = interfaceService.GetLotLpnOnhandDic(itemLabelList);

            interfaceService.AuditOnhandAdjust(parentLabel, itemLabelList, onhandDic, SourceType.QualityExceptionLawn);
        }

        /// <summary>
        /// 废卷已加载的明细取消
        /// </summary>
        /// <param name="billId"></param>
        public virtual void CancelLawnDetail(double billId)
        {
            // Cancelling and re-creating share one scope, and an exception before Complete leaves
            // it uncompleted.
            using (var ts = DbAccesserFactory.TransactionScope(QmsEntityDataProvider.ConnectionStringName, System.Data.IsolationLevel.Unspecified))
            {
                // The detail is read before its status changes, so the clone starts from the
                // values it had before the cancel.
                var detail = RF.GetById<LawnDetail>(billId,new EagerLoadOptions().LoadWithViewProperty());

                // The original row is marked Cancel by a direct update, while the loaded object
                // still holds its old status.
                DB.Update<LawnDetail>().Set(p => p.LawnDetailStatus, LawnDetailStatus.Cancel).Where(p => p.Id == billId).Execute();

                // The replacement copies the detail and gets a new id. It records the original
                // roll number in OldBillNo and goes back to Processing, with the processing date
                // and responsible cleared so it can be handled again.
                LawnDetail cloneLawnDetail = new LawnDetail();

                cloneLawnDetail.Clone(detail);

                cloneLawnDetail.GenerateId();

                cloneLawnDetail.OldBillNo = detail.VolumeNoSortie;

                cloneLawnDetail.LawnDetailStatus = LawnDetailStatus.Processing;

                cloneLawnDetail.ProcessingDate = null;

                cloneLawnDetail.Responsible = "";

                RepositoryFactory.Save(cloneLawnDetail);

                ts.Complete();
            }
        }

        /// <summary>
        /// Publishes the submit event only for Processed details. The reported mode is the re-plan
        /// when one is set and the first plan otherwise, so Rework followed by a Scrapped re-plan
        /// reports Scrapped.
        /// </summary>
        void SubmitEvent(LawnDetail lawnDetail, Lawn lawn)
        {
            if (lawnDetail.LawnDetailStatus != LawnDetailStatus.Processed) { return; }
            var ailMsgEvent = new QualityExceptionLawnSubmitEvent()
            {
                SourceNo = lawnDetail.SourceNo,
                VolumeSortie = lawnDetail.VolumeNoSortie,
                SourceType = (int)lawn.LawmSource,
                Responsible = lawnDetail.Responsible,
                JoinResponsible = lawnDetail.JoinResponsible,
                ProcessMode = lawnDetail.ReSolutionType ?? lawnDetail.SolutionType
            };
            AppRuntime.EventBus.Publish(ailMsgEvent);
        }

        /// <summary>
        /// Checks the plan and handlers, and requires a re-inspection result for Rework or Sampled
        /// details under review. It returns the header from the batch dictionary and throws if the
        /// header is absent.
        /// </summary>
        Lawn ValidLawnDetailData(LawnDetail lawnDetail, Dictionary<double, Lawn> lawnDic)
        {
            if (lawnDetail.SolutionType == null)
                throw new ValidationException("处理方案不能为空".L10N());

            if (String.IsNullOrEmpty(lawnDetail.JoinResponsible) || String.IsNullOrEmpty(lawnDetail.Responsible))
                throw new ValidationException("处理人不能为空".L10N());

            if (lawnDetail.SolutionType.Belongs(ZENNOTIAProcessMode.Rework, ZENNOTIAProcessMode.Sampled) && lawnDetail.LawnDetailStatus == LawnDetailStatus.Reviewing && lawnDetail.ReInspectionResult == null)
                throw new ValidationException("返工后复判不能为空".L10N());

            Lawn lawn;

            if (!lawnDic.TryGetValue(lawnDetail.LawnId, out lawn))
                throw new ValidationException("找不到异常处理单".L10N());

            return lawn;
        }

        /// <summary>
        /// Moves the status on according to the plan. Scrapped, Unwind and DirectBack finish at
        /// once. Rework and Sampled go from Processing to Reviewing on the first submit and from
        /// Reviewing to Processed on the second. A null or other plan leaves the status unchanged.
        /// </summary>
        void SetLawnDetailStatus(LawnDetail lawnDetail)
        {
            switch (lawnDetail.SolutionType)
            {
                case ZENNOTIAProcessMode.Scrapped:
                case ZENNOTIAProcessMode.Unwind:
                case ZENNOTIAProcessMode.DirectBack:

                    lawnDetail.LawnDetailStatus = LawnDetailStatus.Processed;

                    break;

                case ZENNOTIAProcessMode.Rework:
                case ZENNOTIAProcessMode.Sampled:

                    lawnDetail.LawnDetailStatus = lawnDetail.LawnDetailStatus == LawnDetailStatus.Reviewing ? LawnDetailStatus.Processed : LawnDetailStatus.Reviewing;

                    break;
            }
        }

        /// <summary>
        /// Moves the roll's barcodes from the source warehouse of their stock to a configured
        /// allocation warehouse. The route depends on the process of the production note.
        /// </summary>
        void InAllocate(LawnDetail lawnDetail, ProductionNote productionNote, double sourceWarehouseId, List<string> barcodeList, InspectionResult inspectionResult, ZENNOTIAProcessMode? solutionType)
        {
            // The note must have a process id, and that process must exist.
            if (productionNote.ProcessId == null)
                throw new ValidationException("通知单[{0}]没有工序".L10nFormat(productionNote.No));

            var process = RF.GetById<Process>(productionNote.ProcessId);

            if (process == null)
                throw new ValidationException("通知单[{0}]没有工序".L10nFormat(productionNote.No));

            // The choice reads PrimaryName from productionNote.Process.
            if (productionNote.Process.PrimaryName == ProcessNameEnum.背胶)
            {
                // The backing route needs the detail's volume record, whose roll type and cut type
                // decide the steps that follow.
                if (lawnDetail.ProductionVolumeId == null) throw new ValidationException("卷号段Id不能为空".L10N());

                var id = lawnDetail.ProductionVolumeId.Value;

                var productionVolume = RF.GetById<ProductionVolume>(id);

                if (productionVolume == null) throw new ValidationException("没有找到Id为[{0}]的卷号段".L10nFormat(id));

                var glueWarehouseController = AppRuntime.Service.Resolve<GlueWarehouseController>();

                // The glue warehouse is looked up by roll type, result, inspection business type
                // and plan. A missing entry or an AllocateWarehouseId that is not positive throws.
                var glueWarehouse = glueWarehouseController.GetGlueWarehouse(productionVolume.GrassVolumeType, inspectionResult, BusinessType.Inspection, solutionType);

                if (glueWarehouse == null || glueWarehouse.AllocateWarehouseId == null || glueWarehouse.AllocateWarehouseId <= 0)
                {
                    throw new ValidationException("没有找到背胶工序线边仓数据,请检查以下配置：草卷类型[{0}]、业务类型[{1}]、检验结果[{2}]、处理方案[{3}]".L10nFormat(
                        productionVolume.GrassVolumeType.ToLabel(),
                        BusinessType.Inspection.ToLabel(),
                        InspectionResult.Disqualification.ToLabel(),
                        solutionType?.ToLabel()));
                }

                // An unsaved lineside record carries the source warehouse, which is -1 when no
                // stock was found, and the target warehouse.
                var WarehouseMain = new LinesideWarehouse();

                WarehouseMain.WarehouseId = sourceWarehouseId;

                WarehouseMain.AllocateWarehouseId = glueWarehouse.AllocateWarehouseId;

                // Left-wound rolls move as DirectBack and all others as RightWoundMove.
                var moveType = productionVolume.GrassVolumeType == GrassVolumeType.LeftWound ? OnhandMoveType.DirectBack : OnhandMoveType.RightWoundMove;

                var materialBill = AppRuntime.Service.Resolve<MaterialBillController>();

                // LimmingBack and CutbackBack cuts go through the one-step glue patrol routine
                // with the contract number and volume, and other cuts create an allocation by
                // barcodes.
                if (productionVolume.CutType.Belongs(CutType.LimmingBack, CutType.CutbackBack))
                    materialBill.GluePatrolInspOneStepAutoExcute(
                        productionNote.Id,
                        barcodeList,
                        lawnDetail.ParentLabel,
                        WarehouseMain,
                        moveType,
                        productionNote.ContractNo,
                        productionVolume
                        );
                else
                    materialBill.CreatetFinInAllocateByBarcodes(productionNote.Id, barcodeList, lawnDetail.ParentLabel, WarehouseMain, moveType);
            }
            else
            {
                // Other processes look up a lineside warehouse by the note's machine and process,
                // with a fixed Disqualification result and the detail's first-round plan.
                // MachineId.Value throws if the note has no machine.
                var linesideWarehouseController = AppRuntime.Service.Resolve<LinesideWarehouseController>();

                var linesideWarehouse = linesideWarehouseController.GetLinesideWarehouse(productionNote.MachineId.Value, InspectionResult.Disqualification, BusinessType.Inspection, productionNote.ProcessId.Value, lawnDetail.SolutionType);

                if (linesideWarehouse == null || linesideWarehouse.AllocateWarehouseId == null || linesideWarehouse.AllocateWarehouseId <= 0)
                {
                    throw new ValidationException("没有找到产线线边仓的完整信息,请检查以下配置：机台号[{0}]、工序[{1}]、业务类型[{2}]、检验结果[{3}]、处理方案[{4}]".L10nFormat(
                        productionNote.MachineCode,
                        productionNote.ProcessName,
                        BusinessType.Inspection.ToLabel(),
                        InspectionResult.Disqualification.ToLabel(),
                        lawnDetail.SolutionType?.ToLabel()));
                }

                var WarehouseMain = new LinesideWarehouse();

                WarehouseMain.WarehouseId = sourceWarehouseId;

                WarehouseMain.AllocateWarehouseId = linesideWarehouse.AllocateWarehouseId;

                // This route moves with DirectBack whatever the roll type.
                AppRuntime.Service.Resolve<MaterialBillController>().CreatetFinInAllocateByBarcodes(productionNote.Id, barcodeList, lawnDetail.ParentLabel, WarehouseMain, OnhandMoveType.DirectBack);
            }
        }

        /// <summary>
        /// 通过合同号获取草卷明细
        /// </summary>
        /// <param name="contractNo"></param>
        /// <returns></returns>
        public virtual EntityList<LawnDetail> GetLawnDetailByContractNo(string contractNo)
        {
            // Filters details by their header's note contract and the backing source, loading view
            // properties.
            var details = this.Query<LawnDetail>()
                .Where(p => p.Lawn.ProductionNote.ContractNo == contractNo && p.Lawn.LawmSource == LawmSource.AdhesiveBacking)
                  .ToList(new EagerLoadOptions().LoadWithViewProperty());

            return details;

        }

        /// <summary>
        /// 草坪预警邮件
        /// </summary>
        /// <param name="StateText"></param>
        /// <returns></returns>
        public virtual EntityList<LawnDetail> GetLawnAlert(string StateText)
        {
            // StateText is a comma-separated list of status numbers, so 1,3 selects two statuses.
            // A non-numeric entry makes Convert.ToInt32 throw.
            List<LawnDetailStatus> enumList = new List<LawnDetailStatus>();

            var ss = StateText.Split(',');

            enumList = ss.Select(p => (LawnDetailStatus)Convert.ToInt32(p)).ToList();

            var source = this.Query<LawnDetail>().Where(p => enumList.Contains(p.LawnDetailStatus));

            source.Where(p => p.CreateDate < DateTime.Now.AddMinutes(-30));

            var details = source.ToList(new EagerLoadOptions().LoadWithViewProperty());

            return details;
        }

        /// <summary>
        /// Writes the same plan, description, handlers and rework flag to every listed detail in
        /// one update, stamping ProcessingDate with the current time. These are the fields
        /// LawnDetailSumbit later requires. An empty id list matches no rows.
        /// </summary>
        public virtual void SaveLawnSpecificPlanDes(List<double> idList, ZENNOTIAProcessMode? solutionType, string SpecificPlanDes, string joinResponsible, string responsible, YesNo? isRework)
        {
            using (var ts = DbAccesserFactory.TransactionScope(QmsEntityDataProvider.ConnectionStringName, System.Data.IsolationLevel.Unspecified))
            {
                DB.Update<LawnDetail>()
                 .Set(p => p.SolutionType, solutionType)
                 .Set(p => p.SpecificPlanDes, SpecificPlanDes)
                 .Set(p => p.JoinResponsible, joinResponsible)
                 .Set(p => p.ProcessingDate, DateTime.Now)
                 .Set(p => p.Responsible, responsible)
                 .Set(p => p.IsRework, isRework)

                 .Where(p => idList.Contains(p.Id)).Execute();
                ts.Complete();
            }
        }

        /// <summary>
        /// Records the re-plan and re-inspection result for every listed detail, stamping the
        /// re-inspection date and the current user's id.
        /// </summary>
        public virtual void SaveReInspectionHandleData(List<double> idList,ZENNOTIAProcessMode? ReSolutionType, InspectionResult? ReInspectionResult)
        {
            using (var ts = DbAccesserFactory.TransactionScope(QmsEntityDataProvider.ConnectionStringName, System.Data.IsolationLevel.Unspecified))
            {
                DB.Update<LawnDetail>()
                 .Set(p => p.ReSolutionType, ReSolutionType)
                 .Set(p => p.ReDate, DateTime.Now)
                 .Set(p => p.ReInspectionId, AppRuntime.IdentityId)
                 .Set(p => p.ReInspectionResult, ReInspectionResult)

             .Where(p => idList.Contains(p.Id)).Execute();

                ts.Complete();
            }
        }

        /// <summary>
        /// 原材料期初
        /// </summary>
        /// <param name="initLabels"></param>
        /// <param name="lawnDetail"></param>
        /// <returns></returns>
        bool IsInitData(List<string> initLabels, LawnDetail lawnDetail)
        {
            // A detail counts as IsInitData only when it has no volume id and every barcode in its
            // LabelNo appears in initLabels. For example, A,B checked against A,B,C is true, while
            // A,D is false.
            List<string> barcodeList = (lawnDetail.LabelNo ?? string.Empty).Split(',').ToList();

            if (lawnDetail.ProductionVolumeId == null && barcodeList.Except(initLabels).Count() == 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// 审核库存
        /// </summary>
        /// <param name="isInitData"></param>
        /// <param name="isSubmit"></param>
        /// <param name="lawnDetail"></param>
        /// <param name="itemLabels"></param>
        /// <param name="packingLabels"></param>
        /// <param name="barcodeList"></param>
        /// <returns></returns>
        /// <exception cref="ValidationException"></exception>
        double GetAndAuditOnhandAdjust(bool isInitData, bool isSubmit, LawnDetail lawnDetail,
            EntityList<ItemLabel> itemLabels,
            EntityList<PackingLabelEx> packingLabels,
            List<string> barcodeList)
        {
            var interfaceService = AppRuntime.Service.Resolve<InterfaceController>();

            Dictionary<double, LotLpnOnhand> onhandDic = new Dictionary<double, LotLpnOnhand>();

            List<ItemLabel> iLabels = new List<ItemLabel>();

            List<PackingLabelEx> pLabels = new List<PackingLabelEx>();

            // -1 is returned when no stock record matches the chosen label.
            double warehouseId = -1;

            // The adjustment applies to a first submit with Unwind, a passed re-inspection, or a
            // failed re-inspection re-planned as Unwind.
            var isAudit = (isSubmit && lawnDetail.SolutionType == ZENNOTIAProcessMode.Unwind)
                || (!isSubmit && lawnDetail.ReInspectionResult == InspectionResult.Qualified)
                || (!isSubmit && lawnDetail.ReInspectionResult == InspectionResult.Disqualification && lawnDetail.ReSolutionType == ZENNOTIAProcessMode.Unwind);

            // Ordinary rows match item labels by label, and rows accepted by IsInitData match
            // packing labels by number instead. Either list must end up non-empty, or the call
            // throws.
            if (!isInitData)
            {
                iLabels = itemLabels.Where(p => barcodeList.Contains(p.Label)).ToList();

                if (!(iLabels.Count > 0))
                    throw new ValidationException("标签号:[{0}]没有找到物料标签。".L10nFormat(lawnDetail.LabelNo));

                // The stock dictionary is built from every item label loaded for the batch, and
                // then read by label id.
                onhandDic = interfaceService.GetLotLpnOnhandDicBySql(itemLabels.ToList());

                // The last matching label in loaded order decides the warehouse; a label without
                // stock gives -1.
                var lastItemLabel = iLabels.LastOrDefault();

                LotLpnOnhand onhand;

                onhandDic.TryGetValue(lastItemLabel?.Id ?? 0, out onhand);

                warehouseId = onhand?.WarehouseId ?? -1;
            }
            else
            {
                pLabels = packingLabels.Where(p => barcodeList.Contains(p.No)).ToList();

                if (!(pLabels.Count > 0))
                    throw new ValidationException("标签号:[{0}]没有找到标签查询。".L10nFormat(lawnDetail.LabelNo));

                onhandDic = interfaceService.GetLotLpnOnhandDic(pLabels.ToList());

                var lastpPackingLabels = pLabels.LastOrDefault();

                LotLpnOnhand onhand;

                onhandDic.TryGetValue(lastpPackingLabels?.Id ?? 0, out onhand);

                warehouseId = onhand?.WarehouseId ?? -1;
            }

            // Rolls flagged IsUnwind are not adjusted, and the label list passed matches the kind
            // of row.
            if (isAudit && !lawnDetail.IsUnwind && !isInitData)
                interfaceService.AuditOnhandAdjust(lawnDetail.LabelNo, iLabels, onhandDic, SourceType.QualityExceptionLawn);

            if (isAudit && !lawnDetail.IsUnwind && isInitData)
                interfaceService.AuditOnhandAdjust(lawnDetail.LabelNo, pLabels, onhandDic, SourceType.QualityExceptionLawn);

            return warehouseId;
        }

        /// <summary>
        /// 导出数据
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<LawnDetailExportData> QueryExportData(LawnCriteria criteria)
        {
            // Turns each detail of the matching headers into one export row. Order-level fields
            // come from the header and roll-level fields from the detail.
            var lawnDetailExport = new EntityList<LawnDetailExportData>();

            var mainList = QueryExportMainData(criteria);

            // When no header matches, an empty result is returned without querying details.
            if (mainList.Count == 0)
                return new EntityList<LawnDetailExportData>();

            var lawnIds = mainList.Select(p => p.Id).ToList();

            // The header ids go through SplitContains, whose lambda receives a group of ids as
            // splitIds and queries the details for that group.
            var lawnDetailList = lawnIds.SplitContains(splitIds =>
            {
                return this.Query<LawnDetail>().Where(p => splitIds.Contains(p.LawnId)).ToList(new EagerLoadOptions().LoadWithViewProperty());
            });

            foreach (var detail in lawnDetailList)
            {

                // The header is found by a linear search for each detail. Details were selected by
                // these headers' ids, so a match exists.
                var l = mainList.Where(p => p.Id == detail.LawnId).FirstOrDefault();

                var lawnDetail = new LawnDetailExportData();

                lawnDetail.ItemCode = detail.ItemCode;

                lawnDetail.No = l.No;

                lawnDetail.NoticeNo = l.NoticeNo;

                // Enum and nullable fields are turned into display labels with ToLabel.
                lawnDetail.LawmSource = l.LawmSource.ToLabel();

                lawnDetail.ProcessName = detail.ProcessName;

                lawnDetail.MachineName = detail.MachineName;

                lawnDetail.BackGlueMachineName = detail.BackGlueMachineName;

                lawnDetail.GrassVolumeType = detail.GrassVolumeType.ToLabel();

                lawnDetail.ContractNo = l.ContractNo;

                lawnDetail.CustomerName = l.CustomerName;

                lawnDetail.ItemName = detail.ItemName;

                lawnDetail.ColorAll = l.ColorAll;

                lawnDetail.SilkModelAll = l.SilkModelAll;

                lawnDetail.OrderNum = l.OrderNum;

                lawnDetail.StitchRateAll = l.StitchRateAll;

                lawnDetail.GaugeAll = l.GaugeAll;

                lawnDetail.VolumeNoSortie = detail.VolumeNoSortie;

                lawnDetail.VolumeQty = detail.VolumeQty;

                lawnDetail.DefectDescription = detail.DefectDescription;

                lawnDetail.JoinDefectCodes = detail.JoinDefectCodes;

                lawnDetail.JoinDefectCodeDescriptions = detail.JoinDefectCodeDescriptions;

                lawnDetail.JoinCategoryDesc = detail.JoinCategoryDesc;

                lawnDetail.SolutionType = detail.SolutionType.ToLabel();

                lawnDetail.SpecificPlanDes = detail.SpecificPlanDes;

                lawnDetail.JoinResponsible = detail.JoinResponsible;

                lawnDetail.ProcessingDate = detail.ProcessingDate;

                lawnDetail.ReInspectionResult = detail.ReInspectionResult.ToLabel();

                lawnDetail.ReInspectionName = detail.ReInspectionName;

                lawnDetail.DetailCreateByName = detail.CreateByName;

                lawnDetail.DetailCreateDate = detail.CreateDate;

                lawnDetail.DetailUpdateByName = detail.UpdateByName;

                lawnDetail.DetailUpdateDate = detail.UpdateDate;

                lawnDetail.DetailRemark = detail.Remark;

                lawnDetail.IsUnwind = detail.IsUnwind;

                lawnDetailExport.Add(lawnDetail);

            }

            return lawnDetailExport;
        }

        /// <summary>
        /// Builds the same export rows for LawnAllCriteria, reading LawnDetailAll rows inside the
        /// InvOrgs.WithAll() scope and also filling the factory name.
        /// </summary>
        public virtual EntityList<LawnDetailExportData> QueryExportDataAll(LawnAllCriteria criteria)
        {
            var lawnDetailExport = new EntityList<LawnDetailExportData>();

            var mainList = QueryExportMainDataAll(criteria);

            if (mainList.Count == 0)
                return new EntityList<LawnDetailExportData>();

            using (InvOrgs.WithAll())
            {
                var lawnIds = mainList.Select(p => p.Id).ToList();

                var lawnDetailList = lawnIds.SplitContains(splitIds =>
                {
                    return this.Query<LawnDetailAll>().Where(p => splitIds.Contains(p.LawnId)).ToList(new EagerLoadOptions().LoadWithViewProperty());
                });

                foreach (var detail in lawnDetailList)
                {

                    var l = mainList.Where(p => p.Id == detail.LawnId).FirstOrDefault();

                    var lawnDetail = new LawnDetailExportData();

                    lawnDetail.ItemCode = detail.ItemCode;

                    lawnDetail.No = l.No;

                    lawnDetail.NoticeNo = l.NoticeNo;

                    lawnDetail.LawmSource = l.LawmSource.ToLabel();

                    lawnDetail.ProcessName = detail.ProcessName;

                    lawnDetail.MachineName = detail.MachineName;

                    lawnDetail.BackGlueMachineName = detail.BackGlueMachineName;

                    lawnDetail.GrassVolumeType = detail.GrassVolumeType.ToLabel();

                    lawnDetail.ContractNo = l.ContractNo;

                    lawnDetail.CustomerName = l.CustomerName;

                    lawnDetail.ItemName = detail.ItemName;

                    lawnDetail.ColorAll = l.ColorAll;

                    lawnDetail.SilkModelAll = l.SilkModelAll;

                    lawnDetail.OrderNum = l.OrderNum;

                    lawnDetail.StitchRateAll = l.StitchRateAll;

                    lawnDetail.GaugeAll = l.GaugeAll;

                    lawnDetail.VolumeNoSortie = detail.VolumeNoSortie;

                    lawnDetail.VolumeQty = detail.VolumeQty;

                    lawnDetail.DefectDescription = detail.DefectDescription;

                    lawnDetail.JoinDefectCodes = detail.JoinDefectCodes;

                    lawnDetail.JoinDefectCodeDescriptions = detail.JoinDefectCodeDescriptions;

                    lawnDetail.JoinCategoryDesc = detail.JoinCategoryDesc;

                    lawnDetail.SolutionType = detail.SolutionType.ToLabel();

                    lawnDetail.SpecificPlanDes = detail.SpecificPlanDes;

                    lawnDetail.JoinResponsible = detail.JoinResponsible;

                    lawnDetail.ProcessingDate = detail.ProcessingDate;

                    lawnDetail.ReInspectionResult = detail.ReInspectionResult.ToLabel();

                    lawnDetail.ReInspectionName = detail.ReInspectionName;

                    lawnDetail.DetailCreateByName = detail.CreateByName;

                    lawnDetail.DetailCreateDate = detail.CreateDate;

                    lawnDetail.DetailUpdateByName = detail.UpdateByName;

                    lawnDetail.DetailUpdateDate = detail.UpdateDate;

                    lawnDetail.DetailRemark = detail.Remark;

                    lawnDetail.IsUnwind = detail.IsUnwind;

                    // FactoryName is filled only in this export.
                    lawnDetail.FactoryName = l.ShowFactoryName;

                    lawnDetailExport.Add(lawnDetail);

                }
            }

            return lawnDetailExport;
        }
        /// <summary>
        /// Returns one page of a header's details, filled in with tufting machine and work group
        /// values from the matching backing report records.
        /// </summary>
        public virtual EntityList<LawnDetail> GetLawnDetails(double lawnId, string detailVolumeNo, PagingInfo pagingInfo)
        {
            var ao = this.Query<LawnDetail>().Where(p => p.LawnId == lawnId);

            if (!string.IsNullOrEmpty(detailVolumeNo))
                ao.Where(c => c.VolumeNoSortie == detailVolumeNo);

            // Paging applies to the detail query, so the report lookup below only covers the rows
            // on this page.
            var detailList = ao.ToList<LawnDetail>(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());

            if (detailList.Count == 0)
                return detailList;

            // The first row's note id is used to find reports for the whole page.
            var productionNoteId = detailList.FirstOrDefault().ProductionNoteId;

            var volumeNoSorties = detailList.Select(p => p.VolumeNoSortie).Distinct().ToList();

            // Reports are matched by note and roll number, with the tufting machine and tufting
            // work group loaded eagerly. When several reports share a roll number, the first one
            // wins.
            var prodLawnReports = this.Query<AdhesiveReportSeq>().Where(p => p.ProductionNoteId == productionNoteId && volumeNoSorties.Contains(p.ReportVolumeNo))
                         .ToList(new EagerLoadOptions().LoadWith(AdhesiveReportSeq.TuftingWorkGroupProperty).LoadWith(AdhesiveReportSeq.TuftingMachineProperty));

            foreach(var dtl in detailList)
            {
                var adhesiveReport = prodLawnReports.FirstOrDefault(p=>p.ReportVolumeNo == dtl.VolumeNoSortie);
                
                if(adhesiveReport != null)
                {
                    dtl.TuftingMachineCode = adhesiveReport.TuftingMachine?.Code;
                    dtl.TuftingMachineName = adhesiveReport.TuftingMachine?.Name;
                    dtl.WorkGroupCode = adhesiveReport.WorkGroup?.Code;
                    dtl.WorkGroupName = adhesiveReport.WorkGroup?.Name;
                    dtl.TuftingWorkGroupCode = adhesiveReport.TuftingWorkGroup?.Code;
                    dtl.TuftingWorkGroupName = adhesiveReport.TuftingWorkGroup?.Name;
                    // MarkSaved is called only on rows that received report values.
                    dtl.MarkSaved();
                }
            }
            return detailList;
        }

        /// <summary>
        /// Fills in LawnDetailAll rows the same way, running inside the InvOrgs.WithAll() scope and
        /// without the roll number filter.
        /// </summary>
        public virtual EntityList<LawnDetailAll> GetLawnDetailsAll(double lawnId,PagingInfo pagingInfo)
        {

            using (InvOrgs.WithAll())
            {
                var detailList = this.Query<LawnDetailAll>().Where(p => p.LawnId == lawnId).ToList<LawnDetailAll>(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());

                if (detailList.Count == 0)
                    return detailList;

                var productionNoteId = detailList.FirstOrDefault().ProductionNoteId;

                var volumeNoSorties = detailList.Select(p => p.VolumeNoSortie).Distinct().ToList();

                var prodLawnReports = this.Query<AdhesiveReportSeq>().Where(p => p.ProductionNoteId == productionNoteId && volumeNoSorties.Contains(p.ReportVolumeNo))
                             .ToList(new EagerLoadOptions().LoadWith(AdhesiveReportSeq.TuftingWorkGroupProperty).LoadWith(AdhesiveReportSeq.TuftingMachineProperty));

                foreach (var dtl in detailList)
                {
                    var adhesiveReport = prodLawnReports.FirstOrDefault(p => p.ReportVolumeNo == dtl.VolumeNoSortie);

                    if (adhesiveReport != null)
                    {
                        dtl.TuftingMachineCode = adhesiveReport.TuftingMachine?.Code;
                        dtl.TuftingMachineName = adhesiveReport.TuftingMachine?.Name;
                        dtl.WorkGroupCode = adhesiveReport.WorkGroup?.Code;
                        dtl.WorkGroupName = adhesiveReport.WorkGroup?.Name;
                        dtl.TuftingWorkGroupCode = adhesiveReport.TuftingWorkGroup?.Code;
                        dtl.TuftingWorkGroupName = adhesiveReport.TuftingWorkGroup?.Name;
                        dtl.MarkSaved();
                    }
                }

                return detailList;
            }
        }

        public virtual void CreateOutboundBillFromLawnEvent(Lawn lawn,LawnDetail lawnDetail)
        {
            // Builds an outbound bill event with one detail line for the roll. The note number and
            // contract come from the header's production note, which must therefore be loaded.
            var outboundBillAndDetailEvent = new OutboundBillAndDetail2Event();

            outboundBillAndDetailEvent.ProductionNoteNo = lawn.ProductionNote.No;

            outboundBillAndDetailEvent.ContractNo = lawn.ProductionNote.ContractNo;

            // The customer name comes from the sale order for the contract, and a missing sale
            // order throws before anything is published.
            var salerOrder = AppRuntime.Service.Resolve<SaleOrderController>().GetSaleOrderCode(outboundBillAndDetailEvent.ContractNo);

            if (salerOrder == null)
            {
                throw new ValidationException("查询不到销售订单{0}".L10nFormat(outboundBillAndDetailEvent.ContractNo));
            }
            outboundBillAndDetailEvent.CustomerName = salerOrder.Customer.Name;

            outboundBillAndDetailEvent.DetailList = new List<OutboundBillDetail>();

            // The single line carries the volume id, the roll number, the whole LabelNo string and
            // the item.
            var outboundBillDetail = new OutboundBillDetail();
            outboundBillDetail.ProductionVolumeId = lawnDetail.ProductionVolumeId;
            outboundBillDetail.VolumeNoSortie = lawnDetail.VolumeNoSortie;
            outboundBillDetail.Labels = lawnDetail.LabelNo;
            outboundBillDetail.ItemId = lawnDetail.ItemId;
            outboundBillAndDetailEvent.DetailList.Add(outboundBillDetail);

            AppRuntime.EventBus.Publish(outboundBillAndDetailEvent);

        }
    }
}
