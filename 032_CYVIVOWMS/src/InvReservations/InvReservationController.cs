/*
 * Serves the inventory reservation screens. GetInvReservations filters and pages saved
 * reservations for an InvReservationCriteria. GetSelectOnhandDnViewModels lists lot/LPN on-hand
 * stock with available quantity, flattened into SelectOnhandViewModel rows, for a
 * SelectOnhandDnCritreia. Rows picked from that list come back to SaveInvReservationData, which
 * turns each into a new reservation in state Create inside one WMS transaction, taking its number
 * and storer code from configuration through GetInvReservationNo and GetInvReservationStorerCode.
 * InvReservationClose later moves chosen reservations to Closed with one bulk update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.Data;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Items;
using CYVIVO.Warehouses;
using CYVIVO.Data.Transaction;
using CYVIVO.Inventory;
using CYVIVO.Services;
using CYVIVO.Common.NumberRules;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.WMS.InvReservations.Configs;
using CYVIVO.Domain.Validation;

namespace CYVIVO.WMS.InvReservations
{
    public class InvReservationController : DomainController
    {
        /// <summary>
        /// Each criterion that is set adds one Where to the same query, so the filters combine with
        /// AND; an empty string, a null state or process, or a missing date bound leaves that field
        /// unfiltered.
        /// </summary>
        public virtual EntityList<InvReservation> GetInvReservations(InvReservationCriteria criteria)
        {
            var query = this.Query<InvReservation>();

            if (!criteria.ItemCode.IsNullOrEmpty())
            {
                // The code is wrapped in percent signs before Contains, so 'A1' is passed as
                // '%A1%'; the project, pre-project, source and production note numbers below are
                // wrapped the same way.
                var sqlw = "%{0}%".FormatArgs(criteria.ItemCode);
                query.Where(p => p.Item.Code.Contains(sqlw));
            }
            if (!criteria.ProjectNo.IsNullOrEmpty())
            {
                var sqlw = "%{0}%".FormatArgs(criteria.ProjectNo);
                query.Where(p => p.ProjectNo.Contains(sqlw));
            }
            if (!criteria.PreProjectNo.IsNullOrEmpty())
            {
                var sqlw = "%{0}%".FormatArgs(criteria.PreProjectNo);
                query.Where(p => p.PreProjectNo.Contains(sqlw));
            }
            if (!criteria.SourceNo.IsNullOrEmpty())
            {
                var sqlw = "%{0}%".FormatArgs(criteria.SourceNo);
                query.Where(p => p.SourceNo.Contains(sqlw));
            }
            if (!criteria.ProductionNoteNo.IsNullOrEmpty())
            {
                var productionNoteNo = "%{0}%".FormatArgs(criteria.ProductionNoteNo);
                query.Where(p => p.ProductionNoteNo.Contains(productionNoteNo));
            }
            if (criteria.State.HasValue)
            {
                var state = criteria.State.Value;
                query.Where(p => p.State == state);
            }
            if (criteria.ProcessId.HasValue)
            {
                query.Where(p => p.ProcessId == criteria.ProcessId.Value);
            }
            // The null-conditional keeps a missing CreateDate from throwing; each bound is
            // inclusive and applied on its own, so only BeginValue set means created on or after
            // that time.
            if (criteria.CreateDate?.BeginValue.HasValue == true)
            {
                query.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue);
            }
            if (criteria.CreateDate?.EndValue.HasValue == true)
            {
                query.Where(p => p.CreateDate <= criteria.CreateDate.EndValue);
            }

            // Sorts by the caller's order list and then by reservation No, then loads one page per
            // PagingInfo with view properties eager-loaded.
            var result = query.OrderBy(criteria.OrderInfoList)
                .OrderBy(p => p.No)
                .ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());

            return result;
        }

        public virtual EntityList<SelectOnhandViewModel> GetSelectOnhandDnViewModels(SelectOnhandDnCritreia critreia)
        {
            EntityList<SelectOnhandViewModel> viewModels = new EntityList<SelectOnhandViewModel>();
            
            // Keeps only rows with positive AvailableQty that are not Frozen, and the
            // StorageLocation join drops locations locked for outbound or for counting. The last
            // Where excludes warehouse code J003 and category W09, while the explicit null test
            // keeps warehouses whose category is unset.
            var queryable = DB.Query<LotLpnOnhand>("i")
                .Where(p => p.AvailableQty > 0 && ((int)p.State) != (int)OnhandState.Frozen)
                .Join<Item>((x, i) => x.ItemId == i.Id)
                .Join<StorageLocation>((x, s) => x.StorageLocationId == s.Id && !s.IsOutLock && !s.IsCountLock)
                .Where(p => p.Warehouse.Code != "J003" && (p.Warehouse.Category != "W09" || p.Warehouse.Category == null));

            if (critreia.ProjectNo.IsNotEmpty())
                queryable.Where(p => p.ProjectNo.Contains(critreia.ProjectNo));
            // A null or zero WarehouseId fails this test, so it means any warehouse.
            if (critreia.WarehouseId > 0)
                queryable.Where(p => p.WarehouseId == critreia.WarehouseId);
            if (critreia.ItemCode.IsNotEmpty())
                queryable.Where<Item>((x, i) => i.Code.Contains(critreia.ItemCode));
            if (critreia.LotCode.IsNotEmpty())
                queryable.Where(p => p.LotCode.Contains(critreia.LotCode));
            if (critreia.StorerCode.IsNotEmpty())
                queryable.Where(p => p.StorerCode.Contains(critreia.StorerCode));
            // VolumeNo is matched against the lot's LotAtt07 attribute.
            if (critreia.VolumeNo.IsNotEmpty())
                queryable.Where(p => p.Lot.LotAtt07.Contains(critreia.VolumeNo));

            var onhands = queryable.ToList(critreia.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());

            // With no rows, the empty list is returned without a total count set.
            if (!onhands.Any())
                return viewModels;

            foreach (var onhand in onhands)
            {
                viewModels.Add(new SelectOnhandViewModel() {
                    AvailableQty = onhand.AvailableQty,
                    ItemId = onhand.ItemId,
                    ItemCode = onhand.ItemCode,
                    ItemName = onhand.ItemName,
                    ItemExtProp = onhand.ItemExtProp,
                    ItemExtPropName = onhand.ItemExtPropName,
                    ItemUnitName = onhand.ItemUnit,
                    WarehouseId = onhand.WarehouseId,
                    StorageLocationId = onhand.StorageLocationId,
                    LocCode = onhand.StorageLocationCode,
                    Lpn = onhand.Lpn,
                    LotId = onhand.LotId,
                    LotCode = onhand.LotCode,
                    OnhandState = onhand.State,
                    StorerCode = onhand.StorerCode,
                    ProjectNo = onhand.ProjectNo,
                    TaskNo = onhand.TaskNo,
                    LotAtt01 = onhand.LotAtt01,
                    LotAtt02 = onhand.LotAtt02,
                    LotAtt03 = onhand.LotAtt03,
                    LotAtt04 = onhand.LotAtt04,
                    LotAtt05 = onhand.LotAtt05,
                    Qty = onhand.Qty,
                    AllottedQty = onhand.AllottedQty,
                    FreezingQty = onhand.FreezingQty,
                    CreateBy = onhand.CreateByName,
                    CreateDate = onhand.CreateDate,
                    UpdateBy = onhand.UpdateByName,
                    UpdateDate = onhand.UpdateDate,
                    OnhandId = onhand.Id,
                });
            }
            // When the paged query reports no total, the number of loaded rows is used; e.g.
            // TotalCount 0 with 12 rows gives 12.
            viewModels.SetTotalCount(onhands.TotalCount > 0 ? onhands.TotalCount : onhands.Count());
            return viewModels;
        }

        /// <summary>
        /// 保存库存预定数据
        /// </summary>
        /// <param name="models"></param>
        public virtual void SaveInvReservationData(List<SelectOnhandViewModel> models)
        {
            using (var ts = DbAccesserFactory.TransactionScope("WMS"))
            {
                // Each model gets a fresh number and the configured storer code, so the model's
                // own StorerCode is not carried over, and TaskNo is stored as ProductionNoteNo. An
                // empty list completes the scope with nothing saved.
                foreach (var model in models)
                {
                    InvReservation invReservation = new InvReservation();
                    invReservation.No = this.GetInvReservationNo();
                    invReservation.StorerCode = GetInvReservationStorerCode();
                    invReservation.State = StateEnum.Create;
                    invReservation.ItemId = model.ItemId;
                    invReservation.AvailableQty = model.AvailableQty;
                    invReservation.LotCode = model.LotCode;
                    invReservation.ProjectNo = model.ProjectNo;
                    invReservation.ProductionNoteNo = model.TaskNo;
                    invReservation.WarehouseId = model.WarehouseId;
                    invReservation.StorageLocationId = model.StorageLocationId;
                    RepositoryFactory.Save(invReservation);
                }
                // Reached only after every model is saved; a missing number or storer code
                // configuration throws before this point and skips Complete.
                ts.Complete();
            }
        }
        /// <summary>
        /// 库存预定关闭
        /// </summary>
        /// <param name="billIds"></param>
        public virtual void InvReservationClose(List<double> billIds)
        {
            using (var ts = DbAccesserFactory.TransactionScope("WMS"))
            {
                // One bulk update sets Closed on every id in billIds whatever its current state;
                // ids with no matching row change nothing.
                DB.Update<InvReservation>().Set(p => p.State, StateEnum.Closed)
                    .Where(p => billIds.Contains(p.Id))
                    .Execute();
                ts.Complete();
            }
        }
        /// <summary>
        /// 获取库存预定的仓储单号
        /// </summary>
        /// <returns></returns>
        public virtual string GetInvReservationNo()
        {
            // The number rule is configured per InvReservation type; a missing config or rule
            // stops with a localized ValidationException.
            var noConfigValue = ConfigService.GetConfig(new NoConfig(), typeof(InvReservation));
            if (noConfigValue == null || noConfigValue.BacodeRule == null)
                throw new ValidationException("未找到库存预定【单号】配置规则,请检查规则配置".L10N());
            var numberController = AppRuntime.Service.Resolve<NumberRuleController>();
            // Asks the rule for a segment of one number and returns it, or null if the segment
            // comes back empty.
            return numberController.GenerateSegment(noConfigValue.BacodeRule.Id, 1).FirstOrDefault();
        }

        /// <summary>
        /// 获取库存预定里的货主编码
        /// </summary>
        /// <returns></returns>
        public virtual string GetInvReservationStorerCode()
        {
            // Called once per saved row, so a missing config or an empty code throws and aborts
            // the whole save.
            var valueWrapper = ConfigService.GetConfig(new StorerCodeConfig(), typeof(InvReservation));
            if (valueWrapper == null || valueWrapper.StorerCode.IsNullOrEmpty())
                throw new ValidationException("没有找到【货主编码】的配置,请检查【库存预定】的【货主编码】配置项".L10N());
            return valueWrapper.StorerCode;
        }
    }
}
