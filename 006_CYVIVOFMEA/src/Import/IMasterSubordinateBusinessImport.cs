using System.Collections.Generic;
using System.Data;
using CYVIVO.Common.ImportHelper;

namespace CYVIVO.FMEA.Import
{
    /// <summary>
    /// 主从Sheet页业务导入接口：主sheet页的列与校验、各从sheet页的列与校验，
    /// 通过校验的数据按sheet页名交给 ProcessBusinessDataHandle 处理
    /// </summary>
    public interface IMasterSubordinateBusinessImport
    {
        /// <summary>
        /// 主sheet页列名
        /// </summary>
        List<string> MasterColumnNameList { get; set; }

        /// <summary>
        /// 主从sheet页的关联列名
        /// </summary>
        string AssociationColumnName { get; set; }

        /// <summary>
        /// 主sheet页列校验规则，键为列名
        /// </summary>
        Dictionary<string, ValidColumn> MasterColumnValidList { get; set; }

        /// <summary>
        /// 各从sheet页的列名，键为从sheet页名
        /// </summary>
        Dictionary<string, List<string>> SubordinateColumnNameDic { get; set; }

        /// <summary>
        /// 各从sheet页的列校验规则，键为从sheet页名
        /// </summary>
        Dictionary<string, Dictionary<string, ValidColumn>> SubordinateColumnValidDic { get; set; }

        /// <summary>
        /// 创建列校验规则，返回用于本次导入的业务导入对象
        /// </summary>
        IMasterSubordinateBusinessImport CreateColumnValid();

        /// <summary>
        /// 处理通过校验的数据
        /// </summary>
        /// <param name="correctDataRowDic">各sheet页（主sheet页与从sheet页）通过校验的行，键为sheet页名</param>
        void ProcessBusinessDataHandle(Dictionary<string, DataRow[]> correctDataRowDic);
    }
}
