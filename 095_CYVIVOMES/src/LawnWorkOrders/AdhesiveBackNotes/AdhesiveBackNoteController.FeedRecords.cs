/*
 * Records labelled material fed against a production note and work order, and dispatches material
 * deduction by item feed rule. Each feed runs in one MES transaction. It touches the note's
 * UpdateDate and rejects a label already fed as Picking. It then finds or creates the
 * ProductFeedRecord header for the note, work order number and component, adding the label
 * quantity to it, and saves a FeedRecordDetail line for the label. The two
 * GenerateProductFeedRecord overloads differ only in the check state given to a newly created
 * header. BuckleMaterial resolves the item's quality-category feed rule and hands off to the
 * loading-collection or system-calculation deduction.
 */
using CYVIVO;
using CYVIVO.CSM.Customers;
using CYVIVO.Core.Barcodes;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.Fixtures;
using CYVIVO.Items;
using CYVIVO.Items.Items;
using CYVIVO.MES;
using CYVIVO.MES.ItemCateFeedRules;
using CYVIVO.MES.LoadingCollections.Datas;
using CYVIVO.MES.ProductFeedRecords;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.Resources;
using CYVIVO.Utils;
using CYVIVO.WMS;
using CYVIVO.WMS.INV;
using CYVIVO.WMS.Receipt;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.MES.LawnWorkOrders.AdhesiveBackNotes;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Shipment;
using CYVIVO.WMS.Inspections;
using CYVIVO.MES.LoadingCollections;
using CYVIVO.MES.LawnWorkOrders;

