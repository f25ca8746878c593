/*
 * Saves, lists and submits roll-level exception records for a patrol inspection bill. Saving
 * builds one unsubmitted record per selected roll number, using a combined defect summary, and
 * batch-inserts them. Listing pages the bill's records and fills in their defect data. Submitting
 * runs in one transaction: each record is marked submitted, saved and reloaded with its bill. It
 * is then traced from production note to roll number, production volume and maximum-area work
 * order line into a QualityExceptionLawnInfo, which LawnController turns into a lawn exception
 * detail. GetProductType follows the same trace but only returns the product type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.QMS.QualityExceptions;
using CYVIVO.Items;
using CYVIVO.MES.LawnWorkOrders;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionVolumes;
using CYVIVO.MES.TaskManagement;
using CYVIVO.QMS;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.Interface;
using CYVIVO.QMS.QualityExceptions;
using CYVIVO.QMS.QualityExceptions.Lawns;
using CYVIVO.Services;
using CYVIVO.WorkFlow.Base;

namespace CYVIVO.PQC.PatrolInspBills.Tufting
{
    public class ExceptionTracingController:DomainController
    {

        //保存异常追溯
        public virtual void SaveExceptionTracings(ExceptionSelectModel exceptionSelectModel)
        {
            // The checks run in order: null model, missing BillId, empty SourceId array, empty
            // DefectIds. Any failure throws before a lookup is made.
            if (exceptionSelectModel == null) throw new ValidationException("数据不能为空".L10N());
            if (!exceptionSelectModel.BillId.HasValue) throw new ValidationException("巡检单Id为空".L10N());
            if (exceptionSelectModel.SourceId == null || exceptionSelectModel.SourceId.Length == 0) throw new ValidationException("【卷号】不能为空，请选择【卷号】".L10N());
            if (exceptionSelectModel.DefectIds.IsNullOrEmpty()) throw new ValidationException("【缺陷】不能为空，请选择【缺陷】".L10N());

           

            var svc = AppRuntime.Service.Resolve<MultiDefectBillController>();
            var defects = svc.ConvertDefectIds(exceptionSelectModel.DefectIds);
            // Defects are ordered by Code, so the joined strings follow code order and not the
            // order of selection; selecting B then A gives defectCodes "A,B".
            var defList = AppRuntime.Service.Resolve<MultiDefectBillController>().GetDefects(defects).OrderBy(p=>p.Code).ToList();//缺陷
            var defectIds = string.Join(",", defList.Select(p => p.Id));//联合缺陷Id
            var defectCodes = string.Join(",", defList.Select(p => p.Code));//联合缺陷Code
            string DefectCodeDescription = null;//联合缺陷描述
            string CategoryDescription = null;//联合缺陷类别
            List<string> CodeDescriptions = new List<string>();
            List<string> CategoryDescriptions = new List<string>();
            // Descriptions and category descriptions are de-duplicated, keeping the first one in
            // code order, and empty values are skipped. For defects A("hole"), B("hole") and
            // C(""), the result is "hole".
            foreach (var def in defList)
            {
                if (!def.Description.IsNullOrEmpty() && !CodeDescriptions.Contains(def.Description))
                {
                    CodeDescriptions.Add(def.Description);
                }
                if (!def.CategoryDescription.IsNullOrEmpty() && !CategoryDescriptions.Contains(def.CategoryDescription))
                {
                    CategoryDescriptions.Add(def.CategoryDescription);
                }
            }
            // When no defect has a description, the joined value stays null rather than becoming
            // an empty string.
            if (CodeDescriptions.Count > 0)
            {
                DefectCodeDescription = string.Join(",", CodeDescriptions);
            }
            if (CategoryDescriptions.Count > 0)
            {
                CategoryDescription = string.Join(",", CategoryDescriptions);
            }
            var billId = exceptionSelectModel.BillId.Value;

            // Loads the selected roll-number rows by Id. Ids that match no row produce no record.
            var list = exceptionSelectModel.SourceId.SplitContains(splitIds =>
            Query<VolumeNoSortie>().Where(m => splitIds.Contains(m.Id)).ToList(null, new EagerLoadOptions()));
            var tList = new EntityList<ExceptionTracing>();
      

            #region 单卷尺寸
            // Maps each volume id to the product Item of its maximum-area work order, so rolls
            // sharing a volume cause only one lookup. Volumes without a work order get no entry,
            // which leaves ProductModel unset on their rolls.
            Dictionary<double, Item> dicByNo = new Dictionary<double, Item>();

            foreach (var volume in list)
            {
                if (volume.VolumeId.HasValue)
                {
                    var volumeId = volume.VolumeId.Value;
                    if (!dicByNo.ContainsKey(volumeId))
                    {
                        var prodOrderDtl = AppRuntime.Service.Resolve<LawnProdNoteController>().GetMaxAreaProductionWorkOrderDtl(volumeId);
                        if (prodOrderDtl != null && prodOrderDtl.WorkOrder != null)
                        {
                            double productId = prodOrderDtl.WorkOrder.ProductId;
                            Item item = CYVIVO.Domain.RF.GetById<Item>(productId);
                            dicByNo.Add(volumeId, item);
                            
                        }

                    }
                }
            }
            #endregion

            // One ExceptionTracing is built for each loaded roll row, all pointing at the same
            // bill.
            foreach (var sortie in list)
            {
                var entity = new ExceptionTracing();
                entity.PatrolInspBillId = billId;
                entity.VolumeNoSortie = sortie.No;
                if (sortie.VolumeId.HasValue)
                {
                    if (dicByNo.ContainsKey(sortie.VolumeId.Value))
                    {
                        var by = dicByNo[sortie.VolumeId.Value];
                        // The cached Item can be null, hence the ?. operator. ProductModel may
                        // then stay empty, and CreateExceptionBill fills it in when the record is
                        // submitted.
                        entity.ProductModel = by?.ProductType;
                    }
                }
                    
                entity.IsSubmited = false;//保存的时候未提交
                // DefectCodes keeps the raw selection value as sent, while JoinDefectCodes holds
                // the code-ordered list built above.
                entity.DefectCodes = exceptionSelectModel.DefectIds;//缺陷代号
                entity.DefectDescription = exceptionSelectModel.DefectDescription;//缺陷描述
                entity.JoinCategoryDescriptions = CategoryDescription;//联合缺陷类别;
                entity.JoinDefectCodeDescriptions = DefectCodeDescription;//联合缺陷描述
                entity.JoinDefectCodes = defectCodes;//联合缺陷代号
                tList.Add(entity);
            
            }
            // Inserts only when at least one SourceId matched a roll row.
            if (tList.Count > 0)
                RepositoryFactory.BatchInsert(tList);
        }

        /// <summary>
        /// Returns the bill's records filtered by billId, sorted by orderInfos and paged, with view
        /// properties such as BillNo loaded. SetDefects then fills the defect data on the returned
        /// list.
        /// </summary>
        public virtual EntityList<ExceptionTracing> GetList(double billId, PagingInfo pagingInfo, IList<OrderInfo> orderInfos)
        {
            var query = Query<ExceptionTracing>();
            query = query.Where(p => p.PatrolInspBillId == billId);
            var rvalue = query.OrderBy(orderInfos).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            var svc = AppRuntime.Service.Resolve<MultiDefectBillController>();
            svc.SetDefects(rvalue);
            return rvalue;

        }
        public virtual void SubmitExceptionTracings(List<ExceptionTracing> details)
        {
            if (details == null || details.Count == 0) throw new ValidationException("请选择要提交的数据".L10N());
            // This check reads IsSubmited from the objects passed in, as the caller holds them,
            // and unsaved (New) rows are rejected next.
            if (details.Any(p => p.IsSubmited)) throw new ValidationException("选择的数据,存在已提交的【异常卷号】，不能重复提交".L10N());
            //保存状态
            if (details.Any(p => p.PersistenceStatus == PersistenceStatus.New))
                throw new ValidationException("请先保存后再提交".L10N());
            // Complete is reached only if SubmitDetail succeeds for every detail, so one failure
            // keeps the whole batch from completing.
            using(var ts=DbAccesserFactory.TransactionScope(PqcEntityDataProvider.ConnectionStringName,System.Data.IsolationLevel.Unspecified))
            {
                foreach (var detail in details)
                {
                    SubmitDetail(detail);
                }
                ts.Complete();
            }
        }
        /// <summary>
        /// Requires a defect description and defect codes. It then sets IsSubmited, saves, reloads
        /// the row with its bill, and generates the lawn exception detail.
        /// </summary>
        public virtual void SubmitDetail(ExceptionTracing detail)
        {
            if (detail.DefectDescription.IsNullOrEmpty()) throw new ValidationException("【缺陷描述】不完为空".L10N());
            if (detail.DefectCodes.IsNullOrEmpty()) throw new ValidationException("【缺陷代码】不完为空".L10N());
            try
            {
                detail.IsSubmited = true;//更新状态;
                RepositoryFactory.Save(detail);
            }
            catch (Exception ex)
            {
                var message = ex.Message;
                // A save error whose message mentions affected rows is reported as "save first".
                // Any other error is rethrown as a ValidationException carrying the original
                // message.
                if (!message.IsNullOrEmpty() && message.Contains("受影响行数"))
                    throw new ValidationException("请先保存后再提交".L10N());
                else
                    throw new ValidationException("{0}".FormatArgs(message));
            }
            var eag = new EagerLoadOptions();
            eag.LoadWith(ExceptionTracing.PatrolInspBillProperty);
            eag.LoadWithViewProperty();
            // Reloading by Id brings in PatrolInspBill and the view properties, which
            // CreateExceptionBill needs.
            var item = Query<ExceptionTracing>().Where(p => p.Id == detail.Id).FirstOrDefault(eag);
            CreateExceptionBill(item.PatrolInspBill, item);//生成异常卷号
        }
        public virtual void CreateExceptionBill(PatrolInspBill insp, ExceptionTracing detail)
        {
            #region
            var notId = insp.ProductionNoteId;
            // A ProductionNoteId that is missing or equal to 0 is rejected.
            if (!notId.HasValue || notId == 0)
                throw new ValidationException("没有找到巡检单[{0}]的通知单".L10nFormat(insp?.No));
            var productionNote = RF.GetById<ProductionNote>(notId.Value);
            if (productionNote == null) throw new ValidationException("没有找到巡检单".L10N());

            //查找卷号
            var volumeNoSortie = Query<VolumeNoSortie>().Where(p => p.ProductionNoteId == productionNote.SourceId && (p.No == detail.VolumeNoSortie || p.BoxNo == detail.VolumeNoSortie))
                .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());//查找卷号

            // The roll is looked up under the production note's SourceId, matching the recorded
            // roll number against either No or BoxNo; the first match is used.
            if (volumeNoSortie == null)
                throw new ValidationException("没有找到【异常卷号】".L10nFormat(detail.VolumeNoSortie));
            // A missing VolumeId becomes 0 here and is rejected.
            var volumeId = volumeNoSortie.VolumeId.GetValueOrDefault();
            if (volumeId == 0)
                throw new ValidationException("卷号【{0}】没有【卷号段Id】".L10nFormat(detail.VolumeNoSortie));

            // 卷号查找卷号段
            var volume = Query<ProductionVolume>().Where(p => p.Id == volumeId).FirstOrDefault();
            if (volume == null)
                throw new ValidationException("没有找到Id【{0}】的【卷号段信息】".L10nFormat(volumeId));
            // The maximum-area work order line supplies both the product id and the silk name used
            // below.
            var prodOrderDtl = AppRuntime.Service.Resolve<LawnProdNoteController>().GetMaxAreaProductionWorkOrderDtl(volume.Id);//最大面积的工单
            if (prodOrderDtl == null || prodOrderDtl.WorkOrder == null)
                throw new ValidationException("卷号段Id[{0}]没有找到最大面积的工单信息".L10nFormat(volume.Id));


            //产品型号为空时，取卷号段最大面积工单的产品型号
            double productId = prodOrderDtl.WorkOrder.ProductId;
            // Fills ProductModel only when saving left it empty, and saves the record again. In
            // the submit path the record is therefore saved a second time.
            if (detail.ProductModel.IsNullOrEmpty())
            {
                Item item = CYVIVO.Domain.RF.GetById<Item>(productId);
                detail.ProductModel = item.ProductType;//更改产品类型;
                RepositoryFactory.Save(detail);
            }

            // ExceptionArea is the volume's single-roll area and SilkModel repeats ProductModel.
            // The label, process mode and work fields stay null, and IsFromGlueInsp is false.
            var info = new QualityExceptionLawnInfo();
            info.ProductionNoteId = insp.ProductionNoteId.Value;
            info.SourceNo = insp?.No;
            info.ProductionVolumeId = volumeId;
            info.ExceptionArea = volume.SingleRollArea;//卷号段单卷
            info.ProductModel = detail.ProductModel;
            info.SilkModel = detail.ProductModel;
            info.ParentLabel = null;
            info.LabelNo = null;//条码不知道
            info.VolumeNoSortie = detail.VolumeNoSortie;//异常卷号
            info.IsFromGlueInsp = false;//不是来源于施胶巡检
            string defectDescription = null;//用于生成不合格项

            defectDescription = detail.DefectDescription;//取用异常追溯的缺陷描述
            info.DefectIds = detail.DefectCodes;//存储所有缺陷代码
            info.DefectDescription = defectDescription;
            info.SourceType = 0;
            info.ProcessMode = null;
            info.ProductId = prodOrderDtl.WorkOrder.ProductId;
            info.SilkName = prodOrderDtl.SilkName;
            info.WorkGuid = null;

            // LawnController receives the assembled info and creates the lawn exception detail.
            AppRuntime.Service.Resolve<LawnController>().CreateLawnDetail(info);

            #endregion



        }
        /// <summary>
        /// Starts from the bill loaded by PatrolInspBillId and follows the same note, roll, volume
        /// and work-order chain as CreateExceptionBill. It throws the same validation errors but
        /// saves nothing.
        /// </summary>
        public virtual string GetProductType(ExceptionTracing detail)
        {
            PatrolInspBill insp = RF.GetById<PatrolInspBill>(detail.PatrolInspBillId);
            if (insp == null)
                throw new ValidationException("没有找到Id[{0}]的巡检单".L10nFormat(detail.PatrolInspBillId));
            var notId = insp.ProductionNoteId;
            if (!notId.HasValue || notId == 0)
                throw new ValidationException("没有找到巡检单[{0}]的通知单".L10nFormat(insp?.No));
            var productionNote = RF.GetById<ProductionNote>(notId.Value);
            if (productionNote == null) throw new ValidationException("没有找到巡检单".L10N());

            //查找卷号
            var volumeNoSortie = Query<VolumeNoSortie>().Where(p => p.ProductionNoteId == productionNote.SourceId && (p.No == detail.VolumeNoSortie || p.BoxNo == detail.VolumeNoSortie))
                .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());//查找卷号

            if (volumeNoSortie == null)
                throw new ValidationException("没有找到【异常卷号】".L10nFormat(detail.VolumeNoSortie));

            //卷号查找卷号段Id
            var volumeId = volumeNoSortie.VolumeId.GetValueOrDefault();
            if (volumeId == 0)
                throw new ValidationException("卷号【{0}】没有【卷号段Id】".L10nFormat(detail.VolumeNoSortie));
            // 卷号查找卷号段
            var volume = Query<ProductionVolume>().Where(p => p.Id == volumeId).FirstOrDefault();
            if (volume == null)
                throw new ValidationException("没有找到Id【{0}】的【卷号段信息】".L10nFormat(volumeId));
            var prodOrderDtl = AppRuntime.Service.Resolve<LawnProdNoteController>().GetMaxAreaProductionWorkOrderDtl(volume.Id);//最大面积的工单
            if (prodOrderDtl == null || prodOrderDtl.WorkOrder == null)
                throw new ValidationException("卷号段Id[{0}]没有找到最大面积的工单信息".L10nFormat(volume.Id));

            double productId = prodOrderDtl.WorkOrder.ProductId;
            Item item = CYVIVO.Domain.RF.GetById<Item>(productId);
            // Returns null when the product Item is not found, instead of throwing.
            var rValue= item?.ProductType;
            return rValue;

        }
    }
}
