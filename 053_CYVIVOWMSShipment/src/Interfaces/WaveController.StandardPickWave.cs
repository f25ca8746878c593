/*
 * Filters wave plans for standard wave picking on one query object, adds each optional filter only
 * when its argument is usable, and returns one page with view properties loaded; it also declares
 * the kinds a wave-pick scan can resolve to.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Inventory.Commom;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    public partial class WaveController
    {
        /// <summary>
        /// 标准波次拣货的波次：本仓库、未取消、有已运行未拣货的分配明细；
        /// 关键字按波次编码，日期按创建当天（含当天零点，不含次日零点），播种方式为有效值时按其筛选
        /// </summary>
        private EntityList<WavePlan> GetStandardPickingOrder(double warehouseId, string keyword, int type, DateTime? searchDate, PagingInfo pagingInfo)
        {
            var query = Query<WavePlan>().Where(p => p.WarehouseId == warehouseId && p.WaveState != WaveState.Cancel);
            // The Exists subquery lists each wave plan once, however many of its assignments
            // match.
            query.Exists<WavePlanAssign>((w, a) => a.Where(p => p.WavePlanId == w.Id && p.IsRun == true && p.IsPicking == false));
            if (!string.IsNullOrEmpty(keyword))
            {
                keyword = ToolController.ConvertKeyword(keyword);
                query.Where(p => p.Code.Contains(keyword));
            }
            // An undefined number such as -1 applies no sow-type filter.
            if (Enum.IsDefined(typeof(SowType), type))
            {
                var sowType = (SowType)type;
                query.Where(p => p.SowType == sowType);
            }
            if (searchDate.HasValue)
            {
                // No date truncation happens here, so a searchDate with a time part shifts both
                // bounds by that time.
                var endTime = searchDate.Value.AddDays(1);
                query.Where(p => p.CreateDate >= searchDate && p.CreateDate < endTime);
            }
            return query.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }

    /// <summary>
    /// 波次拣货扫描识别出的类型
    /// </summary>
    public enum ScanRecognitionType
    {
        /// <summary>库位</summary>
        StorageLocationCode = 0,
        /// <summary>LPN</summary>
        LPNCode = 1,
        /// <summary>序列号或批次号</summary>
        SnOrLotCode = 2,
    }
}
