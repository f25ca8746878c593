/*
 * Creates, validates and looks up production lot (ProductLot) records that belong to production
 * notes, and copies a note's earliest lot and colour masterbatch back onto the note itself. New
 * lots come from three sources: rows submitted by a user, item labels or fed BOM materials during
 * production (UpdateProductLot), and inspection or colour-masterbatch requests. Generated lot
 * numbers are built as a first code, the database year modulo 100, a two-digit month and a
 * sequence number per year, product and first code. Each new lot also gets one ColorLot per colour
 * parsed from the product's Color text, with a serial number from a configured number rule. Most
 * creation paths also add a mixed-batch record through MixedBatchRecordController.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.Data;
using System.Data;
using CYVIVO.Services;
using CYVIVO.Domain.Validation;
using CYVIVO.Common.Configs;
using CYVIVO.Data.Transaction;
using CYVIVO.Core.Lib.Extent;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Common;
using CYVIVO.Core.Processs;
using CYVIVO.EventMessages;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Common.NumberRules;
using CYVIVO.Items;
using CYVIVO.Core.Enums;
using CYVIVO.MES.ProductionNotes.ProductLots.Configs;
using CYVIVO.MES.ProductionNotes.ProductLots.ViewModels;
using CYVIVO.WMS.INV.MixedBatch;
using CYVIVO.Core.Inspections;
using CYVIVO.Rbac.InvOrgs;
using CYVIVO.WMS.Common;
using CYVIVO.MES.ProductFeedRecords;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.MES.SilkWorkOrders.Datas;
namespace CYVIVO.MES.ProductionNotes.ProductLots
{   
	///<summary>
	///控制器ProductLotController。
	///</summary>
    public class ProductLotController : CYVIVO.DomainController
    {

        /// <summary>
        /// 保存批次
        /// </summary>
        /// <param name="productLotList"></param>
        public virtual void SaveProductLots(EntityList<ProductLot> productLotList)
        {
            // All rows are validated before the transaction opens, so one bad row rejects the
            // whole list and nothing is written. An empty list or a null list fails the first
            // check.
            if (productLotList == null || productLotList.Count <= 0)
                throw new ValidationException("保存的【批次列表】不能为空");


            // Each check runs over every row before the next check starts, so only the first
            // failing rule is reported. For example, a list where one row lacks ColorMother and
            // another lacks Lot reports only the ColorMother message.
            if (productLotList.Any(p => p.ColorMother.IsNullOrEmpty()))
                throw new ValidationException("【色母号】不能为空");
            if (productLotList.Any(p => p.Lot.IsNullOrEmpty()))
                throw new ValidationException("【生产批次】不能为空");
            if (productLotList.Any(p => p.OnhandLot.IsNullOrEmpty()))
                throw new ValidationException("【库存批次】不能为空");
            if (productLotList.Any(p => p.Year.HasValue == false))
                throw new ValidationException("【年度】不能为空");
            if (productLotList.Any(p => p.SeqNo.HasValue == false))
                throw new ValidationException("【流水号】不能为空");

            // The note lookup, mixed-batch records, the save and the write-back to the production
            // note share this one scope on the MES connection. Complete is called only inside the
            // branch that finds a lot for the first row's note.
            using (SingleTransactionScope ts = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                // Notes for all distinct ProductionNoteId values are loaded in one query, so the
                // sample-order check below can read them from memory instead of querying once per
                // row.
                var noteIds = productLotList.Select(p => p.ProductionNoteId).Distinct().ToList();
                var notes= this.Resolve<ProductionNoteController>().GetProductionNoteList(noteIds);
                foreach (var pl in productLotList)
                {
                    #region 约束
                    // For the HuanSe, QuSi and PenSeBanDao processes, the last three characters of
                    // Lot must equal SeqNo padded to three digits. For example, SeqNo 7 gives
                    // "007", which matches a Lot ending in "007" but rejects one ending in "070".
                    var primaryName = pl.ProductionNote.Process.PrimaryName;
                    if (primaryName == ProcessNameEnum.HuanSe
                        || primaryName == ProcessNameEnum.QuSi
                        || primaryName == ProcessNameEnum.PenSeBanDao
                        )
                    {
                        //生产批次\库存批次号=流水号，确认工序的生产批次无尾数时，生产批次要和流水号一致（不能保存成功）
                        var seqNo = pl.SeqNo.Value.ToString("D3");
                        // A Lot shorter than three characters makes Substring throw
                        // ArgumentOutOfRangeException here instead of the validation message.
                        var tempLot = pl.Lot.Substring(pl.Lot.Length - 3);
                        if (!tempLot.Equals(seqNo))
                            throw new ValidationException("生产批次号与流水号不一致");
                    }
                    if (pl.OnhandLot.IsNullOrEmpty())
                    {
                        pl.OnhandLot = this.Resolve<WorkOrderController>().GetWorkOrderLot(1).FirstOrDefault();
                    }
                    #endregion

                    #region 混批前操作
                    // When the row's note is a sample order (IsSampleOrderNew is 是) on the QuSi or
                    // PenSe process, Lot must start with "Y". This matches the "Y" first code that
                    // AddColorMother uses for the same case. After this check, each row gets a
                    // mixed-batch record with an empty mixed batch number, before any row is
                    // saved.
                    var notemodel = notes.Where(x => x.Id == pl.ProductionNoteId).FirstOrDefault();
                    if (notemodel != null &&
                        notemodel.IsSampleOrderNew == (YesNo?)YesNo.是 &&
                        (notemodel.PrimaryName == CYVIVO.Core.Processs.Enums.ProcessNameEnum.QuSi ||
                        notemodel.PrimaryName == CYVIVO.Core.Processs.Enums.ProcessNameEnum.PenSe))
                    {
                        if (pl.Lot.StartsWith("Y") == false)
                        {
                            throw new ValidationException(StringExtension.L10nFormat("{0}工序且为样品订单，生产批次必须是Y开头", notemodel.PrimaryName.ToLabel()));
                        }
                    }
                    
                    //添加混批记录
                    this.Resolve<MixedBatchRecordController>().AddMixedBatchRecord(pl.WorkOrder.ProductId, pl.WorkOrderId, pl.OnhandLot, pl.Lot,pl.ColorMother, "");
                    #endregion  
                }

                // The whole list is saved in one call, and only after every row has passed its
                // checks and received its mixed-batch record.
                RepositoryFactory.Save(productLotList);
                

                var firstRow = productLotList.FirstOrDefault();
                if(firstRow == null)
                    throw new ValidationException("【批次列表】为空");

                // Only the first row's note is written back. Rows in the list that belong to other
                // notes are saved but do not update their own notes here.
                var noteId = firstRow.ProductionNoteId;
                //回写生产批次
                var maxlot = this.Query<ProductLot>().Where(p => p.ProductionNoteId == noteId).OrderBy(p => p.Id).FirstOrDefault();
                 
                // maxlot is the note's lot with the smallest Id, because of the ascending order.
                // So the note keeps showing its earliest lot as ProductBatch even when later lots
                // are added. If no lot exists for the note, the note is not updated and Complete
                // is never reached.
                if (maxlot != null)
                {
                    var lot = maxlot.Lot;
                    if (lot.IsNullOrEmpty())
                        throw new ValidationException("【生产批次】不能为空");
                    var colorMother = maxlot.ColorMother;
                    if (colorMother.IsNullOrEmpty())
                        throw new ValidationException("【色母号】不能为空");

                    // The note is changed with a direct column update of ProductBatch and
                    // ColorMasterBatch. The ProductionNote entity is not loaded or saved.
                    IEntityUpdate update = DB.Update<ProductionNote>()
                                                .Set(p => p.ProductBatch, lot)
                                                .Set(p => p.ColorMasterBatch, colorMother)
                                                .Where(p => p.Id == noteId);
                    update.Execute();

                    // The scope is completed only after the rows are saved and the note update has
                    // executed.
                    ts.Complete();
                }
            }
        }


        /// <summary>
        /// 获取生产批次
        /// </summary>
        /// <param name="workOrderId"></param>
        /// <param name="onhandLot"></param>
        /// <param name="lot"></param>
        /// <param name="year"></param>
        /// <returns></returns>
        public virtual ProductLot GetProductLot(double workOrderId,string onhandLot, string lot,int year)
        {
            // Returns the lot that matches all four of work order, OnhandLot, Lot and Year
            // exactly. Returns null when none matches. If several match, the query has no
            // ordering, so which one is returned is not defined by the query.
            ProductLot productLot = this.Query<ProductLot>()
                                        .Where(p => p.WorkOrderId == workOrderId
                                            && p.OnhandLot == onhandLot
                                            && p.Lot == lot
                                            && p.Year == year)
                                        .FirstOrDefault();
            return productLot;
        }

        /// <summary>
        /// 更新批次信息
        /// </summary>
        /// <param name="productionNoteId"></param>
        /// <param name="itemLabelId"></param>
        /// <param name="workOrder"></param>
        /// <param name="primaryName"></param>
        public virtual void UpdateProductLot(double productionNoteId, double itemLabelId,WorkOrder workOrder, ProcessNameEnum? primaryName)
        {
            // Does nothing unless the item label exists and carries a ProductBatch. After that,
            // the work order product's MrpPerson code picks the path. For "B02", one lot is kept
            // per label batch. For "B04", "B06" or "B07", one lot is built from the batches of all
            // fed BOM materials. Any other code does nothing.
            var itemLabel = this.Query<ItemLabel>()
                    .Where(p => p.Id == itemLabelId)
                    .WithView()
                    .FirstOrDefault();
            if (itemLabel != null 
                && itemLabel.ProductBatch.IsNullOrEmpty()==false)
            {
                // The database server's time is used for the lot year, so all clients agree on the
                // year whatever their local clocks say.
                var dbtime = RepositoryFactory.Find<ItemLabel>().GetDbTime();
                List<string> itemTypeCodeList = new List<string>() { "B04", "B06", "B07" }; //物料类型的Code
                //根据产品物料属性MRP策划员 是否等于B02 判断： 成品 1、成品
                var mrpPersonn = workOrder.Product.MrpPerson.ToUpper();
                // The MrpPerson code is compared after ToUpper, so "b02" also takes this branch.
                if (mrpPersonn == "B02")
                {
                    var productBatch = itemLabel.ProductBatch;
                    var colorMasterBatch = itemLabel.ColorMasterBatch;
                    // Looks for an existing lot on this note with the same product and a Lot equal
                    // to the label's ProductBatch, newest by CreateDate first. A new lot is
                    // created only when none exists.
                    var productLot = this.Query<ProductLot>()
                        .Where(p => p.ProductId == workOrder.ProductId && p.Lot == productBatch && p.ProductionNoteId == productionNoteId)
                        .OrderByDescending(p=>p.CreateDate)
                        .FirstOrDefault();

                    if (productLot == null)
                    {
                        // The inventory organisation is looked up by the runtime's InvOrg code. A
                        // missing organisation stops the method before anything is created.
                        var invOrg = this.Query<InvOrg>().Where(p => p.Code.Equals(AppRuntime.InvOrg.Value)).FirstOrDefault();
                        if(invOrg == null)
                            throw new ValidationException(StringExtension.L10nFormat("库存组织[{0}]不存在", AppRuntime.InvOrg.Value));

                        // firstCode becomes "S" only for organisation code 1010. Every other code,
                        // 1610 included, gives "G".
                        string firstCode = "G";
                        if (invOrg.Code == 1610)
                        {
                            firstCode = "G";
                        }
                        if (invOrg.Code == 1010)
                        {
                            firstCode = "S";
                        }
                        int year = dbtime.Year;

                        // The new lot copies Lot and ColorMother straight from the item label
                        // instead of generating a number, so no SeqNo is set.
                        productLot = new ProductLot();
                        productLot.PersistenceStatus = Domain.PersistenceStatus.New;
                        productLot.GenerateId();
                        productLot.ProductionNoteId = productionNoteId;
                        productLot.ProductId = workOrder.ProductId;
                        productLot.WorkOrderId = workOrder.Id;
                        productLot.ColorMother = colorMasterBatch;
                        productLot.FirstCode = firstCode;
                        productLot.Lot = itemLabel.ProductBatch;
                        // MixedBatchNo starts from the label's MixedBatchNoRealy and is replaced
                        // below if a mixed-batch scheme is found.
                        productLot.MixedBatchNo = itemLabel.MixedBatchNoRealy;
                        // For PenSe, the stock lot is the label's MixedBatchNo. For every other
                        // process, it is the label's own Lot.
                        if (primaryName == ProcessNameEnum.PenSe)
                        {
                            productLot.OnhandLot = itemLabel.MixedBatchNo;
                        }
                        else
                        {
                            productLot.OnhandLot = itemLabel.Lot;
                        }
                        productLot.Year = year;
                        // SeqNo stays null, so this lot is skipped by the next-sequence queries in
                        // CreateProductLot, AddColorMother and CreateData, which all require SeqNo
                        // != null.
                        productLot.SeqNo = null;
                        productLot.SourceNo = null;
                        productLot.InspectionType = null;

                        // Only HuanSe lots record a WireDrawingLot. Here it is the first entry
                        // returned by GetWorkOrderLot(1).
                        if (primaryName == ProcessNameEnum.HuanSe)
                        {
                            var lastWireDrawingLot = this.Resolve<WorkOrderController>().GetWorkOrderLot(1).FirstOrDefault();
                                productLot.WireDrawingLot = lastWireDrawingLot;
                        }
                        #region 1、颜色批次 GetProductionNoteDetail
                        // If the product item is missing, or its Color is empty, the lot is saved
                        // without any ColorLot rows.
                        var item = this.Query<Item>().Where(p => p.Id == workOrder.ProductId).FirstOrDefault();
                        if (item != null)
                        {
                            var itemColor = item.Color;
                            if (!itemColor.IsNullOrEmpty())
                            {
                                // The 双色, 三色 and 四色 markers are removed, and the rest is split on
                                // '、' and '&'. For example, "双色红、蓝" becomes ["红", "蓝"]. Distinct
                                // drops repeated colours. Split keeps empty pieces, so a trailing
                                // separator yields an empty colour entry.
                                itemColor = itemColor.Replace("双色", "").Replace("三色", "").Replace("四色", "");
                                List<string> colorList = itemColor.Split(new char[] { '、', '&' }).Distinct().ToList();
                                if (colorList.Count > 0)
                                {
                                    foreach (var color in colorList)
                                    {
                                        ColorLot colorLot = new ColorLot();
                                        colorLot.Color = color;
                                        // Each colour takes its own serial number, so one lot with
                                        // three colours draws three numbers from the number rule.
                                        colorLot.SerialNo = GetColorLotSerialNo();
                                        productLot.ColorLotList.Add(colorLot);
                                    }
                                }
                            }
                        }
                        #endregion


                        //查找混批方案
                        var mixedBatchScheme = this.Query<ProductLot>()
                                        .Where(p => p.OnhandLot == itemLabel.MixedBatchNo)
                                        .OrderByDescending(p => p.CreateDate)
                                        .FirstOrDefault();
                        // The newest lot whose OnhandLot equals the label's MixedBatchNo supplies
                        // both MixedBatchNo and MixedBatchScheme. If no such lot exists, the
                        // values set above are kept.
                        if (mixedBatchScheme != null)
                        {
                            productLot.MixedBatchNo = mixedBatchScheme.MixedBatchNo;
                            productLot.MixedBatchScheme = mixedBatchScheme.MixedBatchScheme;

                        }

                        // The lot is saved before its mixed-batch record is added. The record uses
                        // the final MixedBatchNo, including one copied from a scheme.
                        RepositoryFactory.Save(productLot);

                        //添加混批记录
                        this.Resolve<MixedBatchRecordController>().AddMixedBatchRecord(productLot.ProductId, productLot.WorkOrderId, productLot.OnhandLot, productLot.Lot, productLot.ColorMother,productLot.MixedBatchNo);
                    }
                    else
                    {
                        // When the lot already exists, only PenSe changes it, and only to move
                        // OnhandLot to the label's current MixedBatchNo. No new mixed-batch record
                        // is added on this path.
                        if (primaryName == ProcessNameEnum.PenSe)
                        {
                            if (productLot.OnhandLot != itemLabel.MixedBatchNo)
                            {
                                productLot.OnhandLot = itemLabel.MixedBatchNo;
                                RepositoryFactory.Save(productLot);
                            }
                        }
                    }

                }
                else if (itemTypeCodeList.Contains(mrpPersonn))
                {
                    // Loads the work order's non-deleted BOM lines whose item has an MrpPerson
                    // matching marPerson. If there are none, the method ends without creating a
                    // lot.
                    string marPerson = "B%";
                    var  workOrderBomList = this.Query<WorkOrderBom>()
                        .Join<Item>((x, y) => x.ItemId == y.Id && x.WorkOrderId == workOrder.Id && y.MrpPerson.Contains(marPerson) && x.IsDelete == false)
                        .ToList();
                    if (workOrderBomList.Count > 0)
                    {
                        List<double> itemIdList = workOrderBomList.Select(p => p.ItemId).Distinct().ToList();

                        // A nullable copy of the ids is built because the feed-record filter
                        // compares it against the nullable ProductId.
                        List<double?> itemIds = new List<double?>();
                        foreach (var add in itemIdList)
                        {
                            itemIds.Add(add);
                        }

                        // The items are ordered by SpecificationModel. This order fixes the order
                        // of the parts in the joined batch and colour strings built below.
                        var itemList = this.Query<Item>().Where(p => itemIdList.Contains(p.Id)).OrderBy(p => p.SpecificationModel).ToList();

                        //工单所有BOM的
                        var FeedRecordList = this.Query<FeedRecordDetail>()
                            .Join<ProductFeedRecord>((x, y) => x.ProductFeedRecordId == y.Id && y.ProductionNoteId == productionNoteId && x.ProductId != null && x.ProductId > 0 && itemIds.Contains(x.ProductId))
                             .ToList();
                        // The feed records cover only this note and only the BOM items found
                        // above.
                        if (FeedRecordList.Count > 0)
                        {
                            //工单BOM的加工标签都上料过
                            bool allBomItemsFed = true;
                            // Every BOM line must have at least one feed record. If even one item
                            // has not been fed, no lot is built and the method returns quietly.
                            foreach (var loadItemBom in workOrderBomList)
                            {
                                var material = FeedRecordList.Where(p => p.ProductId == loadItemBom.ItemId).FirstOrDefault();
                                if (material == null)
                                {
                                    allBomItemsFed = false;
                                    break;
                                }
                            }
                            if (allBomItemsFed)
                            {
                                //标签号
                                var lableList = FeedRecordList.Select(p => p.LabelNo).ToList();
                                //物料标签对应的数据
                                var itemLabelList = this.Resolve<ItemLabelController>().GetItemLabelDatas(lableList).ToList();
                                //封装标签对应的数据
                                var paclableList = this.Resolve<PackingLabelExController>().GetPackingLabelDatas(lableList).ToList();
                                List<string> productBatchList = new List<string>();
                                List<string> colorMasterBatchList = new List<string>();

                                //工单BOM&筛选的物料进行比较
                                foreach (var itemData in itemList)
                                {
                                    // For each item, only its newest feed record by CreateDate is
                                    // used. So when one material was fed from several labels, the
                                    // last label supplies the batch and colour.
                                    var loadItemFeedRecord = FeedRecordList.Where(p => p.ProductId == itemData.Id).OrderByDescending(p => p.CreateDate).FirstOrDefault();
                                    if (loadItemFeedRecord != null)
                                    {
                                        //一个物料对应的多个标签获取最后一条生产批次与色母号（1）
                                        var labelNo = loadItemFeedRecord.LabelNo;
                                        // The label is looked up in the item label data first and
                                        // in the packing label data second. A label missing from
                                        // both, or missing a batch or a colour masterbatch,
                                        // throws.
                                        var loadItemLabel = itemLabelList.Where(p => p.Label == labelNo).FirstOrDefault();
                                        if (loadItemLabel != null)
                                        {
                                            if (loadItemLabel.ColorMasterBatch.IsNullOrEmpty())
                                                throw new ValidationException(StringExtension.L10nFormat("物料标签[{0}]的[色母号]为空", labelNo));
                                            if (loadItemLabel.ProductBatch.IsNullOrEmpty())
                                                throw new ValidationException(StringExtension.L10nFormat("物料标签[{0}]的[生产批次]为空", labelNo));

                                            // Batch and colour are added together, so position n
                                            // in both lists refers to the same material.
                                            productBatchList.Add(loadItemLabel.ProductBatch);
                                            colorMasterBatchList.Add(loadItemLabel.ColorMasterBatch);
                                        }
                                        else
                                        {
                                            //（2）取Label句柄的表
                                            PackingLabelEx loadPackingLabelex = paclableList.Where(p => p.No == labelNo).FirstOrDefault();
                                            if (loadPackingLabelex == null)
                                                throw new ValidationException(StringExtension.L10nFormat("标签[{0}]不存在", labelNo));
                                            if (loadPackingLabelex.ColorMasterBatch.IsNullOrEmpty())
                                                throw new ValidationException(StringExtension.L10nFormat("标签查询[{0}]的[色母号]为空", labelNo));
                                            if (loadPackingLabelex.ProductBatch.IsNullOrEmpty())
                                                throw new ValidationException(StringExtension.L10nFormat("标签查询[{0}]的[生产批次]为空", labelNo));

                                            productBatchList.Add(loadPackingLabelex.ProductBatch);
                                            colorMasterBatchList.Add(loadPackingLabelex.ColorMasterBatch);
                                        }
                                    }

                                }

                                // This block runs only when at least one material produced a batch
                                // and a colour.
                                if (productBatchList.Count > 0 && colorMasterBatchList.Count > 0)
                                {
                                    // Batches are joined with '+' and colours with '&', in
                                    // SpecificationModel order. For example, batches A1 and B2
                                    // with colours C1 and C2 give Lot "A1+B2" and ColorMother
                                    // "C1&C2".
                                    var productBatch = string.Join("+", productBatchList);
                                    var colorMasterBatch = string.Join("&", colorMasterBatchList);
                                    var invOrg = this.Query<InvOrg>().Where(p => p.Code.Equals(AppRuntime.InvOrg.Value)).FirstOrDefault();
                                    if (invOrg == null)
                                        throw new ValidationException(StringExtension.L10nFormat("库存组织[{0}]不存在", AppRuntime.InvOrg.Value));

                                    // As in the B02 branch, firstCode is "S" only for organisation
                                    // code 1010 and "G" for any other code.
                                    string firstCode = "G";
                                    if (invOrg.Code == 1610)
                                    {
                                        firstCode = "G";
                                    }
                                    if (invOrg.Code == 1010)
                                    {
                                        firstCode = "S";
                                    }
                                    int year = dbtime.Year;

                                    productBatch = null;
                                    productBatch = string.Join("+", productBatchList);

                                    // The lookup matches note, joined Lot, joined ColorMother,
                                    // year and first code. If a lot matches, nothing is created,
                                    // so feeding the same set of materials again does not create a
                                    // duplicate.
                                    var productLot = this.Query<ProductLot>()
                                                .Where(p => p.ProductionNoteId == productionNoteId && p.Lot == productBatch && p.ColorMother == colorMasterBatch && p.Year == year && p.FirstCode == firstCode)
                                                .FirstOrDefault();

                                    if (productLot == null)
                                    {

                                        var item = this.Query<Item>().Where(p => p.Id == workOrder.ProductId).FirstOrDefault();
                                        if (item == null)
                                            throw new ValidationException(StringExtension.L10nFormat("工单{0}]没有关联产品(产品Id[{1}])", workOrder.No, workOrder.ProductId));

                                        List<string> lotlist = new List<string>();
                                        // HuanSe requests work order lots of type 2, and every
                                        // other process requests type 1.
                                        var lottype = primaryName == ProcessNameEnum.HuanSe ?   2 : 1;
                                        lotlist = this.Resolve<WorkOrderController>().GetWorkOrderLot(lottype).ToList();

                                        var onhandLot = "";
                                        // If this work order already has a lot with the same
                                        // product, joined batch and colour, its OnhandLot is
                                        // reused. Otherwise the first lot from lotlist is used,
                                        // which is null when the list is empty.
                                        var preproductionlot = this.Query<ProductLot>()
                                               .Where(p => p.WorkOrderId == workOrder.Id&& p.ProductId == workOrder.ProductId && p.Lot == productBatch && p.ColorMother == colorMasterBatch)
                                               .FirstOrDefault();
                                        onhandLot = preproductionlot == null ? lotlist.FirstOrDefault() : preproductionlot.OnhandLot;
                                                                                

                                        productLot = new ProductLot();
                                        productLot.PersistenceStatus = Domain.PersistenceStatus.New;
                                        productLot.GenerateId();
                                        productLot.ProductionNoteId = productionNoteId;
                                        productLot.ProductId = workOrder.ProductId;
                                        productLot.WorkOrderId = workOrder.Id;
                                        productLot.ColorMother = colorMasterBatch;
                                        productLot.FirstCode = firstCode;
                                        productLot.Lot = productBatch;
                                        productLot.OnhandLot = onhandLot;
                                        productLot.Year = year;
                                        productLot.SeqNo = null;
                                        productLot.SourceNo = null;
                                        productLot.InspectionType = null;
                                        // For HuanSe, WireDrawingLot takes the last entry of
                                        // lotlist, while OnhandLot above took the first.
                                        if (primaryName == ProcessNameEnum.HuanSe)
                                            productLot.WireDrawingLot = lotlist.LastOrDefault();

                                        #region 颜色批次 GetProductionNoteDetail
                                        var itemColor = item.Color;
                                        if (!itemColor.IsNullOrEmpty())
                                        {
                                            itemColor = itemColor.Replace("双色", "").Replace("三色", "").Replace("四色", "");
                                            List<string> colorList = itemColor.Split(new char[] { '、', '&' }).Distinct().ToList();
                                            if (colorList.Count > 0)
                                            {
                                                foreach (var color in colorList)
                                                {
                                                    ColorLot colorLot = new ColorLot();
                                                    colorLot.Color = color;
                                                    colorLot.SerialNo = GetColorLotSerialNo();
                                                    productLot.ColorLotList.Add(colorLot);
                                                }
                                            }
                                        }
                                        #endregion

                                        //查找混批方案
                                        var mixedBatchScheme = this.Query<ProductLot>()
                                                        .Where(p => p.OnhandLot == itemLabel.MixedBatchNo)
                                                        .OrderByDescending(p => p.CreateDate)
                                                        .FirstOrDefault();
                                        // The scheme is searched by the item label's MixedBatchNo.
                                        // A lot found this way gives both its MixedBatchNo and its
                                        // MixedBatchScheme.
                                        if (mixedBatchScheme != null)
                                        {
                                            productLot.MixedBatchNo = mixedBatchScheme.MixedBatchNo;
                                            productLot.MixedBatchScheme = mixedBatchScheme.MixedBatchScheme;
                                        }
                                        else
                                        {
                                            // With no scheme, a new mixed batch number is
                                            // generated when a mixed-batch record already exists
                                            // for this product and OnhandLot, or when the process
                                            // is none of PenSeBanDao, QuSi and HuanSe. For those
                                            // three processes without an existing record,
                                            // MixedBatchNo stays unset.
                                            if (this.Resolve<MixedBatchRecordController>().IsMixedBatchRecordExist(workOrder.ProductId, onhandLot) 
                                                || (primaryName != ProcessNameEnum.PenSeBanDao
                                                && primaryName != ProcessNameEnum.QuSi
                                                && primaryName != ProcessNameEnum.HuanSe))
                                            {
                                                var mixedBatchNo = this.Resolve<GrassSilkMixedBatchController>().GetMixedBatchNo();
                                                productLot.MixedBatchNo = mixedBatchNo;
                                            }
                                        }

                                        // The lot is saved first, and then the mixed-batch record
                                        // is added with the MixedBatchNo chosen above, which may
                                        // be empty.
                                        RepositoryFactory.Save(productLot);

                                        //添加混批记录
                                        this.Resolve<MixedBatchRecordController>().AddMixedBatchRecord(productLot.ProductId, productLot.WorkOrderId, productLot.OnhandLot, productLot.Lot, productLot.ColorMother, productLot.MixedBatchNo);
                                    }


                                }

                            }
                        }
                    }
                }

            }
        }

        /// <summary>
        /// 按查询条件分页查询生产批次
        /// </summary>
        /// <param name="criteria">查询条件</param>
        public virtual EntityList<ProductLot> GetProductLots(ProductLotCriteria criteria)
        {
            // Each criterion that has a value adds one filter. Note number, colour mother, lot and
            // stock lot match by Contains. Ids and year match by equality, and process and machine
            // are read through the lot's production note.
            var query = Query<ProductLot>();
            if (criteria.WorkOrderId.HasValue) query.Where(p => p.WorkOrderId == criteria.WorkOrderId.Value);
            if (criteria.ProductId.HasValue) query.Where(p => p.ProductId == criteria.ProductId.Value);
            if (criteria.ProductionNoteNo.IsNotEmpty()) query.Where(p => p.ProductionNote.No.Contains(criteria.ProductionNoteNo));
            if (criteria.ProcessId.HasValue) query.Where(p => p.ProductionNote.ProcessId == criteria.ProcessId.Value);
            if (criteria.MachineId.HasValue) query.Where(p => p.ProductionNote.MachineId == criteria.MachineId.Value);
            if (criteria.ColorMother.IsNotEmpty()) query.Where(p => p.ColorMother.Contains(criteria.ColorMother));
            if (criteria.Lot.IsNotEmpty()) query.Where(p => p.Lot.Contains(criteria.Lot));
            if (criteria.OnhandLot.IsNotEmpty()) query.Where(p => p.OnhandLot.Contains(criteria.OnhandLot));
            if (criteria.Year.HasValue) query.Where(p => p.Year == criteria.Year.Value);
            // Sorting follows criteria.OrderInfoList, and paging follows criteria.PagingInfo. View
            // properties are eager-loaded for display.
            query.OrderBy(criteria.OrderInfoList);
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取生产批次列表
        /// </summary>
        /// <param name="productionNoteId"></param>
        /// <param name="key"></param>
        /// <param name="pageInfo"></param>
        /// <param name="eagerLoadOptions"></param>
        /// <returns></returns>
        public virtual EntityList<ProductLot> GetProductLots(double productionNoteId, string key = "", PagingInfo pageInfo = null, EagerLoadOptions eagerLoadOptions = null)
        {
            // Lists one note's lots. A non-empty key keeps rows whose ColorMother or Lot contains
            // it. Results are ordered by Id ascending, so the earliest lot comes first. The
            // eagerLoadOptions parameter is not used, because view properties are always loaded.
            IEntityQueryer<ProductLot> queryer = this.Query<ProductLot>().Where(p => p.ProductionNoteId == productionNoteId);

            if (!key.IsNullOrEmpty())
            {
                queryer.Where(p => p.ColorMother.Contains(key.ToFuzzyQuery()) || p.Lot.Contains(key.ToFuzzyQuery()));
            }

            return queryer.OrderBy(p => p.Id).ToList(pageInfo, new EagerLoadOptions().LoadWithViewProperty());
        }



        /// <summary>
        /// 获取生产批次列表
        /// </summary>
        /// <param name="productionNoteId"></param>
        /// <param name="key"></param>
        /// <param name="pageInfo"></param>
        /// <param name="eagerLoadOptions"></param>
        /// <returns></returns>
        public virtual EntityList<ProductLot> GetBanLiaoProductLotsFromCs(double productionNoteId, string key = "", PagingInfo pageInfo = null, EagerLoadOptions eagerLoadOptions = null)
        {
            // Same as the note-level lot list, but limited to lots flagged IsProduct.
            IEntityQueryer<ProductLot> queryer = this.Query<ProductLot>().Where(p => p.ProductionNoteId == productionNoteId && p.IsProduct ==true);

            if (!key.IsNullOrEmpty())
            {
                queryer.Where(p => p.ColorMother.Contains(key.ToFuzzyQuery()) || p.Lot.Contains(key.ToFuzzyQuery()));
            }

            return queryer.OrderBy(p => p.Id).ToList(pageInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取生产批次列表
        /// </summary>
        /// <param name="productionNoteId"></param>
        /// <param name="pagingInfo"></param>
        /// <returns></returns>
        public virtual EntityList<ProductLot> GetBanLiaoProductLotsFromCs(double productionNoteId, PagingInfo pagingInfo)
        {
            // Only IsProduct lots of the note are returned. The query sets no ordering, so the
            // order is whatever the data source returns.
            return this.Query<ProductLot>().Where(p => p.ProductionNoteId == productionNoteId && p.IsProduct == true).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取最新生产批次
        /// </summary>
        /// <param name="productionNoteId"></param>
        /// <returns></returns>
        public virtual ProductLot GetLastProduct(double productionNoteId)
        {
            // The lot with the highest Id is taken as the newest. Returns null when the note has
            // no lots.
            IEntityQueryer<ProductLot> queryer = this.Query<ProductLot>().Where(p => p.ProductionNoteId == productionNoteId);

            return queryer.OrderByDescending(p => p.Id).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        } 

        /// <summary>
        /// 获取最新生产批次
        /// </summary>
        /// <param name="productionNoteId"></param>
        /// <param name="lot"></param>
        /// <returns></returns>
        public virtual ProductLot GetLastProductByLot(double productionNoteId,string lot)
        {
            // Newest lot by highest Id, limited to the given Lot value on the note.
            IEntityQueryer<ProductLot> queryer = this.Query<ProductLot>().Where(p => p.ProductionNoteId == productionNoteId && p.Lot == lot);

            return queryer.OrderByDescending(p => p.Id).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual string CreateData(double productionNoteId, string colorMother, string lot, string sourceNo, string mixedBatchScheme, HostDirection? hostDirection = null, InspectionType? inspectionType = null, bool? NewBatch = null,string mixedBatchNo="")
        {
            // Acts only for the DiYiJianYanDan and KongChanJianYanDan inspection types on notes
            // whose process is HuanSe, QuSi or PenSeBanDao. Any other input returns without
            // changes. errorString is never reassigned, so the method returns null whenever it
            // does not throw.
            double noteId = productionNoteId;
            string errorString = null;

            #region 更新首检单的生产批次
            if (inspectionType == InspectionType.DiYiJianYanDan || inspectionType == InspectionType.KongChanJianYanDan)
            {
                var productionNote = this.Query<ProductionNote>().Where(p => p.Id == noteId).WithView().FirstOrDefault();
                if (productionNote != null)
                {
                    if (productionNote.PrimaryName == ProcessNameEnum.HuanSe
                        || productionNote.PrimaryName == ProcessNameEnum.QuSi
                        || productionNote.PrimaryName == ProcessNameEnum.PenSeBanDao)
                    {
                        if (inspectionType == InspectionType.DiYiJianYanDan)
                        {
                            // For DiYiJianYanDan, the lot created earlier for this source number
                            // must already exist. Only its ColorMother is replaced, and only when
                            // a non-empty colorMother is passed.
                            var productLot = this.Query<ProductLot>().Where(p => p.SourceNo == sourceNo && p.InspectionType == InspectionType.DiYiJianYanDan).FirstOrDefault();
                            if (productLot == null)
                                throw new ValidationException(StringExtension.L10nFormat("[首检]单[{0}]找不到对应的生产批次记录", sourceNo));

                            if (!colorMother.IsNullOrEmpty())
                            {
                                productLot.ColorMother = colorMother;
                                RepositoryFactory.Save(productLot);
                            }
                        }
                        else if (inspectionType == InspectionType.KongChanJianYanDan)
                        {
                            var oldLot = this.Query<ProductLot>().Where(p => p.SourceNo == sourceNo && p.InspectionType == InspectionType.KongChanJianYanDan).FirstOrDefault();
                            // For KongChanJianYanDan an existing lot is updated only when a colour
                            // masterbatch is passed; a new lot is created only when none exists yet.
                            if (oldLot != null && !colorMother.IsNullOrEmpty())
                            {
                                oldLot.MixedBatchScheme = mixedBatchScheme;
                                oldLot.ColorMother = colorMother;
                                RepositoryFactory.Save(oldLot);
                            }
                            else if (oldLot == null)
                            {
                                // The year and month come from database time, and the sequence is
                                // counted per year, product and first code.
                                var dbTimenow = RepositoryFactory.Find<ProductLot>().GetDbTime();
                                var workOrder = this.Resolve<ProductionNoteController>().GetWorkOrderBySilk(productionNoteId);
                                if (workOrder == null)
                                    throw new ValidationException(StringExtension.L10nFormat("没有找到通知单]的工单", productionNoteId));

                                var item = this.Query<Item>().Where(p => p.Id == workOrder.ProductId).FirstOrDefault();
                                if (item == null)
                                    throw new ValidationException(StringExtension.L10nFormat("没有找到Id[{0}]的物料", workOrder.ProductId));

                                var invOrg = this.Query<InvOrg>().Where(p => p.Code.Equals(AppRuntime.InvOrg.Value)).FirstOrDefault();
                                if (invOrg == null)
                                    throw new ValidationException(StringExtension.L10nFormat("库存组织[{0}]不存在", AppRuntime.InvOrg.Value));


                                // Here firstCode is "G" only for organisation code 1610, and every
                                // other code gives "S".
                                var firstCode = invOrg.Code == 1610 ? "G" : "S";
                                var year = dbTimenow.Year;

                                // The next sequence is the largest existing SeqNo plus one, or 1
                                // when no numbered lot exists. For example, a maximum of 41 gives
                                // 42. Lots saved with a null SeqNo are not counted.
                                var maxLot = this.Query<ProductLot>().Where(p => p.Year == year && p.ProductId == workOrder.ProductId && p.FirstCode == firstCode && p.SeqNo != null).OrderByDescending(p => p.SeqNo).FirstOrDefault();

                                var seqNo = 1;
                                if (maxLot != null && maxLot.SeqNo.HasValue)
                                {
                                    seqNo = maxLot.SeqNo.Value + 1;
                                }

                                // The month is padded to two digits and the sequence to three,
                                // while year % 100 is not padded. For example, month 9 with
                                // sequence 42 ends the lot in "09042". PadLeft never truncates, so
                                // sequence 1000 adds four digits.
                                var month = dbTimenow.Month.ToString().PadLeft(2, '0');
                                var seqNoString = seqNo.ToString().PadLeft(3, '0');
                                var productBatch = StringExtension.FormatArgs("{0}{1}{2}{3}", firstCode, year % 100, month, seqNoString);

                                // HuanSe uses work order lot type 2 and other processes use type
                                // 1. The first entry becomes OnhandLot, and for HuanSe the last
                                // entry becomes WireDrawingLot.
                                var lottype = productionNote.Process.PrimaryName == ProcessNameEnum.HuanSe ?2 : 1;
                                List<string> lotlist = this.Resolve<WorkOrderController>().GetWorkOrderLot(lottype).ToList();

                                var productLot = new ProductLot();
                                // IsMixed takes NewBatch as given, including null. SourceNo and
                                // InspectionType are stored so later calls can find this lot by
                                // source number.
                                productLot.IsMixed = NewBatch;
                                productLot.PersistenceStatus = Domain.PersistenceStatus.New;
                                productLot.GenerateId();
                                productLot.ProductionNoteId = productionNoteId;
                                productLot.ProductId = workOrder.ProductId;
                                productLot.WorkOrderId = workOrder.Id;
                                productLot.ColorMother = colorMother;
                                productLot.FirstCode = firstCode;
                                productLot.Lot = productBatch;
                                productLot.OnhandLot = lotlist.FirstOrDefault();
                                productLot.Year = year;
                                productLot.SeqNo = seqNo;

                                productLot.HostDirection = hostDirection;
                                productLot.SourceNo = sourceNo;
                                productLot.InspectionType = inspectionType;
                                productLot.MixedBatchScheme = mixedBatchScheme;
                                if (productionNote.Process.PrimaryName == ProcessNameEnum.HuanSe)
                                    productLot.WireDrawingLot = lotlist.LastOrDefault();
                                productLot.MixedBatchNo = mixedBatchNo;


                                #region 颜色批次 GetProductionNoteDetail
                                var itemColor = item.Color;
                                if (!itemColor.IsNullOrEmpty())
                                {
                                    itemColor = itemColor.Replace("双色", "").Replace("三色", "").Replace("四色", "");
                                    List<string> colorList = itemColor.Split(new char[] { '、', '&' }).Distinct().ToList();
                                    if (colorList.Count > 0)
                                    {
                                        foreach (var color in colorList)
                                        {
                                            ColorLot colorLot = new ColorLot();
                                            colorLot.Color = color;
                                            colorLot.SerialNo = GetColorLotSerialNo();
                                            productLot.ColorLotList.Add(colorLot);
                                        }
                                    }
                                }
                                #endregion

                                // Saved before the mixed-batch record, so the record refers to the
                                // stored lot values.
                                RepositoryFactory.Save(productLot);

                                // Both records pass true as the last argument. For HuanSe, the
                                // record gets WireDrawingLot in the lot position, and other
                                // processes pass the generated Lot.
                                if (productionNote.Process.PrimaryName == ProcessNameEnum.HuanSe)
                                {
                                    //添加混批记录
                                    this.Resolve<MixedBatchRecordController>().AddMixedBatchRecord(productLot.ProductId, productLot.WorkOrderId, productLot.OnhandLot,productLot.WireDrawingLot, productLot.ColorMother, productLot.MixedBatchNo,true);
                                }
                                else
                                {
                                    //添加混批记录
                                    this.Resolve<MixedBatchRecordController>().AddMixedBatchRecord(productLot.ProductId, productLot.WorkOrderId, productLot.OnhandLot, productLot.Lot,productLot.ColorMother, productLot.MixedBatchNo,true);
                                }
                            }
                        }
                    }
                }
            }
            #endregion

            return errorString;
        }

        /// <summary>
        /// 获取最新一条生产批次
        /// </summary>
        /// <param name="productionNoteId"></param>
        /// <param name="hostDirection"></param>
        /// <returns></returns>
        public virtual ProductLot GetNewerProductLot(double productionNoteId, HostDirection? hostDirection)
        {
            // Newest lot of the note by CreateDate for the given host direction. Returns null when
            // none matches.
            IEntityQueryer<ProductLot> queryer = this.Query<ProductLot>()
                                                .Where(p => p.ProductionNoteId == productionNoteId && p.HostDirection == hostDirection);

            return queryer.OrderByDescending(p => p.CreateDate).FirstOrDefault();
        }



        /// <summary>
        /// 获取最新一条生产批次（废料判定专用）
        /// </summary>
        /// <param name="productionNoteId"></param>
        /// <returns></returns>
        public virtual ProductLot GetNewerProductLot(double productionNoteId)
        {
            // Newest lot of the note by CreateDate, with no direction filter.
            IEntityQueryer<ProductLot> queryer = this.Query<ProductLot>().Where(p => p.ProductionNoteId == productionNoteId);

            return queryer.OrderByDescending(p => p.CreateDate).FirstOrDefault();
        }

        /// <summary>
        /// 获取最新一条生产批次
        /// </summary>
        /// <param name="productionNoteId"></param>
        /// <returns></returns>
        public virtual ProductLot GetNewerBanLiaoProductLot(double productionNoteId)
        {
            // Newest IsProduct lot of the note by CreateDate.
            IEntityQueryer<ProductLot> queryer = this.Query<ProductLot>().Where(p => p.ProductionNoteId == productionNoteId && p.IsProduct==true);

            return queryer.OrderByDescending(p => p.CreateDate).FirstOrDefault();
        }
        /// <summary>
        /// 获取生产批次列表
        /// </summary>
        /// <param name="productionNoteId"></param>
        /// <param name="hostDirection"></param>
        /// <param name="pagingInfo"></param>
        /// <returns></returns>
        public virtual EntityList<ProductLot> GetProductLots(double productionNoteId, HostDirection? hostDirection, PagingInfo pagingInfo = null)
        {
            // Filters by note and host direction, with the highest Id first, and loads view
            // properties.
            IEntityQueryer<ProductLot> queryer = this.Query<ProductLot>().Where(p => p.ProductionNoteId == productionNoteId && p.HostDirection == hostDirection);
            return queryer.OrderByDescending(p => p.Id).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取生产批次列表
        /// </summary>
        /// <param name="productionNoteId"></param>
        /// <param name="pagingInfo"></param>
        /// <returns></returns>
        public virtual EntityList<ProductLot> GetProductLots(double productionNoteId, PagingInfo pagingInfo)
        {
            // All lots of the note, paged, with no ordering set by the query.
            return this.Query<ProductLot>().Where(p => p.ProductionNoteId == productionNoteId).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取颜色批次的流水号
        /// </summary>
        /// <returns></returns>
        public virtual string GetColorLotSerialNo()
        {
            // The colour lot number rule comes from ColorLotNoConfig, registered for ProductLot. A
            // missing config or a missing rule throws, which stops every lot-creation path that
            // has colours to number.
            var colorLotConfig = Common.Configs.ConfigService.GetConfig<ColorLotNoConfigValue>(new ColorLotNoConfig(), typeof(ProductLot));
            if (colorLotConfig == null || colorLotConfig.BacodeRule == null)
                throw new ValidationException("未找到颜色批次流水生成规则,请检查[生产批次列表]的配置项");

            // Asks the number rule for exactly one segment and returns the first one, or null if
            // none comes back. Each call consumes a number.
            string lot = this.Resolve<NumberRuleController>().GenerateSegment(colorLotConfig.BacodeRule.Id, 1).FirstOrDefault();
            return lot;
        }

        /// <summary>
        /// 创建生产批次
        /// </summary>
        /// <param name="productId"></param>
        /// <param name="workOrderId"></param>
        /// <param name="productionNoteId"></param>
        /// <param name="colorMasterBatch"></param>
        /// <returns></returns>
        public virtual ProductLot CreateProductLot(double productId, double workOrderId, double productionNoteId,string colorMasterBatch)
        {
            // Requires an inventory organisation, a product item and a production note, and throws
            // on the first one that is missing.
            var invOrg = this.Query<InvOrg>().Where(p => p.Code.Equals(AppRuntime.InvOrg.Value)).FirstOrDefault();
            if (invOrg == null)
                throw new ValidationException(StringExtension.L10nFormat("库存组织[{0}]不存在", AppRuntime.InvOrg.Value));
            var product = this.Query<Item>().Where(p => p.Id == productId).FirstOrDefault();
            if (product == null)
                throw new ValidationException(StringExtension.L10nFormat("没有找到Id[{0}]的物料", productId));

            var note = this.Query<ProductionNote>().Where(p => p.Id == productionNoteId).FirstOrDefault();
            if (note == null)
                throw new ValidationException(StringExtension.L10nFormat("没有找到Id[{0}]的通知单", productionNoteId));

            // Year and month come from database time, as in the other lot-number paths.
            var dbTimenow = RepositoryFactory.Find<ProductLot>().GetDbTime();

            // firstCode is "S" only for organisation code 1010, and "G" otherwise.
            var firstCode = "G";
            if (invOrg.Code == 1610)
            {
                firstCode = "G";
            }
            if (invOrg.Code == 1010)
            {
                firstCode = "S";
            }
            var year = dbTimenow.Year;


            // The next sequence is the largest numbered SeqNo for this year, product and first
            // code, plus one, or 1 when none exists.
            var maxLot = this.Query<ProductLot>().Where(p => p.Year == year && p.ProductId == productId && p.FirstCode == firstCode && p.SeqNo != null).OrderByDescending(p => p.SeqNo).FirstOrDefault();

            int seqNo = 1;
            if (maxLot != null && maxLot.SeqNo.HasValue)
            {
                seqNo = maxLot.SeqNo.Value + 1;
            }

            // The lot number is firstCode, year % 100, a two-digit month and a three-digit
            // sequence. For example, sequence 5 in month 11 ends in "11005".
            string month = dbTimenow.Month.ToString().PadLeft(2, '0');
            string seqNoString = seqNo.ToString().PadLeft(3, '0');
            var productBatch = StringExtension.FormatArgs("{0}{1}{2}{3}", firstCode, year % 100, month, seqNoString);

            // HuanSe uses work order lot type 2 and others type 1. The first entry becomes
            // OnhandLot, and for HuanSe the last entry becomes WireDrawingLot.
            var lottype = note.Process.PrimaryName == ProcessNameEnum.HuanSe ?2 : 1;
            List<string> lotlist = new List<string>();
            lotlist = this.Resolve<WorkOrderController>().GetWorkOrderLot(lottype).ToList();
            // A new mixed batch number is generated every time this method runs, even before the
            // lot is saved.
            var mixedBatchNo = this.Resolve<GrassSilkMixedBatchController>().GetMixedBatchNo();

            var productLot = new ProductLot();
            productLot.PersistenceStatus = Domain.PersistenceStatus.New;
            productLot.GenerateId();
            productLot.ProductionNoteId = productionNoteId;
            productLot.ProductId = productId;
            productLot.WorkOrderId = workOrderId;
            // An empty colorMasterBatch falls back to the note's own ColorMasterBatch.
            if (!colorMasterBatch.IsNullOrEmpty())
            {
                productLot.ColorMother = colorMasterBatch;
            }
            else
            {
                productLot.ColorMother = note.ColorMasterBatch;
            }
            productLot.FirstCode = firstCode;
            productLot.Lot = productBatch;
            productLot.OnhandLot = lotlist.FirstOrDefault();
            productLot.Year = year;
            productLot.SeqNo = seqNo;
            if (note.Process.PrimaryName == ProcessNameEnum.HuanSe)
                productLot.WireDrawingLot = lotlist.LastOrDefault();
            #region 颜色批次 GetProductionNoteDetail
            var itemColor = product.Color;
            if (!itemColor.IsNullOrEmpty())
            {
                itemColor = itemColor.Replace("双色", "").Replace("三色", "").Replace("四色", "");
                List<string> colorList = itemColor.Split(new char[] { '、', '&' }).Distinct().ToList();
                if (colorList.Count > 0)
                {
                    foreach (var color in colorList)
                    {
                        ColorLot colorLot = new ColorLot();
                        colorLot.Color = color;
                        colorLot.SerialNo = GetColorLotSerialNo();
                        productLot.ColorLotList.Add(colorLot);
                    }
                }
            }
            #endregion
            productLot.MixedBatchNo = mixedBatchNo;
            // The saved lot is returned to the caller. Unlike CreateData and UpdateProductLot, no
            // mixed-batch record is added here.
            RepositoryFactory.Save(productLot);
            return productLot;
        }

        /// <summary>
        /// 新增色母原料
        /// </summary>
        /// <param name="productLotViewModel"></param>
        public virtual void AddColorMother(ProductLotViewModel productLotViewModel)
        {
            // Creates an extra lot with a new colour masterbatch on an existing note. ColorMother
            // must be given, the note must exist and have a process, and that process must be
            // HuanSe or QuSi.
            double originalProdNoteId = productLotViewModel.OriginalProdNoteId;
            string colorMother = productLotViewModel.ColorMother;
            if (colorMother.IsNullOrEmpty())
                throw new ValidationException("【色母号】必填，不能为空");

            var eagerLoadOptions = new EagerLoadOptions();
            // The note's process is eager-loaded together with the view properties, because the
            // process is read several times below.
            eagerLoadOptions.LoadWith(ProductionNote.ProcessProperty);
            eagerLoadOptions.LoadWithViewProperty();
            var note = this.Query<ProductionNote>().Where(p => p.Id == originalProdNoteId).FirstOrDefault(eagerLoadOptions);
            if (note == null)
                throw new ValidationException(StringExtension.L10nFormat("没有找到Id为【{0}】的通知单", originalProdNoteId));

            if (note.Process == null)
                throw new ValidationException(StringExtension.L10nFormat("通知单【{0}】没有关联工序", note.No));


            if (note.Process.PrimaryName != ProcessNameEnum.HuanSe && note.Process.PrimaryName != ProcessNameEnum.QuSi)
                throw new ValidationException(StringExtension.L10nFormat("通知单【{0}】的工序【{1}】，只有【拉丝】或【曲丝】工序，才可以新增色母！", note.No, note.Process?.Name));


            // The database time gives the year and month for the new lot number.
            var dbTimenow = RepositoryFactory.Find<ProductLot>().GetDbTime();

            var workOrder = this.Resolve<ProductionNoteController>().GetWorkOrderBySilk(originalProdNoteId);
            if (workOrder == null)
                throw new ValidationException(StringExtension.L10nFormat("没有找到通知单]的工单", originalProdNoteId));

            var item = this.Query<Item>().Where(p => p.Id == workOrder.ProductId).FirstOrDefault();
            if (item == null)
                throw new ValidationException(StringExtension.L10nFormat("没有找到Id[{0}]的物料", workOrder.ProductId));

            //色母号检验
            var productLotExit = this.Query<ProductLot>().Where(p => p.ProductionNoteId == originalProdNoteId && p.ColorMother == colorMother).FirstOrDefault();
            // The same ColorMother may appear only once per note, so repeating an existing colour
            // masterbatch is rejected before any number is generated.
            if (productLotExit != null)
                throw new ValidationException(StringExtension.L10nFormat("色母号【{0}】已存在历史记录中，不能保存", colorMother));

            var invOrg = this.Query<InvOrg>().Where(p => p.Code.Equals(AppRuntime.InvOrg.Value)).FirstOrDefault();
            if (invOrg == null)
                throw new ValidationException(StringExtension.L10nFormat("库存组织[{0}]不存在", AppRuntime.InvOrg.Value));

            string firstCode = "G";
            // firstCode is "G" for organisation code 1610 and "S" otherwise. QuSi or PenSe sample
            // orders switch it to "Y", which is the prefix SaveProductLots requires for those
            // lots.
            firstCode = invOrg.Code == 1610 ? "G" : "S";
            if ((note.PrimaryName == ProcessNameEnum.QuSi || note.PrimaryName == ProcessNameEnum.PenSe) 
                && note.IsSampleOrderNew == YesNo.是)
            {
                firstCode = "Y";
            }

            var year = dbTimenow.Year;
            // Sequences are counted separately per first code. For example, a "Y" lot starts at 1
            // even when "G" lots of the same product have already reached 30 this year.
            var maxLot = this.Query<ProductLot>().Where(p => p.Year == year && p.ProductId == workOrder.ProductId && p.FirstCode == firstCode && p.SeqNo != null).OrderByDescending(p => p.SeqNo).FirstOrDefault();

            var seqNo = 1;
            if (maxLot != null && maxLot.SeqNo.HasValue)
            {
                seqNo = maxLot.SeqNo.Value + 1;
            }

            var month = dbTimenow.Month.ToString().PadLeft(2, '0');
            var seqNoString = seqNo.ToString().PadLeft(3, '0');
            var productBatch = StringExtension.FormatArgs("{0}{1}{2}{3}", firstCode, year % 100, month, seqNoString);

            var lottype = note.Process.PrimaryName == ProcessNameEnum.HuanSe ?2 : 1;
            List<string> lotlist = this.Resolve<WorkOrderController>().GetWorkOrderLot(lottype).ToList();

            // The lot has no host direction, source number or inspection type, so CreateData's
            // lookups by source number never find it.
            var productLot = new ProductLot();
            productLot.PersistenceStatus = Domain.PersistenceStatus.New;
            productLot.GenerateId();
            productLot.ProductionNoteId = originalProdNoteId;
            productLot.ProductId = workOrder.ProductId;
            productLot.WorkOrderId = workOrder.Id;
            productLot.ColorMother = colorMother;
            productLot.FirstCode = firstCode;
            productLot.Lot = productBatch;
            productLot.OnhandLot = lotlist.FirstOrDefault();
            productLot.Year = year;
            productLot.SeqNo = seqNo;
            productLot.HostDirection = null;
            productLot.SourceNo = null;
            productLot.InspectionType = null;
            if (note.Process.PrimaryName == ProcessNameEnum.HuanSe)
                productLot.WireDrawingLot = lotlist.LastOrDefault();
            #region 颜色批次 GetProductionNoteDetail
            var itemColor = item.Color;
            if (!itemColor.IsNullOrEmpty())
            {
                itemColor = itemColor.Replace("双色", "").Replace("三色", "").Replace("四色", "");
                List<string> colorList = itemColor.Split(new char[] { '、', '&' }).Distinct().ToList();
                if (colorList.Count > 0)
                {
                    foreach (var color in colorList)
                    {
                        ColorLot colorLot = new ColorLot();
                        colorLot.Color = color;
                        colorLot.SerialNo = GetColorLotSerialNo();
                        productLot.ColorLotList.Add(colorLot);
                    }
                }
            }
            #endregion

            // Only the lot and its colour lots are saved. This path adds no mixed-batch record and
            // does not update the note.
            RepositoryFactory.Save(productLot);
        }

        /// <summary>
        /// 获取生产批次列表
        /// </summary>
        /// <param name="productionNoteId"></param>
        /// <param name="pageInfo"></param>
        /// <param name="orderInfos"></param>
        /// <returns></returns>
        public virtual EntityList<ProductLot> GetProductLots(double productionNoteId, PagingInfo pageInfo, IList<OrderInfo> orderInfos)
        {
            // Lots of the note, sorted by the caller's order list, paged, with view properties
            // loaded.
            IEntityQueryer<ProductLot> queryer = this.Query<ProductLot>().Where(p => p.ProductionNoteId == productionNoteId);

            return queryer.OrderBy(orderInfos).ToList(pageInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 保存生产批次到生产通知单
        /// </summary>
        /// <param name="productLot"></param>
        public virtual void DoUpdateProNoteBatch(ProductLot productLot)
        {
            // Only productLot.ProductionNoteId is used. The passed lot itself is not saved.
            double noteId = productLot.ProductionNoteId;
            //回写生产批次
            var maxlot = this.Query<ProductLot>().Where(p => p.ProductionNoteId == noteId).OrderBy(p => p.Id).FirstOrDefault();
            
            // Copies the note's earliest lot (smallest Id) onto the note. A note with no lots is
            // left unchanged without error.
            if (maxlot != null)
            {
                var lot = maxlot.Lot;
                // Unlike SaveProductLots, an empty ColorMother is not rejected here and is written
                // to the note as it is.
                var colorMother = maxlot.ColorMother;
                if (lot.IsNullOrEmpty())
                    throw new ValidationException("【生产批次】不能为空");

                IEntityUpdate update = DB.Update<ProductionNote>()
                                            .Set(p => p.ProductBatch, lot)
                                            .Set(p => p.ColorMasterBatch, colorMother)
                                            .Where(p => p.Id == noteId);
                update.Execute();
            }
        }
        /// <summary>
        /// 保存生产批次到生产通知单
        /// </summary>
        /// <param name="productionNoteId"></param>
        public virtual void DoUpdateProNoteBatchByFirstArticle(double productionNoteId)
        {
            //回写生产批次
            var maxlot = this.Query<ProductLot>().Where(p => p.ProductionNoteId == productionNoteId).OrderBy(p => p.Id).FirstOrDefault();

            // Here a note without lots throws instead of being skipped.
            if (maxlot == null)
                throw new ValidationException("请先做上料采集");
                // The earliest lot by Id supplies ProductBatch and ColorMasterBatch, and only an
                // empty Lot is rejected.
                var lot = maxlot.Lot;
               
                var colorMother = maxlot.ColorMother;
                if (lot.IsNullOrEmpty())
                    throw new ValidationException("【生产批次】不能为空");

                IEntityUpdate update = DB.Update<ProductionNote>()
                                            .Set(p => p.ProductBatch, lot)
                                            .Set(p => p.ColorMasterBatch, colorMother)
                                            .Where(p => p.Id == productionNoteId);
                update.Execute();
        }

        /// <summary>
        /// 创建入库用的生产批次
        /// </summary>
        /// <param name="silkWOProdNote"></param>
        /// <param name="data"></param>
        public virtual ProductLot CreatePMaterialProductLot(SilkWOProdNote silkWOProdNote, SubmitLabelData data)
        {
            // Builds and saves a lot whose Lot and OnhandLot come straight from the submitted
            // label data, with ColorMother set to "/".
            ProductLot productLot = new ProductLot();
            productLot.PersistenceStatus = Domain.PersistenceStatus.New;
            productLot.GenerateId();
            productLot.ProductionNoteId = silkWOProdNote.ProductionNoteId;
            productLot.ProductId = silkWOProdNote.WorkOrder.ProductId; ;
            productLot.WorkOrderId = silkWOProdNote.WorkOrderId;
            productLot.Lot = data.ProductBatch;
            productLot.OnhandLot = data.OnhandLot;
            productLot.ColorMother = "/";
            // FirstCode and SeqNo stay unset, so this lot is never counted by the next-sequence
            // queries that require SeqNo != null.
            productLot.Year = RepositoryFactory.Find<ProductLot>().GetDbTime().Year;
            RepositoryFactory.Save(productLot);

            return productLot;
        }

        /// <summary>
        /// 更新生产批次的混批号
        /// </summary>
        /// <param name="productLot"></param>
        public virtual void DoUpdateProNoteMixedBatchNo(ProductLot productLot)
        {
            //回写混批号
            IEntityUpdate update = DB.Update<ProductLot>()
                                        .Set(p => p.MixedBatchNo, productLot.MixedBatchNo)
                                        .Where(p => p.Id == productLot.Id);
            // Writes only the MixedBatchNo column of the row with productLot.Id. Other changes on
            // the passed entity are not stored. If no row has that Id, nothing changes.
            update.Execute();
        }

        /// <summary>
        /// 获取和花背相同产品
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public virtual ProductLot GetHdSameProductLot(ProductLot entity)
        {
            // Finds any lot with the same work order, Lot and ColorMother as the given entity,
            // with view properties loaded. The entity itself can match if it is already stored.
            IEntityQueryer<ProductLot> queryer = this.Query<ProductLot>().Where(p => p.WorkOrderId == entity.WorkOrderId
            && p.Lot == entity.Lot
            && p.ColorMother == entity.ColorMother);
            return queryer.FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }
    }

}
