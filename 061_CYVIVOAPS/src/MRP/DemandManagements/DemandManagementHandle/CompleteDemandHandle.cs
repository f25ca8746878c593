/*
 * Marks a set of demand-management records complete and moves the quantities from their manually
 * entered compositions out of available stock and into allotted stock and in-transit supply.
 * DemandManagementComplete runs four steps in a fixed order. LoadBaseData fetches the demands and
 * their manual compositions and sums the quantities per source. MergeValidate rejects any demand
 * that holds a non-input composition. CompleteDate sets the state and the assigned quantity, and
 * SaveData writes everything in one transaction. The instance fields carry data between these
 * steps, so each later step depends on LoadBaseData having run first.
 */
using CYVIVO.APS.Common;
using CYVIVO.APS.Common.MrpDatas;
using CYVIVO.APS.Kitting.RealtimeInventorys;
using CYVIVO.APS.Kitting.SupplyOnways;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CYVIVO.APS.MRP.DemandManagements.DemandManagementHandle
{
    /// <summary>
    /// 需求管理完成处理
    /// </summary>
    [Service(FallbackType = typeof(CompleteDemandHandle), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class CompleteDemandHandle
    {
        private DemandManagementController DemandCtrl { get; set; } = AppRuntime.Service.Resolve<DemandManagementController>();
        protected EntityList<DemandManagement> DemandManagementList;
        /// <summary>
        /// Only MergeValidate reads this, and it checks every demand in it.
        /// </summary>
        private Dictionary<double, DemandManagement> DemandManagementDic;
        private EntityList<DemandComposition> ManualDemandCompositions;

        /// <summary>
        /// Summed composition quantities per supply type, keyed by source order Id: ONHAND and PDA
        /// keys are realtime inventory Ids, and PO keys are on-way supply Ids.
        /// </summary>
        private Dictionary<DemandSupplyType, Dictionary<double, decimal>> AssignQtyDic;

        private RealtimeInventoryService RealtimeInventoryCtrl { get; set; } = AppRuntime.Service.Resolve<RealtimeInventoryService>();
        /// <summary>
        /// Stays null when there is no ONHAND or PDA composition; later steps check for null before
        /// using it.
        /// </summary>
        protected EntityList<RealtimeInventory> Inventories;

        private SupplyOnwayService SupplyOnwayCtrl { get; set; } = AppRuntime.Service.Resolve<SupplyOnwayService>();
        protected EntityList<SupplyOnway> Supplys;

        /// <summary>
        /// Ids are the demand-management Ids to complete, and is_auto is passed on to the load and
        /// validate steps.
        /// </summary>
        public virtual void DemandManagementComplete(List<double> Ids, bool is_auto)
        {
            LoadBaseData(Ids, is_auto);
            MergeValidate(is_auto);
            CompleteDate();
            SaveData(Ids);
        }

        public virtual void LoadBaseData(List<double> ids, bool is_auto)
        {
            DemandManagementDic = new Dictionary<double, DemandManagement>();

            DemandManagementList = DemandCtrl.GetUploadDemandList(ids);
            // Grouping by Id collapses duplicate rows in the loaded list to the first one, where
            // ToDictionary alone would throw.
            DemandManagementDic = DemandManagementList.GroupBy(p => p.Id).ToDictionary(p => p.Key, p => p.FirstOrDefault());
            List<double> demandManagementIds = DemandManagementList.Select(x => x.Id).ToList();

            // Compositions are fetched for the Ids that were actually loaded, not the requested
            // ones, so unknown Ids contribute nothing.
            ManualDemandCompositions = DemandCtrl.GetManualDemandCompositions(demandManagementIds);


            // This must come after the composition load, since the totals are built from
            // ManualDemandCompositions.
            CreateAssignQty();
        }

        public virtual void MergeValidate(bool is_auto)
        {
            foreach (var key in this.DemandManagementDic.Keys)
            {
                EntityList<DemandComposition> composition = this.DemandManagementDic[key].DemandCompositionList;
                // Counts compositions whose CreateType is anything other than Input; a demand
                // passes only when this count is zero.
                int count = composition.Count(p => (DemandCompositionType)p.CreateType != DemandCompositionType.Input);

                if (count > 0)
                {
                    // The first offending demand stops the whole run before any state is changed
                    // or saved.
                    throw new Domain.Validation.ValidationException("需求管理[{0}]组成数据包含非录入状态。".L10nFormat(this.DemandManagementDic[key].Code));
                }
            }
        }

        public virtual void CompleteDate()
        {
            DemandManagementList.ForEach(p =>
            {
                p.DemandState = DemandState.Complete;
                // The whole demand quantity becomes assigned, e.g. Qty 40 gives AssignQty 40
                // whatever was assigned before.
                p.AssignQty = p.Qty;
            });

            // Passing true moves the summed composition quantities from available to allotted on
            // the loaded inventory and supply rows.
            UpdateAssignQtyOrder(true);
        }

        public virtual void SaveData(List<double> ids)
        {
            // The demand, inventory and supply saves share one scope; Complete is reached only if
            // every save returns without throwing.
            using (var tran = DbAccesserFactory.TransactionScope(ApsCoreEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                //更新订单行状态
                EditOrderLineState(ids);

                RepositoryFactory.Save(DemandManagementList);
                // The inventory and supply lists are saved only when CreateAssignQty loaded them.
                if (Inventories != null && Inventories.Any())
                {
                    RepositoryFactory.Save(Inventories);
                }

                if (Supplys != null && Supplys.Any())
                {
                    RepositoryFactory.Save(Supplys);
                }

                tran.Complete();
            }
        }

        /// <summary>
        /// This is called inside the transaction scope before the saves; the base version does
        /// nothing.
        /// </summary>
        public virtual void EditOrderLineState(List<double> Ids)
        {

        }

        private void CreateAssignQty()
        {
            AssignQtyDic = new Dictionary<DemandSupplyType, Dictionary<double, decimal>>();
            AssignQtyDic[DemandSupplyType.PO] = new Dictionary<double, decimal>();    //采购在途
            AssignQtyDic[DemandSupplyType.PDA] = new Dictionary<double, decimal>();   //生产在途
            AssignQtyDic[DemandSupplyType.ONHAND] = new Dictionary<double, decimal>();//现有量

            foreach (var item in ManualDemandCompositions)
            {
                // DEMAND rows are skipped, and rows without a SourceOrderId are also left out of
                // the totals.
                if (item.DemandSupplyType == DemandSupplyType.DEMAND)
                    continue;

                if (item.SourceOrderId.HasValue)
                {
                    var SourceOrderId = item.SourceOrderId.Value;
                    if (AssignQtyDic[item.DemandSupplyType].ContainsKey(SourceOrderId))
                    {
                        // Quantities for the same type and source add up, e.g. two PO rows for
                        // source 7 with 3 and 5 give AssignQtyDic[PO][7] = 8.
                        AssignQtyDic[item.DemandSupplyType][SourceOrderId] += item.DemandQty;
                    }
                    else
                    {
                        AssignQtyDic[item.DemandSupplyType][SourceOrderId] = item.DemandQty;
                    }
                }
            }

            // ONHAND and PDA sources both resolve to realtime inventory rows, so their Ids are
            // fetched in a single call.
            if (AssignQtyDic[DemandSupplyType.ONHAND].IsNotEmpty() || AssignQtyDic[DemandSupplyType.PDA].IsNotEmpty())
            {
                var inventoryIds = new List<double>();
                if (AssignQtyDic[DemandSupplyType.ONHAND].IsNotEmpty())
                    inventoryIds.AddRange(AssignQtyDic[DemandSupplyType.ONHAND].Keys.ToList());
                if (AssignQtyDic[DemandSupplyType.PDA].IsNotEmpty())
                    inventoryIds.AddRange(AssignQtyDic[DemandSupplyType.PDA].Keys.ToList());

                Inventories = RealtimeInventoryCtrl.GetRealtimeInventory(inventoryIds);
            }


            if (AssignQtyDic[DemandSupplyType.PO].Count > 0)
            {
                List<double> ids = AssignQtyDic[DemandSupplyType.PO].Keys.ToList();
                // PO sources resolve to on-way supply rows instead.
                Supplys = SupplyOnwayCtrl.GetOnWaySupplys(ids);
            }
        }

        /// <summary>
        /// 更新已分配量
        /// </summary>
        private void UpdateAssignQtyOrder(bool v)
        {
            if (Inventories != null && Inventories.Any())
            {
                Inventories.ForEach(x =>
                {
                    // An inventory Id found under ONHAND takes only the ONHAND total; the PDA
                    // branch is checked only when ONHAND has no entry.
                    if (AssignQtyDic[DemandSupplyType.ONHAND].ContainsKey(x.Id))
                    {
                        if (v)
                        {
                            // With v true the total leaves available and enters allotted, e.g.
                            // available 100, allotted 0 and a total of 8 give 92 and 8; v false
                            // reverses this.
                            x.AvailableQty -= AssignQtyDic[DemandSupplyType.ONHAND][x.Id];
                            x.AllottedQty += AssignQtyDic[DemandSupplyType.ONHAND][x.Id];
                        }
                        else
                        {
                            x.AvailableQty += AssignQtyDic[DemandSupplyType.ONHAND][x.Id];
                            x.AllottedQty -= AssignQtyDic[DemandSupplyType.ONHAND][x.Id];
                        }
                    }
                    else if (AssignQtyDic[DemandSupplyType.PDA].ContainsKey(x.Id))
                    {
                        if (v)
                        {
                            x.AvailableQty -= AssignQtyDic[DemandSupplyType.PDA][x.Id];
                            x.AllottedQty += AssignQtyDic[DemandSupplyType.PDA][x.Id];
                        }
                        else
                        {
                            x.AvailableQty += AssignQtyDic[DemandSupplyType.PDA][x.Id];
                            x.AllottedQty -= AssignQtyDic[DemandSupplyType.PDA][x.Id];
                        }
                    }
                });
            }

            if (Supplys != null && Supplys.Any())
            {
                Supplys.ForEach(x =>
                {
                    if (AssignQtyDic[DemandSupplyType.PO].ContainsKey(x.Id))
                    {
                        // For on-way supply only the allotted quantity is adjusted; the available
                        // quantity is left unchanged.
                        if (v)
                            x.AllottedQty += AssignQtyDic[DemandSupplyType.PO][x.Id];
                        else
                            x.AllottedQty -= AssignQtyDic[DemandSupplyType.PO][x.Id];
                    }
                });
            }
        }
    }
}
