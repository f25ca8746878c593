/*
 * Finds the serial-label rows that belong to one lot-LPN on-hand record, and loads labels by their
 * numbers. GetLpnPackingLabelSns loads the on-hand row and queries serials by warehouse, location
 * and item. It then filters them in memory on the remaining fields through Same.
 * GetLpnPackingLabelSnsBySql reduces that result to label numbers. GetPackingLabelsNoView
 * deduplicates the numbers and hands them to SplitContains.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Inventory.Onhands;

namespace CYVIVO.WMS.Common
{
    public partial class PackingLabelExController
    {
        /// <summary>
        /// 取一条批次LPN库存下的序列号：仓库、库位、LPN、物料、批次、货主、项目、任务、库存状态、扩展属性都与库存相同
        /// </summary>
        /// <param name="lotLpnOnhandId">批次LPN库存Id</param>
        public virtual EntityList<PackingLabelSn> GetLpnPackingLabelSns(double lotLpnOnhandId)
        {
            var result = new EntityList<PackingLabelSn>();
            var onhand = Query<LotLpnOnhand>().Where(p => p.Id == lotLpnOnhandId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            // An unknown id yields an empty list, not null.
            if (onhand == null) return result;

            var sns = Query<PackingLabelSn>()
                .Where(p => p.WarehouseId == onhand.WarehouseId && p.StorageLocationId == onhand.StorageLocationId && p.ItemId == onhand.ItemId)
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            foreach (var sn in sns)
            {
                // State must match exactly, while text fields go through Same, so a serial with
                // Lpn "*" matches an on-hand row whose Lpn is null.
                if (Same(sn.Lpn, onhand.Lpn) && Same(sn.Lot, onhand.LotCode) && Same(sn.StorerCode, onhand.StorerCode)
                    && Same(sn.ProjectNo, onhand.ProjectNo) && Same(sn.TaskNo, onhand.TaskNo) && Same(sn.ItemExtProp, onhand.ItemExtProp)
                    && sn.OnhandState == onhand.State)
                    result.Add(sn);
            }
            return result;
        }

        /// <summary>
        /// 取一条批次LPN库存下序列号的标签号
        /// </summary>
        /// <param name="lotLpnOnhandId">批次LPN库存Id</param>
        public virtual List<string> GetLpnPackingLabelSnsBySql(double lotLpnOnhandId)
        {
            // Numbers keep the serial order, and duplicates are not removed.
            return GetLpnPackingLabelSns(lotLpnOnhandId).Select(p => p.PackingLabelNo).ToList();
        }

        /// <summary>
        /// 按标签号取标签（不加载视图属性）
        /// </summary>
        /// <param name="labelNos">标签号</param>
        public virtual EntityList<PackingLabelEx> GetPackingLabelsNoView(List<string> labelNos)
        {
            // Null or empty input returns an empty list without querying.
            if (labelNos == null || !labelNos.Any()) return new EntityList<PackingLabelEx>();
            return EntityQueryerExtension.SplitContains<PackingLabelEx, string>(labelNos.Distinct().ToList(), nos =>
            {
                var list = nos.ToList();
                return Query<PackingLabelEx>().Where(p => list.Contains(p.No)).ToList();
            });
        }

        /// <summary>
        /// 空串与 "*" 视为相同（LPN、货主等未填时的写法）
        /// </summary>
        private static bool Same(string a, string b)
        {
            // Null, empty and "*" all become empty, so Same("*", null) is true but Same("A", "*")
            // is false.
            string Norm(string s) => string.IsNullOrEmpty(s) || s == "*" ? string.Empty : s;
            return Norm(a) == Norm(b);
        }
    }
}
