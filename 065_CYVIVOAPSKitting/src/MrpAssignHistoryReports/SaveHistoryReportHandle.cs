/*
 * Copies the current MRP assignment reports and everything hanging off them into history tables,
 * so a snapshot survives outside the live report data. Callers run LoadData, then TransformData,
 * then SaveData, because each step reads the lists the previous one filled. TransformData builds a
 * history row for every loaded row under a new id and records old-to-new id maps, which later
 * conversions use to rewire parent and cross references. SaveData then, inside one transaction
 * scope, removes history already stored for the same original reports and batch-inserts the new
 * rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.APS.Kitting.ProductAdvices.Daos;
using CYVIVO.APS.Kitting.PurchaseAdvices.Daos;
using CYVIVO.Core;
using CYVIVO.Core.Common.Controllers;
using CYVIVO.APS.Kitting.MrpAssignReports.Daos;
using CYVIVO.APS.Common.Tools;
using CYVIVO.APS.Kitting.ProductAdvices;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.APS.Kitting.PurchaseAdvices;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Resources;

namespace CYVIVO.APS.Kitting.MrpAssignHistoryReports
{
    /// <summary>
    /// Holds state for a single snapshot run: the constructor creates empty maps and history lists,
    /// and nothing clears them, so reusing one instance for a second run adds to what the first run
    /// left.
    /// </summary>
    public class SaveHistoryReportHandle
    {
        #region 变量

        /// <summary>
        /// The only collaborator passed in by the caller; it supplies the report, demand, detail,
        /// supply and relation loads.
        /// </summary>
        protected MrpAssignReportDao _AssignReportDao { get;set; }
        protected CommonController _CommonController { get; set; }
        protected ProductAdviceDao _ProductAdviceDao { get; set; }
        protected PurchaseAdviceDao _PurchaseAdviceDao { get; set; }
        protected HistoryReportDao _HistoryReportDao { get; set; }
        /// <summary>
        /// Produces ids for every history row except reports, which get theirs from GenerateId on
        /// the entity.
        /// </summary>
        protected QuickGenerateIdHelper GenerateIdHelper { get; set; }

        //保存转换前
        protected EntityList<MrpAssignReport> ReportList { get; set; }
        protected EntityList<MrpAssignDemand> DemandList { get; set; }
        protected EntityList<MrpAssignDemandDetail> DemandDetailList { get; set; }
        protected EntityList<MrpAssignSupply> SupplyList { get; set; }
        protected EntityList<MrpSupplyDemandRelation> RelationList { get; set; }
        /// <summary>
        /// Source rows filled by LoadData, all selected by the ids of the loaded reports, and read
        /// only by the Transform methods.
        /// </summary>
        protected EntityList<ProductAdvice> ProductAdviceList { get; set; }
        protected EntityList<PurchaseAdvice> PurchaseAdviceList { get; set; }

        //保存Old Id -> New Id
        protected Dictionary<double, double> DicReportId { get; set; }
        /// <summary>
        /// These maps, together with DicReportId above, are filled while converting each row type
        /// and read by later conversions; a key is a live row id and its value is the id of the
        /// history row made from it.
        /// </summary>
        protected Dictionary<double, double> DicDemandId { get; set; }
        protected Dictionary<double, double> DicDemandDetailId { get; set; }
        protected Dictionary<double, double> DicSupplyId { get; set; }

        //保存前
        protected EntityList<MrpAssignHistoryReport> hisReportList { get; set; }
        /// <summary>
        /// Output of TransformData and input of SaveData; SaveData inserts each of these lists as a
        /// batch.
        /// </summary>
        protected EntityList<MrpAssignHistoryDemand> hisDemandList { get; set; }
        protected EntityList<MrpAssignHistoryDemandDetail> hisDemandDetailList { get; set; }
        protected EntityList<MrpAssignHistorySupply> hisSupplyList { get; set; }
        protected EntityList<MrpSupplyDemandHistoryRelation> hisRelationList { get; set; }
        protected EntityList<ProductHistoryAdvice> hisProductAdviceList { get; set; }
        protected EntityList<PurchaseHistoryAdvice> hisPurchaseAdviceList { get; set; }

        #endregion

        /// <summary>
        /// Only the report DAO comes from the caller; the other DAOs and the common controller are
        /// resolved from the application service container at construction time.
        /// </summary>
        public SaveHistoryReportHandle(MrpAssignReportDao assignReportDao)
        {
            _AssignReportDao = assignReportDao;
            _CommonController = AppRuntime.Service.Resolve<CommonController>();
            _ProductAdviceDao = AppRuntime.Service.Resolve<ProductAdviceDao>();
            _PurchaseAdviceDao = AppRuntime.Service.Resolve<PurchaseAdviceDao>();
            _HistoryReportDao = AppRuntime.Service.Resolve<HistoryReportDao>();

            DicReportId = new Dictionary<double, double>();
            DicDemandId = new Dictionary<double, double>();
            DicDemandDetailId = new Dictionary<double, double>();
            DicSupplyId = new Dictionary<double, double>();

            hisReportList = new EntityList<MrpAssignHistoryReport>();
            hisDemandList = new EntityList<MrpAssignHistoryDemand>();
            hisDemandDetailList = new EntityList<MrpAssignHistoryDemandDetail>();
            hisSupplyList = new EntityList<MrpAssignHistorySupply>();
            hisRelationList = new EntityList<MrpSupplyDemandHistoryRelation>();
            hisProductAdviceList = new EntityList<ProductHistoryAdvice>();
            hisPurchaseAdviceList = new EntityList<PurchaseHistoryAdvice>();

            GenerateIdHelper = new QuickGenerateIdHelper();
        }

        #region 加载数据

        /// <summary>
        /// Loads reports first, because the other six queries are all filtered by the ids of those
        /// reports. If no report is returned, ids is empty and the remaining loads still run with
        /// that empty list.
        /// </summary>
        public virtual void LoadData()
        {
            try
            {
                var stime = DateTime.Now;
                ReportList = _AssignReportDao.GetExcludeBackUpMrpAssignReports();

                // Distinct keeps a report id from appearing twice in the filter list that every
                // later query receives.
                List<double> ids = ReportList.Select(p => p.Id).Distinct().ToList();
                TraceHelper.TraceCostMsg("加载分析报告所需时间：", stime, DateTime.Now);

                stime = DateTime.Now;
                DemandList = _AssignReportDao.GetMrpAssignDemands(ids);
                TraceHelper.TraceCostMsg("加载需求物料所需时间：", stime, DateTime.Now);

                stime = DateTime.Now;
                DemandDetailList = _AssignReportDao.GetMrpAssignDemandDetails(ids);
                TraceHelper.TraceCostMsg("加载需求物料明细告所需时间：", stime, DateTime.Now);

                stime = DateTime.Now;
                SupplyList = _AssignReportDao.GetMrpAssignSupplys(ids);
                TraceHelper.TraceCostMsg("加载供应物料所需时间：", stime, DateTime.Now);

                stime = DateTime.Now;
                RelationList = _AssignReportDao.GetMrpSupplyDemandRelations(ids);
                TraceHelper.TraceCostMsg("加载供需关系所需时间：", stime, DateTime.Now);

                stime = DateTime.Now;
                ProductAdviceList = _ProductAdviceDao.GetProductAdvices(ids);
                TraceHelper.TraceCostMsg("加载生产建议所需时间：", stime, DateTime.Now);

                stime = DateTime.Now;
                PurchaseAdviceList = _PurchaseAdviceDao.GetPurchaseAdvices(ids);
                TraceHelper.TraceCostMsg("加载采购建议所需时间：", stime, DateTime.Now);
            }
            catch
            {
                // Any exception from any of the loads is replaced by this localized validation
                // exception, so the caller sees the same message whichever query failed.
                throw new Domain.Validation.ValidationException(("当前数据超过限定数量，请联系开发人员调整！").L10N());
            }
        }

        #endregion

        #region 转换数据

        /// <summary>
        /// Order matters: reports fill DicReportId, which every other conversion reads; supplies
        /// must precede demands, whose SourceSupplyId is looked up in DicSupplyId; demands must
        /// precede demand details; and supplies and demand details must both precede relations.
        /// With no reports, nothing is converted and SaveData also returns at once.
        /// </summary>
        public virtual void TransformData()
        {
            if (ReportList.IsNullOrEmpty())
            {
                return;
            }

            var stime = DateTime.Now;
            TransformReports();
            TraceHelper.TraceCostMsg("转换分析报告所需时间：", stime, DateTime.Now);
            stime = DateTime.Now;
            TransformSupplys();
            TraceHelper.TraceCostMsg("转换供应物料所需时间：", stime, DateTime.Now);
            stime = DateTime.Now;
            TransformDemands();
            TraceHelper.TraceCostMsg("转换需求物料所需时间：", stime, DateTime.Now);
            stime = DateTime.Now;
            TransformDemandDetails();
            TraceHelper.TraceCostMsg("转换需求物料明细所需时间：", stime, DateTime.Now);
            stime = DateTime.Now;
            TransformRelations();
            TraceHelper.TraceCostMsg("转换供需关系所需时间：", stime, DateTime.Now);
            stime = DateTime.Now;
            TransformProductAdvices();
            TraceHelper.TraceCostMsg("转换生产建议所需时间：", stime, DateTime.Now);
            stime = DateTime.Now;
            TransformPurchaseAdvices();
            TraceHelper.TraceCostMsg("转换采购建议所需时间：", stime, DateTime.Now);
        }

        /// <summary>
        /// Stores only the first mapping for an old id. If a source list holds the same id twice,
        /// both rows still get history copies, but every later reference resolves to the first
        /// copy's id.
        /// </summary>
        protected virtual void SetNewId(Dictionary<double, double> dicTmpId, double oldId, double newId)
        {
            if (!dicTmpId.ContainsKey(oldId))
            {
                dicTmpId[oldId] = newId;
            }
        }

        /// <summary>
        /// Returns 0, the default of double, when the old id was never mapped. For example, a
        /// supply whose MrpAssignReportId is not among the converted reports gets a HistoryReportId
        /// of 0 rather than an error.
        /// </summary>
        protected virtual double GetNewId(Dictionary<double, double> dicTmpId, double oldId)
        {
            double newId = 0;
            dicTmpId.TryGetValue(oldId, out newId);

            return newId;
        }

        /// <summary>
        /// Builds one history report for each live report and records its new id, so child rows can
        /// point at the history report instead of the live one.
        /// </summary>
        protected virtual void TransformReports()
        {
            foreach (MrpAssignReport report in ReportList)
            {
                MrpAssignHistoryReport hisReport = new MrpAssignHistoryReport();
                hisReport.GenerateId();

                // Must run after GenerateId, since it records hisReport.Id as the new id for
                // report.Id.
                SetNewId(DicReportId, report.Id, hisReport.Id);

                // The version number is the project type's label followed by the assign time in
                // the ToLongFormat4 format, so two reports of the same type and time get the same
                // version text.
                hisReport.VersionNo = report.ProjectType.ToLabel() + report.AssignTime.ToLongFormat4();
                hisReport.AssignName = report.AssignName;
                hisReport.AssignTime = report.AssignTime;
                hisReport.AssignEndTime = report.AssignEndTime;
                hisReport.IsSyncData = report.IsSyncData;
                hisReport.DemandOrderQty = report.DemandOrderQty;
                hisReport.KittingOrderQty = report.KittingOrderQty;
                hisReport.KittingRate = report.KittingRate;
                hisReport.ProductAdviceQty = report.ProductAdviceQty;
                hisReport.PurchaseAdviceQty = report.PurchaseAdviceQty;
                hisReport.Remark = report.Remark;
                // Keeps the live report id; SaveData uses these values to find and replace history
                // saved earlier from the same reports.
                hisReport.OriginalReportId = report.Id;
                // Creation fields record the user running the snapshot and the current time, while
                // the update fields just below are carried over from the live report.
                hisReport.CreateBy = AppRuntime.IdentityId;
                hisReport.CreateDate = DateTime.Now;
                hisReport.UpdateBy = report.UpdateBy;
                hisReport.UpdateDate = report.UpdateDate;
                hisReport.ProjectType = report.ProjectType;
                hisReport.MrpAssignProjectId = report.MrpAssignProjectId;

                hisReportList.Add(hisReport);
            }
        }

        /// <summary>
        /// Runs before TransformDemands so that DicSupplyId is complete when demands look up their
        /// source supply.
        /// </summary>
        protected virtual void TransformSupplys()
        {
            foreach (MrpAssignSupply supply in SupplyList)
            {
                MrpAssignHistorySupply hisSupply = new MrpAssignHistorySupply();               
                hisSupply.Id = GenerateIdHelper.GetNewId<MrpAssignHistorySupply>();

                // Each supply is mapped so relations and demands can later be pointed at its
                // history copy.
                SetNewId(DicSupplyId, supply.Id, hisSupply.Id);

                hisSupply.SupplyOrderCode = supply.SupplyOrderCode;
                hisSupply.SupplyLineNo = supply.SupplyLineNo;
                hisSupply.SpecialNo = supply.SpecialNo;
                hisSupply.ItemExtProp = supply.ItemExtProp;
                hisSupply.ItemExtPropName = supply.ItemExtPropName;
                hisSupply.ExpectedDeliveryDate = supply.ExpectedDeliveryDate;
                hisSupply.RequireDelivery = supply.RequireDelivery;
                hisSupply.PurchaseAdvance = supply.PurchaseAdvance;
                hisSupply.PurchaseDate = supply.PurchaseDate;
                hisSupply.ArrivalDate = supply.ArrivalDate;
                hisSupply.AvailableQty = supply.AvailableQty;
                hisSupply.CreateBy = AppRuntime.IdentityId;
                hisSupply.CreateDate = DateTime.Now;
                hisSupply.WarehouseId = supply.WarehouseId;
                hisSupply.WorkShopId = supply.WorkShopId;

                // Depends on TransformReports having run; an unmapped report id gives 0.
                hisSupply.HistoryReportId = GetNewId(DicReportId, supply.MrpAssignReportId);

                hisSupply.SupplierId = supply.SupplierId;
                hisSupply.ItemId = supply.ItemId;
                hisSupply.SupplySourceType = supply.SupplySourceType;

                hisSupplyList.Add(hisSupply);
            }
        }

        /// <summary>
        /// Converts demands and maps their ids, which TransformDemandDetails then uses to attach
        /// details to the history demand.
        /// </summary>
        protected virtual void TransformDemands()
        {
            foreach (MrpAssignDemand demand in DemandList)
            {
                MrpAssignHistoryDemand hisDemand = new MrpAssignHistoryDemand();
                hisDemand.Id = GenerateIdHelper.GetNewId<MrpAssignHistoryDemand>();

                SetNewId(DicDemandId, demand.Id, hisDemand.Id);

                hisDemand.KittingQty = demand.KittingQty;
                hisDemand.ExpectKittingDate = demand.ExpectKittingDate;
                hisDemand.SaleOrderCode = demand.SaleOrderCode;
                hisDemand.ProductOrderCode = demand.ProductOrderCode;
                hisDemand.AboveOrderCode = demand.AboveOrderCode;
                hisDemand.TopOrderCode = demand.TopOrderCode;
                hisDemand.ProcessOrderCode = demand.ProcessOrderCode;
                hisDemand.WoNo = demand.WoNo;
                hisDemand.PlanCode = demand.PlanCode;
                hisDemand.PlanTaskDetailId = demand.PlanTaskDetailId;
                hisDemand.ItemExtProp = demand.ItemExtProp;
                hisDemand.ItemExtPropName = demand.ItemExtPropName;
                hisDemand.RequireDate = demand.RequireDate;
                hisDemand.RequireDelivery = demand.RequireDelivery;
                hisDemand.DemandQty = demand.DemandQty;
                hisDemand.ProductAdvance = demand.ProductAdvance;
                // A null source supply is not looked up and stays at the new entity's default; a
                // non-null id missing from DicSupplyId becomes 0.
                if (demand.SourceSupplyId != null)
                    hisDemand.SourceSupplyId = GetNewId(DicSupplyId, demand.SourceSupplyId.Value);
                hisDemand.CreateBy = AppRuntime.IdentityId;
                hisDemand.CreateDate = DateTime.Now;
                hisDemand.KittingState = demand.KittingState;
                hisDemand.DemandSourceType = demand.DemandSourceType;
                hisDemand.ReleaseStatus = demand.ReleaseStatus;
                // Each history demand gets two parents resolved through the maps: the report here
                // and, above, optionally the source supply.
                hisDemand.HistoryReportId = GetNewId(DicReportId, demand.MrpAssignReportId);
                hisDemand.ItemId = demand.ItemId;

                hisDemandList.Add(hisDemand);
            }
        }

        /// <summary>
        /// Each detail is mapped in DicDemandDetailId, which TransformRelations needs to link
        /// relations to the detail's history copy.
        /// </summary>
        protected virtual void TransformDemandDetails()
        {
            foreach (MrpAssignDemandDetail demandDetail in DemandDetailList)
            {
                MrpAssignHistoryDemandDetail hisReport = new MrpAssignHistoryDemandDetail();
                hisReport.Id = GenerateIdHelper.GetNewId<MrpAssignHistoryDemandDetail>();

                SetNewId(DicDemandDetailId, demandDetail.Id, hisReport.Id);

                hisReport.KittingQty = demandDetail.KittingQty;
                hisReport.ItemExtProp = demandDetail.ItemExtProp;
                hisReport.ItemExtPropName = demandDetail.ItemExtPropName;
                hisReport.UnitQty = demandDetail.UnitQty;
                hisReport.DemandQty = demandDetail.DemandQty;
                hisReport.ExpectKittingDate = demandDetail.ExpectKittingDate;
                hisReport.ProcessTechOrderBomId = demandDetail.ProcessTechOrderBomId;
                hisReport.CreateBy = AppRuntime.IdentityId;
                hisReport.CreateDate = DateTime.Now;
                hisReport.KittingState = demandDetail.KittingState;
                hisReport.ItemId = demandDetail.ItemId;

                hisReport.HistoryReportId = GetNewId(DicReportId, demandDetail.MrpAssignReportId);

                hisReport.IsAffectKitting = demandDetail.IsAffectKitting;
                // Resolved through DicDemandId, so TransformDemands must already have run; a
                // detail whose demand was not loaded gets 0.
                hisReport.HistoryDemandId = GetNewId(DicDemandId, demandDetail.MrpAssignDemandId);

                hisDemandDetailList.Add(hisReport);
            }
        }

        /// <summary>
        /// Relations are not mapped themselves, since nothing converted later refers to them; each
        /// one needs three lookups, to the supply, demand detail and report maps.
        /// </summary>
        protected virtual void TransformRelations()
        {
            foreach (MrpSupplyDemandRelation relation in RelationList)
            {
                MrpSupplyDemandHistoryRelation hisReport = new MrpSupplyDemandHistoryRelation();
                hisReport.Id = GenerateIdHelper.GetNewId<MrpSupplyDemandHistoryRelation>();

                hisReport.Fixed = relation.Fixed;
                hisReport.ExecuteNo = relation.ExecuteNo;
                hisReport.SupplyDate = relation.SupplyDate;
                hisReport.SupplyQty = relation.SupplyQty;
                hisReport.DemandQty = relation.DemandQty;
                hisReport.AssignBasis = relation.AssignBasis;
                hisReport.CurAvailableQty = relation.CurAvailableQty;
                hisReport.CreateBy = AppRuntime.IdentityId;
                hisReport.CreateDate = DateTime.Now;

                // Both this lookup and the next depend on the supply and detail conversions having
                // run first; a missing key gives 0.
                hisReport.HistorySupplyId = GetNewId(DicSupplyId, relation.MrpAssignSupplyId);

                hisReport.HistoryDemandDetailId = GetNewId(DicDemandDetailId, relation.MrpAssignDemandDetailId);

                hisReport.HistoryReportId = GetNewId(DicReportId, relation.MrpAssignReportId);

                hisRelationList.Add(hisReport);
            }
        }

        /// <summary>
        /// Advices only refer to the report, so this conversion and the purchase one need only
        /// DicReportId.
        /// </summary>
        protected virtual void TransformProductAdvices()
        {
            foreach (ProductAdvice productAdvice in ProductAdviceList)
            {
                ProductHistoryAdvice productHistoryAdvice = new ProductHistoryAdvice();
                productHistoryAdvice.Id = GenerateIdHelper.GetNewId<ProductHistoryAdvice>();

                productHistoryAdvice.Code = productAdvice.Code;
                productHistoryAdvice.SaleOrder = productAdvice.SaleOrder;
                productHistoryAdvice.ItemExtProp = productAdvice.ItemExtProp;
                productHistoryAdvice.ItemExtPropName = productAdvice.ItemExtPropName;
                productHistoryAdvice.DemandQty = productAdvice.DemandQty;
                productHistoryAdvice.RawMaterialDate = productAdvice.RawMaterialDate;
                productHistoryAdvice.RequireDelivery = productAdvice.RequireDelivery;
                productHistoryAdvice.PromiseDelivery = productAdvice.PromiseDelivery;
                productHistoryAdvice.ProduceLeadTime = productAdvice.ProduceLeadTime;
                productHistoryAdvice.TopOrderCode = productAdvice.TopOrderCode;
                productHistoryAdvice.UpperOrderCode = productAdvice.UpperOrderCode;
                productHistoryAdvice.LowerOrderCode = productAdvice.LowerOrderCode;

                // The advice's ReportId is the live report id, resolved to the history report id
                // here.
                productHistoryAdvice.ReportId = GetNewId(DicReportId, productAdvice.ReportId);

                productHistoryAdvice.CreateBy = AppRuntime.IdentityId;
                productHistoryAdvice.CreateDate = DateTime.Now;
                productHistoryAdvice.ProjectType = productAdvice.ProjectType;
                // The source value comes from the live advice's DemandType and is stored under a
                // differently named history field.
                productHistoryAdvice.DemandSourceType = productAdvice.DemandType;
                productHistoryAdvice.CustomerId = productAdvice.CustomerId;
                productHistoryAdvice.ItemId = productAdvice.ItemId;
                productHistoryAdvice.CreateType = productAdvice.CreateType;
                productHistoryAdvice.ProductBomId = productAdvice.ProductBomId;

                hisProductAdviceList.Add(productHistoryAdvice);
            }
        }

        /// <summary>
        /// Same pattern as product advices: a new id, copied fields, and a report id translated
        /// through DicReportId.
        /// </summary>
        protected virtual void TransformPurchaseAdvices()
        {
            foreach (PurchaseAdvice purchaseAdvice in PurchaseAdviceList)
            {
                PurchaseHistoryAdvice purchaseHistoryAdvice = new PurchaseHistoryAdvice();
                purchaseHistoryAdvice.Id = GenerateIdHelper.GetNewId<PurchaseHistoryAdvice>();

                purchaseHistoryAdvice.Code = purchaseAdvice.Code;
                purchaseHistoryAdvice.ItemExtProp = purchaseAdvice.ItemExtProp;
                purchaseHistoryAdvice.ItemExtPropName = purchaseAdvice.ItemExtPropName;
                purchaseHistoryAdvice.DemandQty = purchaseAdvice.DemandQty;
                purchaseHistoryAdvice.UnitName = purchaseAdvice.UnitName;
                purchaseHistoryAdvice.PurchaseLeadTime = purchaseAdvice.PurchaseLeadTime;
                purchaseHistoryAdvice.ProposedPrchsDate = purchaseAdvice.ProposedPrchsDate;
                purchaseHistoryAdvice.ProposedArrivalDate = purchaseAdvice.ProposedArrivalDate;
                purchaseHistoryAdvice.SaleOrder = purchaseAdvice.SaleOrder;
                purchaseHistoryAdvice.ProductOrderCode = purchaseAdvice.ProductOrderCode;

                // Advices loaded for a report not in DicReportId get ReportId 0.
                purchaseHistoryAdvice.ReportId = GetNewId(DicReportId, purchaseAdvice.ReportId);

                purchaseHistoryAdvice.CreateBy = AppRuntime.IdentityId;
                purchaseHistoryAdvice.CreateDate = DateTime.Now;
                purchaseHistoryAdvice.ProjectType = purchaseAdvice.ProjectType;
                purchaseHistoryAdvice.PurchaseSource = purchaseAdvice.PurchaseSource;
                purchaseHistoryAdvice.CreateType = purchaseAdvice.CreateType;
                purchaseHistoryAdvice.ItemId = purchaseAdvice.ItemId;
                purchaseHistoryAdvice.SupplierId = purchaseAdvice.SupplierId;

                hisPurchaseAdviceList.Add(purchaseHistoryAdvice);
            }
        }

        #endregion

        #region 保存数据

        /// <summary>
        /// Writes the converted rows. The deletes and all the inserts share one transaction scope,
        /// so a failure before Complete leaves the scope without completing it.
        /// </summary>
        public virtual void SaveData()
        {
            // Nothing to save when TransformData returned early or had no reports.
            if (hisReportList.IsNullOrEmpty())
            {
                return;
            }

            var stime = DateTime.Now;

            // These are live report ids, used to find history reports already made from the same
            // sources.
            var ids = hisReportList.Select(p => p.OriginalReportId).Distinct().ToList();

            // Looked up before the transaction opens; the deletes below use this list of history
            // report ids.
            var hisReportIds = _HistoryReportDao.GetHistoryReportIds(ids);
            using (var scope = DbAccesserFactory.TransactionScope(ApsCoreEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                //先删除
                if (hisReportIds.IsNotEmpty())
                {
                    // Rows that carry a history report id are removed before the history reports
                    // themselves, so a re-run for the same source reports replaces the older
                    // snapshot instead of adding a second one beside it.
                    DB.Delete<ProductHistoryAdvice>().Where(p => hisReportIds.Contains(p.ReportId)).Execute();
                    DB.Delete<PurchaseHistoryAdvice>().Where(p => hisReportIds.Contains(p.ReportId)).Execute();
                    DB.Delete<MrpSupplyDemandHistoryRelation>().Where(p => hisReportIds.Contains(p.HistoryReportId)).Execute();
                    DB.Delete<MrpAssignHistorySupply>().Where(p => hisReportIds.Contains(p.HistoryReportId)).Execute();
                    DB.Delete<MrpAssignHistoryDemandDetail>().Where(p => hisReportIds.Contains(p.HistoryReportId)).Execute();
                    DB.Delete<MrpAssignHistoryDemand>().Where(p => hisReportIds.Contains(p.HistoryReportId)).Execute();
                    // History reports go last, after every row type that refers to them has been
                    // removed.
                    DB.Delete<MrpAssignHistoryReport>().Where(p => hisReportIds.Contains(p.Id)).Execute();
                }

                // Inserts parents before children: reports, then demands, demand details,
                // supplies, relations, and the two advice lists. Each list is saved only when it
                // has rows.
                if (hisReportList.Any())
                    _CommonController.BatchInsertSave(hisReportList, false);

                TraceHelper.TraceCostMsg("插入分析报告所需时间：", stime, DateTime.Now);
                stime = DateTime.Now;

                if (hisDemandList.Any())
                    _CommonController.BatchInsertSave(hisDemandList, false);
                TraceHelper.TraceCostMsg("插入需求物料所需时间：", stime, DateTime.Now);
                stime = DateTime.Now;

                if (hisDemandDetailList.Any())
                    _CommonController.BatchInsertSave(hisDemandDetailList, false);
                TraceHelper.TraceCostMsg("插入需求物料明细所需时间：", stime, DateTime.Now);
                stime = DateTime.Now;

                if (hisSupplyList.Any())
                    _CommonController.BatchInsertSave(hisSupplyList, false);
                TraceHelper.TraceCostMsg("插入供应物料所需时间：", stime, DateTime.Now);
                stime = DateTime.Now;

                if (hisRelationList.Any())
                    _CommonController.BatchInsertSave(hisRelationList, false);
                TraceHelper.TraceCostMsg("插入供需关系所需时间：", stime, DateTime.Now);
                stime = DateTime.Now;

                if (hisProductAdviceList.Any())
                    _CommonController.BatchInsertSave(hisProductAdviceList, false);
                TraceHelper.TraceCostMsg("插入生产建议所需时间：", stime, DateTime.Now);
                stime = DateTime.Now;

                if (hisPurchaseAdviceList.Any())
                    _CommonController.BatchInsertSave(hisPurchaseAdviceList, false);
                TraceHelper.TraceCostMsg("插入采购建议所需时间：", stime, DateTime.Now);

                // Completes the scope only after every insert has returned; an exception from any
                // delete or insert skips this call.
                scope.Complete();
            }
        }

        #endregion
    }
}
