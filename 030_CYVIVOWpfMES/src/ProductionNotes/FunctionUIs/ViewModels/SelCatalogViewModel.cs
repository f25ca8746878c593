using System.Collections.Generic;
using CYVIVO.Common.Catalogs;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.ViewModels
{
    /// <summary>
    /// 快码选择的模型：CatalogItems 为可选的快码，SelCatalog 为选中的快码
    /// </summary>
    public class SelCatalogViewModel
    {
        /// <summary>可选的快码</summary>
        public List<Catalog> CatalogItems { get; set; }

        /// <summary>选中的快码</summary>
        public Catalog SelCatalog { get; set; }
    }
}
