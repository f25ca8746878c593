using System.Collections.Generic;
using System.Data;

namespace CYVIVO.Common.ImportHelper
{
    /// <summary>
    /// 业务导入接口：导入的列、各列的校验规则与通过校验的数据的业务处理。
    /// ImportController 按 ColumnNameList 的位置读取行数据，按 ColumnValidList 校验后把通过的行交给 ProcessBusinessDataHandle。
    /// </summary>
    public interface IBusinessImport
    {
        /// <summary>
        /// 列名（与导入表的列顺序一致）
        /// </summary>
        List<string> ColumnNameList { get; }

        /// <summary>
        /// 列校验规则，键为列名
        /// </summary>
        Dictionary<string, ValidColumn> ColumnValidList { get; set; }

        /// <summary>
        /// 创建列校验规则，返回用于本次导入的业务导入对象
        /// </summary>
        IBusinessImport CreaetColumnValid();

        /// <summary>
        /// 处理通过格式校验的数据
        /// </summary>
        /// <param name="drs">通过校验的行</param>
        void ProcessBusinessDataHandle(DataRow[] drs);
    }

    /// <summary>
    /// 带预处理的业务导入接口：格式校验之前先处理整张导入表
    /// </summary>
    public interface IBusinessImportExt : IBusinessImport
    {
        /// <summary>
        /// 格式校验之前处理导入表
        /// </summary>
        /// <param name="dt">导入表</param>
        void PreBusinessDataHandle(DataTable dt);
    }

    /// <summary>
    /// 列校验方法
    /// </summary>
    /// <param name="content">单元格的值</param>
    /// <param name="tip">未通过时的提示</param>
    /// <param name="dr">所在行</param>
    /// <returns>是否通过</returns>
    public delegate bool Validation(object content, out string tip, DataRow dr);

    /// <summary>
    /// 导入完成回调
    /// </summary>
    /// <param name="drSuccess">导入成功的行</param>
    /// <param name="drFailed">导入失败的行（消息列中为原因）</param>
    public delegate void ImportCompleted(DataRow[] drSuccess, DataRow[] drFailed);
}
