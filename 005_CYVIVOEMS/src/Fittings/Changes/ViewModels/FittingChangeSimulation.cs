/*
 * Preloads into four dictionaries the records that a simulated replacement needs for a batch of
 * change rows. LoadRelateInfo collects distinct ids and serial numbers from the rows. It then
 * makes one FittingController query per kind of record and indexes the results: earlier change
 * records by account and unit, new and old fitting records by serial number plus item id, and the
 * change records the rows refer to by their id.
 */
using CYVIVO.Domain;
using CYVIVO.EMS.Fittings.Manages;
using CYVIVO.Services;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.EMS.Fittings.Changes.ViewModels
{
    /// <summary>
    /// 配件更换信息-模拟更换
    /// </summary>
    public class FittingChangeSimulation
    {
        /// <summary>
        /// All four maps start empty, so lookups work, and find nothing, before LoadRelateInfo
        /// runs.
        /// </summary>
        public FittingChangeSimulation()
        {
            #region 实列化
            //已更换过的记录
            DicOldChangeRecords = new Dictionary<double, FittingChangeRecord>();
            //设备投入账单元
            DicAccountUnits = new Dictionary<DicAccountUnitKey, FittingChangeRecord>();
            //新配件
            DicFittingNoItems = new Dictionary<DicFittingNoItemKey, FittingManage>();
            //原配件
            DicOldFittingNoItems = new Dictionary<DicFittingNoItemKey, FittingManage>();
            #endregion
        }

        public Dictionary<double, FittingChangeRecord> DicOldChangeRecords { get; set; }

        public Dictionary<DicAccountUnitKey, FittingChangeRecord> DicAccountUnits { get; set; }

        public Dictionary<DicFittingNoItemKey, FittingManage> DicFittingNoItems { get; set; }

        public Dictionary<DicFittingNoItemKey, FittingManage> DicOldFittingNoItems { get; set; }

        public void LoadRelateInfo(FittingChange fittingChange, List<FittingChangeDetailViewModel> changeDetailVMs)
        {
            // The controller is resolved from the service container on each call.
            FittingController fittingController = AppRuntime.Service.Resolve<FittingController>();

            //设备投入账单元
            List<double?> unitIds = changeDetailVMs.Select(p => p.EquipUnitId).Distinct().Cast<double?>().ToList();

            List<double> equipaccountIds = changeDetailVMs.Select(p => p.EquipAccountId).Distinct().ToList();

            EntityList<FittingChangeRecord> fittingAccountUnits = fittingController.GetRecordsByUnitIdOrAccountId(unitIds, equipaccountIds);

            foreach (var item in fittingAccountUnits)
            {
                // Each returned record needs a UnitId, because the key reads UnitId.Value.
                DicAccountUnitKey key = new DicAccountUnitKey { EquipAccountId = item.EquipAccountId, EquipUnitId = item.UnitId.Value };
                // Only the first record returned for each account-unit pair is kept, so which one
                // wins depends on the query's order.
                if (!DicAccountUnits.ContainsKey(key))
                    DicAccountUnits.Add(key, item);
            }

            //新配件
            List<double> newItemIds = changeDetailVMs.Where(p => p.ItemId != 0).Select(p => p.ItemId).Distinct().ToList();
            List<string> newFittingNos = changeDetailVMs.Where(p => p.FittingNo.IsNotEmpty()).Select(p => p.FittingNo).Distinct().ToList();
            // This is the same lookup made below for the removed fittings, but with the old flag
            // false.
            EntityList<FittingManage> fitsManages = fittingController.GetFittingManages(newFittingNos, newItemIds, false);

            foreach (var item in fitsManages)
            {
                DicFittingNoItemKey key = new DicFittingNoItemKey { FittingNo = item.FittingNo, ItemId = item.ItemId };
                if (!DicFittingNoItems.ContainsKey(key))
                    DicFittingNoItems.Add(key, item);
            }

            //已更换过的记录
            List<double> oldRecordChangeIds = changeDetailVMs.Where(p => p.FittingChangeRecordId != 0).Select(p => p.FittingChangeRecordId).Distinct().ToList();
            var oldChangeRecords = fittingController.GetFittingChangeRecords(oldRecordChangeIds);
            // ToDictionary throws if two returned records share an Id, unlike the guarded Add
            // loops used for the other maps; it also replaces the instance created in the
            // constructor.
            DicOldChangeRecords = oldChangeRecords.ToDictionary(p => p.Id);

            //原配件
            List<double> itemIds = oldChangeRecords.Select(p => p.ItemId).Distinct().ToList();
            // The old item ids were taken from the change records loaded above, since the rows
            // carry the old item only as a text code.
            List<string> fittingNos = changeDetailVMs.Where(p => p.OldFittingNo.IsNotEmpty()).Select(p => p.OldFittingNo).Distinct().ToList();
            var oldFittingManages = fittingController.GetFittingManages(fittingNos, itemIds, old: true);
            foreach (var item in oldFittingManages)
            {
                DicFittingNoItemKey key = new DicFittingNoItemKey { FittingNo = item.FittingNo, ItemId = item.ItemId };
                if (!DicOldFittingNoItems.ContainsKey(key))
                    DicOldFittingNoItems.Add(key, item);
            }
        }
    }
}
