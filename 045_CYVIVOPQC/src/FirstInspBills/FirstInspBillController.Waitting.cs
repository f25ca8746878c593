/*
 * Lists today's undone first-inspection bills for the waiting board, with optional workshop and
 * line arguments.
 */
using System;
using System.Collections.Generic;
using CYVIVO.Core.Inspections;
using CYVIVO.Domain;
using CYVIVO.QMS.Common;

namespace CYVIVO.PQC.FirstInspBills
{
    public partial class FirstInspBillController
    {
        /// <summary>
        /// 今天的待检首检单（待检看板用）：可按车间、产线（产线 Id 的文本）过滤
        /// </summary>
        public virtual EntityList<FirstInspBill> GetWattingInspFirstBills(double? workShopId = null, string[] lineId = null)
        {
            // Today starts at local midnight, so bills created on earlier days are left out.
            var query = Query<FirstInspBill>().Where(p => p.InspectionStatus == InspectionStatus.Undone && p.CreateDate >= DateTime.Now.Date);
            if (workShopId.HasValue)
                query.Where(p => p.WorkShopId == workShopId);
            if (lineId != null)
            {
                var ids = new List<double>();
                // Each line id text goes through double.Parse, so a non-numeric entry throws a
                // FormatException.
                lineId.ForEach(p => ids.Add(double.Parse(p)));
                query.Where(ids.CreateContainsExpression<FirstInspBill>("x", nameof(FirstInspBill.LineId)));
            }
            return query.ToList();
        }
    }
}
