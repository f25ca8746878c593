/*
 * Pairs a MaterialBill with an error message so both can be returned together.
 */
using CYVIVO.Warehouses;
using System;

namespace CYVIVO.EMS.WMS.MaterialBills.MachineBills.ViewModels
{
    [Serializable]

    public class MachineBillInfo
    {
        public MaterialBill Data { get; set; }

        public string ErrMsg { get; set; }
    }
}
