/*
 * Answers questions about curved rechecks for other modules by querying CurvedCheckAgain records.
 * One method reports whether a stock-move line has finished its recheck. The other collects the
 * latest recheck dates for all lots of one production note, keyed by lot and item.
 */
using CYVIVO.Domain;
using CYVIVO.EventMessages.QMS.CurvedCheckAgains;
using CYVIVO.QMS.CurvedCheckAgains;
using System.Linq;
using System;
using System.Collections.Generic;
using CYVIVO.MES.ProductionNotes;


namespace CYVIVO.QMS.Interface
{
    /// <summary>
    /// 本糖线是否已经复检完毕
    /// </summary>
    public class ICurvedCheckAgainController : DomainController, ICurvedCheckAgain
    {
        /// <summary>
        /// Returns null when no record matches the move number and line number. Otherwise it
        /// returns true only if the first matching record's status is Inspectioned, so false means
        /// a record exists but is not yet inspected.
        /// </summary>
        public bool? IsFinishCurvedCheckAgain(string onhandMoveNo, string onhandMoveLineNo)
        {
            var curvedCheckAgain = this.Query<CurvedCheckAgain>().Where(p=>p.OnhandMoveNo == onhandMoveNo && p.OnhandMoveLineNo == onhandMoveLineNo)
                .FirstOrDefault();
            if (curvedCheckAgain is null)
            {
                return null;
            }
            return curvedCheckAgain.InspectionStatus == InspectionStatusEnum.Inspectioned;
        }

        /// <summary>
        /// 获取弯曲复检批次的检查日期：key 为“批次-物料Id”，value 为检查日期
        /// </summary>
        /// <param name="sourceNoteId">生产通知单主键</param>
        public Dictionary<string, DateTime?> GetRecheckDateDict(double sourceNoteId)
        {
            var result = new Dictionary<string, DateTime?>();
            var note = RF.GetById<ProductionNote>(sourceNoteId);
            // A missing note, or one without a number, gives an empty dictionary rather than an
            // exception.
            if (note == null || string.IsNullOrEmpty(note.No)) return result;
            var checks = this.Query<CurvedCheckAgain>().Where(p => p.ProductionNoteNo == note.No).ToList();
            foreach (var check in checks)
            {
                // For example, LotNo "L1" with ItemId 5 gives the key "L1-5". A stored null date
                // is replaced by any later record for the same key.
                var key = check.LotNo + "-" + check.ItemId.ToString();
                // 同一批次多次复检时取最近的检查日期
                if (!result.TryGetValue(key, out var date) || date == null || check.CheckTime > date)
                    result[key] = check.CheckTime;
            }
            return result;
        }

    }
}
