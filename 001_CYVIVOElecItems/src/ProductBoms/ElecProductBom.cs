using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Items;
namespace CYVIVO.Elec.Items.ProductBoms
{
    [Serializable]
    [Label("电子行业产品BOM")]
    [RootEntity]
    public class ElecProductBom : ProductBom
    {
        /// <summary>
        /// Field name string for the main material; renaming it changes the name other code looks
        /// up.
        /// </summary>
        public const string MainMaterialCode = "MainMaterialCode";
    }
}
