using System.Collections.Generic;


namespace CYVIVO.Items.Udis.Models {
    /// <summary>
    /// UDI产品视图
    /// </summary>
    internal class UdiItemImportModel {
        /// <summary>
        /// UDI产品
        /// </summary>
        public UdiItem UdiItem { get; set; }

        /// <summary>
        /// 物料编码
        /// </summary>
        public List<string> ItemCodeList { get; set; }
    }
}
