/*
 * Carries one assignment row for unpicking: the assignment id as a double and as text, the
 * quantity to unpick, and its SN entries in a list that starts empty.
 */
using System.Collections.Generic;
namespace CYVIVO.WMS.Shipment.Interfaces
{
    public class SubmitUnPickAssignData
    {
        public double SoAssignId { get; set; }
        /// <summary>
        /// 后台用于校验UpdateDate的是否发生被修改
        /// </summary>
        public string AssignId { get; set; }

        public decimal UnPickQty { get; set; }

        public List<LabelSnData> LabelSnDatas { get; set; } = new List<LabelSnData>();
    }
}
