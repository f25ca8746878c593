/*
 * Serial-number records that all share a serial string and a decimal quantity from AsnSnDataBase.
 * AsnSnData adds the serial state and the owning ASN detail id. AsnSnItemData adds the package,
 * the item code, name and unit, and the detail id. AsnSnGroudingData adds a line number, package,
 * LPN and a confirmation flag.
 */
using System;

namespace CYVIVO.WMS.Receipt
{
    [Serializable]
    public class AsnSnDataBase
    {
        public string Sn { get; set; }
        public decimal Qty { get; set; }
    }

    [Serializable]
    public class AsnSnData : AsnSnDataBase
    {
        public WMS.Common.SNState SNState { get; set; }
        public Double AsnDetailId { get; set; }
    }

    [Serializable]
    public class AsnSnItemData : AsnSnDataBase
    {
        public string PackageNo { get; set; }
        public string ItemCode { get; set; }
        public string ItemName { get; set; }
        public string ItemUnitName { get; set; }
        public Double AsnDetailId { get; set; }
    }

    public class AsnSnGroudingData:AsnSnDataBase
    {
        public string LineNo { get; set; }
        public string PackageNo { get; set; }
        public string Lpn { get; set; }
        public bool GroudingConfirm { get; set; }
    }
}
