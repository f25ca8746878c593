using System.Collections.Generic;
using System.Data;

namespace CYVIVO.FMEA.Import
{
    /// <summary>
    /// 主从Sheet页数据DTO
    /// </summary>
    [System.Serializable]
    public class MasterSubordinateImportData
    {
        /// <summary>
        /// 主sheet页
        /// </summary>
        public string MasterSheetName { get; set; }

        /// <summary>
        /// 从sheet页
        /// </summary>
        public List<string> SubordinateSheetNameList { get; set; }

        /// <summary>
        /// 主sheet页数据集
        /// </summary>
        public DataTable MasterDataTable { get; set; }

        /// <summary>
        /// 从sheet页数据集
        /// </summary>
        public List<DataTable> SubordinateDataTables { get; set; } 

        /// <summary>
        /// Name of the column that links rows of the master sheet to rows of the subordinate
        /// sheets.
        /// </summary>
        public string AssociationColumnName { get; set; }
    }
}
