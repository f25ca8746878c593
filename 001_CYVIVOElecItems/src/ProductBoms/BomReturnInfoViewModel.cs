/*
 * Result of a BOM import: the parsed detail rows plus a message. ImportProcess treats an empty
 * message with rows present as success.
 */
using CYVIVO.Elec.Core.ProductBoms;
using System;
using System.Collections.Generic;

namespace CYVIVO.Elec.Items.ProductBoms
{
    [Serializable]
    public class BomReturnInfoViewModel
    {
        public List<ProductBomDetailViewModel> DataList { get; set; }
        public string StrMsg { get; set; }
    }
}
