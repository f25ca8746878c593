/*
 * A serializable pair of an item id and a fitting number.
 */
using System;

namespace CYVIVO.EMS.Repairs.Manages.ViewModels
{
    [Serializable]
    public class CheckSameItemData
    {
        public double ItemId { get; set; }
        public string FittingNo { get; set; }
    }
}