namespace CYVIVO.MES.LawnWorkOrders.AdhesiveBackNotes
{
    /// <summary>
    /// 注胶工单期末核对/生产通知单
    /// </summary>
    public partial class AdhesiveBackNoteController : DomainController
    {
        #region 官烟
        /// <summary>
        /// 数量未维护时，统计BOM需求数量
        /// </summary>
        /// <param name="productionNote"></param>
        /// <param name="wo"></param>
        /// <param name="labelData"></param>
        private void GenerateProductFeedRecord(ProductionNote productionNote, WorkOrder wo, LabelData labelData)
        {
            // All writes below share one MES transaction. Any ValidationException thrown before
            // Complete leaves nothing committed, including the UpdateDate change made first.
            using (var trans = DbAccesserFactory.TransactionScope(DistributeDb.MES))
            {
                DB.Update<ProductionNote>()
                    .Where(p => p.Id == productionNote.Id)
                    .Set(p => p.UpdateDate, DateTime.Now)
                    .Execute();

                // A label may be fed only once. Any existing Picking detail with the same label
                // number, on any production note, blocks the feed. View properties are
                // eager-loaded so the detail's ProductNo can go into the error text.
                var feedRecordDetail = this.Query<FeedRecordDetail>()
                      .Where(p => p.LabelNo == labelData.LabelNo && p.BusinessType == BusinessTypeEnum.Picking)
                      .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                if (feedRecordDetail != null)
                    throw new ValidationException("标签" + labelData.LabelNo + "已在通知单" + feedRecordDetail.ProductNo + "上存在上料记录，不允许重复上料，请核对后再操作".L10N());

                //生成投料记录明细
                var productFeedRecord = this.Query<ProductFeedRecord>()
                    .Where(p => p.ProductionNoteId == productionNote.Id && p.WorkOrder.No == wo.No && p.ComponentId == labelData.ItemId)
                    .FirstOrDefault();
                // Headers are keyed by note, work order number (not Id) and component. A second
                // label of the same component on the same note and work order adds to the existing
                // header instead of creating another.
                if (null == productFeedRecord)
                {
                    //获取需求数量
                    var needQty = wo.BomList.Where(x => x.ComponentId == labelData.ItemId)?.FirstOrDefault()?.RequireQty ?? 0;
                    // A zero here means either the item is not in the work order BOM or its
                    // requirement is zero. Both cases stop the feed and roll back.
                    if (needQty == 0)
                        throw new ValidationException(("工单需求数量为0或标签物料不在BOM中。").L10nFormat());
                    //创建表头
                    productFeedRecord = new ProductFeedRecord()
                    {
                        ContractNo = productionNote.ContractNo,
                        ProductionNoteId = productionNote.Id,
                        WorkOrderId = wo.Id,
                        ComponentId = labelData.ItemId,

                        NeedQty = needQty,//需求数量=工单BOM的需求数量
                        FeedQty = labelData.Qty,//投料数量=标签数量
                        TrueFeedQty = labelData.Qty,//实际数量=标签数量
                        CheckState = CheckStateEnum.WaitCheck,//审核状态
                        DataSource = DataSourceEnum.LoadingCollection,//数据源
                        PostingDate = DateTime.Now,
                    };
                    // The Id is generated before saving so the detail built below can point to
                    // this header through ProductFeedRecordId.
                    productFeedRecord.GenerateId();
                    this.Save(productFeedRecord);
                }
                else
                {
                    // The increment is evaluated in the update itself rather than from the loaded
                    // values. For example, FeedQty 50 plus a 20 label becomes 70. NeedQty,
                    // CheckState and PostingDate keep the values set when the header was created.
                    DB.Update<ProductFeedRecord>()
                   .Where(p => p.Id == productFeedRecord.Id)
                   .Set(p => p.FeedQty, p => p.FeedQty + labelData.Qty)
                   .Set(p => p.TrueFeedQty, p => p.TrueFeedQty + labelData.Qty)
                   .Execute();
                }

                //生成表身信息
                var item = this.Query<Item>().Where(p => p.Id == labelData.ItemId).FirstOrDefault();
                // If the item is not found, or its Curvature is null or differs from the compared
                // literal, the detail gets BatchCurvature.CurledSilk. Only an exact match gives
                // straightFiber.
                var Curvature = item?.Curvature;//卷曲度
                // ColorMasterBatch is copied from the item label when one exists for this label
                // number, otherwise it stays null.
                var itemLabel = this.Query<ItemLabel>().Where(p => p.Label == labelData.LabelNo).FirstOrDefault();//货厂色母粒
                var feedRecordDetails = new FeedRecordDetail()
                {
                    LabelNo = labelData.LabelNo,
                    BusinessType = BusinessTypeEnum.Picking,
                    ProductId = labelData.ItemId,
                    LotNo = labelData.LotNo,
                    ProductLot = labelData.ProductLot,
                    Qty = labelData.Qty,
                    ProductFeedRecordId = productFeedRecord.Id,
                    BatchCurvature = Curvature == "直丝" ? BatchCurvature.straightFiber : BatchCurvature.CurledSilk,
                    ColorMasterBatch = itemLabel?.ColorMasterBatch
                };
                // Once committed, this detail is what the duplicate-label check finds on any later
                // scan of the same label.
                this.Save(feedRecordDetails);
                // Without Complete, disposing the scope rolls back the note update, the header
                // changes and this detail.
                trans.Complete();
            }

        }
        /// <summary>
        /// 数量维护时
        /// </summary>
        /// <param name="productionNote"></param>
        /// <param name="wo"></param>
        /// <param name="labelData"></param>
        private void GenerateProductFeedRecord(ProductionNote productionNote, WorkOrder wo, LabelData labelData, CheckStateEnum CheckState)
        {
            // Same steps and rollback behaviour as the overload without a check state. The only
            // difference is that a new header takes the caller's CheckState instead of WaitCheck.
            using (var trans = DbAccesserFactory.TransactionScope(DistributeDb.MES))
            {
                DB.Update<ProductionNote>()
                    .Where(p => p.Id == productionNote.Id)
                    .Set(p => p.UpdateDate, DateTime.Now)
                    .Execute();

                var feedRecordDetail = this.Query<FeedRecordDetail>()
                      .Where(p => p.LabelNo == labelData.LabelNo && p.BusinessType == BusinessTypeEnum.Picking)
                      .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                if (feedRecordDetail != null)
                    throw new ValidationException("标签" + labelData.LabelNo + "已在通知单" + feedRecordDetail.ProductNo + "上存在上料记录，不允许重复上料，请核对后再操作".L10N());

                //生成投料记录明细
                var productFeedRecord = this.Query<ProductFeedRecord>()
                    .Where(p => p.ProductionNoteId == productionNote.Id && p.WorkOrder.No == wo.No && p.ComponentId == labelData.ItemId)
                    .FirstOrDefault();
                // The caller's CheckState applies only when a header is created here. An existing
                // header keeps its current check state, because the update in the else branch
                // changes only the quantities.
                if (null == productFeedRecord)
                {
                    //获取需求数量
                    var needQty = wo.BomList.Where(x => x.ComponentId == labelData.ItemId)?.FirstOrDefault()?.RequireQty ?? 0;
                    if (needQty == 0)
                        throw new ValidationException(("工单需求数量为0或标签物料不在BOM中。").L10nFormat());
                    //创建表头
                    productFeedRecord = new ProductFeedRecord()
                    {
                        ContractNo = productionNote.ContractNo,
                        ProductionNoteId = productionNote.Id,
                        WorkOrderId = wo.Id,
                        ComponentId = labelData.ItemId,

                        NeedQty = needQty,//需求数量=工单BOM的需求数量
                        FeedQty = labelData.Qty,//投料数量=标签数量
                        TrueFeedQty = labelData.Qty,//实际数量=标签数量
                        CheckState = CheckState,//审核状态
                        DataSource = DataSourceEnum.LoadingCollection,//数据源
                        PostingDate = DateTime.Now,
                    };
                    productFeedRecord.GenerateId();
                    this.Save(productFeedRecord);
                }
                else
                {
                    // Adds the label quantity to FeedQty and TrueFeedQty in the database. The
                    // CheckState argument is not applied on this path.
                    DB.Update<ProductFeedRecord>()
                   .Where(p => p.Id == productFeedRecord.Id)
                   .Set(p => p.FeedQty, p => p.FeedQty + labelData.Qty)
                   .Set(p => p.TrueFeedQty, p => p.TrueFeedQty + labelData.Qty)
                   .Execute();
                }

                //生成表身信息
                var item = this.Query<Item>().Where(p => p.Id == labelData.ItemId).FirstOrDefault();
                // A missing item or a curvature other than the compared literal yields CurledSilk
                // for the detail.
                var Curvature = item?.Curvature;//卷曲度
                var itemLabel = this.Query<ItemLabel>().Where(p => p.Label == labelData.LabelNo).FirstOrDefault();//货厂色母粒
                var feedRecordDetails = new FeedRecordDetail()
                {
                    LabelNo = labelData.LabelNo,
                    BusinessType = BusinessTypeEnum.Picking,
                    ProductId = labelData.ItemId,
                    LotNo = labelData.LotNo,
                    ProductLot = labelData.ProductLot,
                    Qty = labelData.Qty,
                    ProductFeedRecordId = productFeedRecord.Id,
                    BatchCurvature = Curvature == "直丝" ? BatchCurvature.straightFiber : BatchCurvature.CurledSilk,
                    ColorMasterBatch = itemLabel?.ColorMasterBatch
                };
                // The saved Picking detail makes later feeds of this label fail the duplicate
                // check.
                this.Save(feedRecordDetails);
                // Commits every write in the scope together. An exception before this point
                // discards them all.
                trans.Complete();
            }
        }
        #endregion


