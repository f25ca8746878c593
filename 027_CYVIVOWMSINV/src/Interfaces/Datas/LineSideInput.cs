/*
 * Serializable input holding an item id and an integer required quantity.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.WMS.INV.Interfaces.Datas
{
    [Serializable]
    public class LineSideInput
    {
        public double ItemId { get; set; }
        public int RequireQty { get; set; }
    }
}
