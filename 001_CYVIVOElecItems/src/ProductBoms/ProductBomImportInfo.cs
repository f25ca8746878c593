/*
 * Carries the user's import choices: the target solution, BOM and product ids, and whether the
 * source file is CSV.
 */
using System;

namespace CYVIVO.Elec.Items.ProductBoms
{
    [Serializable]
    public class ProductBomImportInfo
    {
        public double SelectedSolutionId { get; set; }
        public double BomId { get; set; }
        public double ProductId { get; set; }
        /// <summary>
        /// 是否是csv文件
        /// </summary>
        public bool IsCSV { get; set; }
    }
}