        #region 绒丝加工-上料
        /// <summary>
        /// 扣料
        /// </summary>
        /// <param name="item"></param>
        /// <param name="qty"></param>
        /// <param name="silkWOProdNote"></param>
        /// <param name="productionNote"></param>
        /// <param name="barcode"></param>
        private void BuckleMaterial(Item item, decimal qty, SilkWOProdNote silkWOProdNote, ProductionNote productionNote, string barcode = null)
        {
            //获取质量类别工单投料规则-质量类别-采集方式
            var itemCateFeedRule = AppRuntime.Service.Resolve<ItemCateFeedRuleController>().GetItemCateFeedRule(item.Id, CategoryType.QualityCategory);
            // Throws, quoting the item code, both when no quality-category rule is found and when
            // the rule has no acquisition method.
            if (itemCateFeedRule?.AcqMethod == null)
                throw new ValidationException("物料[{0}]没有维护物料分类投料规则-质量类别-采集方式。".L10nFormat(item.Code));
            // With the OnlyCheck method, the rule lookup itself is the whole check, and no
            // material is deducted.
            if (itemCateFeedRule.AcqMethod == AcqMethodEnum.OnlyCheck) return; //仅校验
            //扣减料
            if (itemCateFeedRule.MaterialDeduction == MaterialDeductionEnum.LoadingCollection)
                LoadingColBuckleMaterial(item, qty, silkWOProdNote, productionNote, barcode);//上料采集
            // The two deduction checks are independent ifs. A MaterialDeduction value matching
            // neither of them returns without deducting anything. The barcode is passed only to
            // the loading-collection path.
            if (itemCateFeedRule.MaterialDeduction == MaterialDeductionEnum.SystemCalculation)
                SystemCalcBuckleMaterial(item, qty, silkWOProdNote);//系统计算
        }
        #endregion
    }
}
