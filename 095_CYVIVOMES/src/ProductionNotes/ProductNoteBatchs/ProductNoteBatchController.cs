/*
 * Lists the batches assigned to a production note and asks for a curvature recheck of one batch.
 * GetList is reached through the criteria's Fetch. It finds the note's SourceId and filters the
 * batches by it, then by optional curvature, lot text and a flat or non-flat split.
 * CurvedCheckAgain loads one batch. For "B01" items with no recheck status yet, it collects item,
 * note, LPN label and factory data into a CurvedCheckAgainEvent and publishes that event on the
 * event bus. GetProductNoteBatchConfig returns the warehouse configuration for an entity type and
 * throws when it is incomplete.
 */
using StorageLocationState = CYVIVO.Domain.State;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.InvOrg;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.QMS.CurvedCheckAgains;
using CYVIVO.Inventory.Onhands;
using CYVIVO.MES.ProductionNotes.Configs;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.ObjectModel;
using CYVIVO.Rbac.InvOrgs;
using CYVIVO.Services;
using CYVIVO.WMS.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.MES.ProductionNotes.ProductNoteBatchs
{
    /// <summary>
    /// 生产通知单指定批次查询视图领域服务
    /// </summary>
    public class ProductNoteBatchController : DomainController
    {
        public virtual EntityList<ProductNoteBatch> GetList(ProductNoteBatchCriteria criteria)
        {
            // The criteria carries a production note id, but batches are matched on that note's
            // SourceId, so the note is read first to get it.
            var sourceId = this.Query<ProductionNote>().Where(p => p.Id == criteria.ProductionNoteId).Select(p => new { Source_Id = p.SourceId }).FirstOrDefault()?.SourceId;

            var q = this.Query<ProductNoteBatch>();
            q.Where(p => p.ProductionNoteId == sourceId);
            // The curvature filter applies only when the criteria gives one. Example: curvature
            // Flat with IsFlat false yields no rows, because the branch below then requires not
            // Flat.
            q.WhereIf(criteria.BatchCurvature != null, p => p.BatchCurvature == criteria.BatchCurvature);
            // Substring match on the lot text, skipped when the criteria lot is empty.
            q.WhereIf(criteria.Lot.IsNotEmpty(), p => p.Lot.Contains(criteria.Lot));
            // IsFlat splits the result in two: true keeps only Flat batches, and false keeps every
            // other curvature.
            if (criteria.IsFlat)
            {
                q.Where(p => p.BatchCurvature == BatchCurvature.Flat);
            }
            else
            {
                // Null is listed explicitly so that batches with no curvature stay in the non-flat
                // list.
                q.Where(p => p.BatchCurvature != BatchCurvature.Flat || p.BatchCurvature == null);
            }

            var eagerLoadOption = new EagerLoadOptions();
            // Loads the view properties together with the batches, so that names and other derived
            // fields are filled in the returned list.
            eagerLoadOption.LoadWithViewProperty();

            // Paging comes from the criteria's PagingInfo.
            return q.ToList(criteria.PagingInfo, eagerLoadOption);
        }

        public virtual ProductNoteBatchWhConfigValue GetProductNoteBatchConfig<T>() where T : Entity
        {
            // The configuration is looked up per entity type T, so each caller type can have its
            // own warehouse.
            var batchWh = ConfigService.GetConfig<ProductNoteBatchWhConfigValue>(new ProductNoteBatchWhConfig(), typeof(T));
            // Rejects a missing config, a missing warehouse, a null warehouse id or a non-positive
            // warehouse id with one validation message.
            if (batchWh == null || batchWh.Warehouse == null || batchWh.WarehouseId == null || batchWh.WarehouseId <= 0.0)
            {
                throw new ValidationException("未找到通知单指定批次[仓库]配置，请在配置项维护。".L10N());
            }

            return batchWh;
        }

        /// <summary>
        /// 复检逻辑
        /// </summary>
        public virtual void CurvedCheckAgain(double productionNoteId, double batchId)
        {
            //查出指定批次
            var productNoteBatch = Query<ProductNoteBatch>().Where(p => p.Id == batchId)?.FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            // An unknown batch id stops here with a validation error before anything is published.
            if (productNoteBatch == null)
            {
                throw new ValidationException("没有找到Id[{0}]的【指定批次】".L10nFormat(batchId));
            }
            // A warehouse is required because the LPN on-hand search below filters on it.
            if (productNoteBatch.WarehouseId == null)
            {
                throw new ValidationException("指定批次的仓库不能为空".L10nFormat(batchId));
            }
            // Only items whose MrpPerson is "B01" get a recheck; for every other item the method
            // returns without doing anything.
            if (productNoteBatch.Item.MrpPerson == "B01")
            {
                var curevedCheckAgain = AppRuntime.Service.Resolve<CYVIVO.EventMessages.QMS.CurvedCheckAgains.ICurvedCheckAgain>();
                // The status is looked up by the batch id as a string. Only a null result (no
                // status yet) leads to publishing, so true or false sends nothing.
                bool? finishStatus = curevedCheckAgain.IsFinishCurvedCheckAgain("", productNoteBatch.Id.ToString());
                if (!finishStatus.HasValue)
                {
                    //获取曲度复检需要的信息
                    var eventModel = new CurvedCheckAgainEvent();
                    //产品ID
                    eventModel.ItemId = productNoteBatch.ItemId;
                    //产品代码
                    eventModel.ItemCode = productNoteBatch.ItemCode;
                    //产品名称
                    eventModel.ItemName = productNoteBatch.ItemName;
                    //色母批次号
                    eventModel.ItemColor = productNoteBatch.Item.Color;
                    //单位
                    eventModel.Unit = productNoteBatch.Item.Unit.Name;
                    //丝规格型号
                    eventModel.SilkModel = productNoteBatch.Item.SpecificationModel;
                    //批次
                    eventModel.LotNo = productNoteBatch.ProductBatch;
                    //数量
                    eventModel.Qty = productNoteBatch.Qty;
                    //母批次号
                    eventModel.MaterialBillNo = "";
                    //子批次号
                    eventModel.OnhandMoveNo = "";

                    // The same batch-id string that was passed to the status check above, which
                    // ties the event to that lookup.
                    eventModel.OnhandMoveLineNo = productNoteBatch.Id.ToString();

                    //客户
                    eventModel.CustomerName = productNoteBatch.ProductionNote.CustShortName;
                    //合同号
                    eventModel.ContractNo = productNoteBatch.ProductionNote.ContractNo;
                    //生产通知单单号
                    eventModel.ProductionNoteNo = productNoteBatch.ProductionNoteNo;
                    //生产通知单Id
                    eventModel.ProductionNoteId = productNoteBatch.ProductionNoteId;
                    //LPN
                    var lotLonOnhands = AppRuntime.Service.Resolve<InvOnhandController>().GetLotLpnOnhands(e =>
                    {
                        // Keeps only stock with a positive available quantity, for the batch's
                        // item and warehouse, at enabled storage locations that are not frozen.
                        e.Where(l => !l.StorageLocation.IsFrozen && l.StorageLocation.State == StorageLocationState.Enable && l.WarehouseId == productNoteBatch.WarehouseId && l.ItemId == productNoteBatch.ItemId && l.AvailableQty > 0);
                        // Narrows the on-hand rows further to the batch's lot code.
                        e.Where(l => l.Lot.Code == productNoteBatch.Lot);
                    });
                    // Gathers the box-label serials of every matching LPN into one list.
                    var packingLabel = new EntityList<PackingLabelSn>();
                    foreach (var lotLonOnhand in lotLonOnhands)
                    {
                        //根据lpn获取箱标
                        
                        var packingLabelSn = AppRuntime.Service.Resolve<PackingLabelExController>().GetLpnPackingLabelSns(lotLonOnhand.Id);

                        packingLabel.AddRange(packingLabelSn);
                    }
                    // Comma-joined label serials. If no LPN matched, the list is empty and the
                    // result is an empty string.
                    eventModel.Labels = string.Join(",", packingLabel.Select(plabelSnList => plabelSnList.Sn).ToList());
                    // Comma-joined color master batches with duplicates removed, in order of first
                    // appearance.
                    eventModel.ColorMasterBatch = string.Join(",", packingLabel.Select(plabelSnList => plabelSnList.PackingLabel.ColorMasterBatch).ToList().Distinct());
                    // Looks up the inventory organization by code; if none is found, Factory stays
                    // unset and the event is still published.
                    var invOrg = this.Query<InvOrg>().Where(t => t.Code == productNoteBatch.GetInvOrgId()).FirstOrDefault();
                    if(invOrg != null)
                    {
                        eventModel.Factory = invOrg.ExternalId;
                    }

                    // Publishes only once all fields are set, and only in the no-status case.
                    AppRuntime.EventBus.Publish(eventModel);
                }
            }
        }
    }

    /// <summary>
    /// Query criteria whose Fetch sends the search to ProductNoteBatchController.GetList.
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("生产通知单指定批次查询视图查询实体")]
    public class ProductNoteBatchCriteria : Criteria
    {
        /// <summary>
        /// 通知单号
        /// </summary>
        [Label("通知单号")]
        public static readonly Property<double> ProductionNoteIdProperty = P<ProductNoteBatchCriteria>.Register(e => e.ProductionNoteId);

        /// <summary>
        /// This is the note's own id; GetList turns it into the note's SourceId before it filters
        /// batches.
        /// </summary>
        public double ProductionNoteId
        {
            get { return GetProperty(ProductionNoteIdProperty); }
            set { SetProperty(ProductionNoteIdProperty, value); }
        }

        /// <summary>
        /// 曲度
        /// </summary>
        [Label("曲度")]
        public static readonly Property<BatchCurvature?> BatchCurvatureProperty = P<ProductNoteBatchCriteria>.Register(e => e.BatchCurvature);

        /// <summary>
        /// Nullable so that leaving it empty skips the curvature filter.
        /// </summary>
        public BatchCurvature? BatchCurvature
        {
            get { return GetProperty(BatchCurvatureProperty); }
            set { SetProperty(BatchCurvatureProperty, value); }
        }

        /// <summary>
        /// 批次
        /// </summary>
        [Label("批次")]
        public static readonly Property<string> LotProperty = P<ProductNoteBatchCriteria>.Register(e => e.Lot);

        public string Lot
        {
            get { return GetProperty(LotProperty); }
            set { SetProperty(LotProperty, value); }
        }

        /// <summary>
        /// 是否直丝
        /// </summary>
        [Label("是否直丝")]
        public static readonly Property<bool> IsFlatProperty = P<ProductNoteBatchCriteria>.Register(e => e.IsFlat);
        /// <summary>
        /// Picks the flat or non-flat branch in GetList, so every query falls on one side of the
        /// split.
        /// </summary>
        public bool IsFlat
        {
            get { return GetProperty(IsFlatProperty); }
            set { SetProperty(IsFlatProperty, value); }
        }

        /// <summary>
        /// Resolves the controller from the service container and passes this criteria object to
        /// GetList.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<ProductNoteBatchController>().GetList(this);
        }
    }
}
