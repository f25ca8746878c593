/*
 * Carries one assignment row of a scan delivery submit: the assignment id as a double and as text,
 * a quantity, UpdateDate, the order detail id and its SN entries.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    public class SubmitDeliveryAssignData
    {
        public double SoAssignId { get; set; }
        /// <summary>
        /// 后台用于校验UpdateDate的是否发生被修改
        /// </summary>
        public string AssignId { get; set; }

        public decimal Qty { get; set; }

        public DateTime UpdateDate { get; set; }

        public double SoDtlId { get; set; }
        public List<LabelSnData> LabelSnDatas { get; set; } = new List<LabelSnData>();

    }
}
