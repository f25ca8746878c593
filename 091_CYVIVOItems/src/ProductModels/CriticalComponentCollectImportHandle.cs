/*
 * Imports critical-component collection rows for one product model. The validators registered by
 * CreaetColumnValid resolve each process name and each component-type catalog name to an id, and
 * cache the results in dicProcessId and dicCatalogId. ProcessBusinessDataHandle then passes the
 * rows through VaildData, which marks rows repeated in the file and rows that match records the
 * product model already has. It saves one CriticalComponentCollect for each row left unmarked,
 * using the cached ids. The column validators must run before ProcessBusinessDataHandle, because
 * the caches are read there with the dictionary indexer. Errors build up as text in the message
 * column of each row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using CYVIVO.Domain;
using CYVIVO.Common.ImportHelper;
using System.Data;
using CYVIVO.Common.Catalogs;
using CYVIVO.Common;
using CYVIVO.Interfaces;
using CYVIVO.Domain.Validation;
using CYVIVO.Services;

namespace CYVIVO.Items.ProductModels
{
    [Service(FallbackType = typeof(CriticalComponentCollectImportHandle), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class CriticalComponentCollectImportHandle : IBusinessImport, IDisposable
    {
        /// <summary>
        /// Maps a process name to its process id. VaildProcessName fills it, and VaildData and
        /// ProcessBusinessDataHandle read it. It is null until the first validation call, and
        /// Dispose sets it back to null.
        /// </summary>
        private Dictionary<string, double> dicProcessId = null;
        /// <summary>
        /// Maps a component-type catalog name to its catalog id. VaildCatalogName fills it, and it
        /// follows the same lifetime as dicProcessId.
        /// </summary>
        private Dictionary<string, double> dicCatalogId = null;

        #region 属性
        /// <summary>
        /// The order of these headers matters. ColIndex returns a header's position in this list,
        /// and VaildData reads positions 0 and 1 as the process name and the catalog name.
        /// </summary>
        public List<string> ColumnNameList { get; set; } = new List<string>() { "采集工序名称", "关重件类型", "是否必录" };

        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }

        /// <summary>
        /// 定义有效列
        /// </summary>
        /// <returns></returns>
        public IBusinessImport CreaetColumnValid()
        {
            // The dictionary is rebuilt on every call, so calling this again replaces the
            // validators and Dictionary.Add never meets a duplicate key.
            ColumnValidList = new Dictionary<string, ValidColumn>();
            ColumnValidList.Add(ColumnNameList[0], new ValidColumn(ImportDataType.STRING, isRequire: true, VaildProcessName));
            ColumnValidList.Add(ColumnNameList[1], new ValidColumn(ImportDataType.STRING, isRequire: true, VaildCatalogName));
            ColumnValidList.Add(ColumnNameList[2], new ValidColumn(ImportDataType.BOOLEAN, isRequire: true, VaildIsRequired));

            return this;
        }

        public void Dispose()
        {
            if (dicProcessId != null) { dicProcessId.Clear(); dicProcessId = null; }
            if (dicCatalogId != null) { dicCatalogId.Clear(); dicCatalogId = null; }
        }

        /// <summary>
        /// 验证采集工序名称
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="messageTip"></param>
        /// <returns></returns>
        private bool VaildProcessName(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;

            if (dicProcessId == null) dicProcessId = new Dictionary<string, double>();

            string proName = obj.ToString();
            // A cache hit skips the service query, so 100 rows that name the same process cause
            // only one lookup.
            if (dicProcessId.ContainsKey(proName))
                return true;

            // A null result means no process has that name. The cell text is used exactly as
            // given, with no trimming.
            double? proId = AppRuntime.Service.Resolve<IProcessQueryService>().GetProcessIdByName(proName);
            if (proId != null)
            {
                dicProcessId.Add(proName, proId.Value);
                return true;
            }

            messageTip = ":[{0}]工序不存在;".L10nFormat(proName);
            return false;
        }

        /// <summary>
        /// 关重件类型验证
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="messageTip"></param>
        private bool VaildCatalogName(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;

            if (dicCatalogId == null) dicCatalogId = new Dictionary<string, double>();

            string name = obj.ToString();
            if (dicCatalogId.ContainsKey(name))
                return true;

            // On each cache miss, the whole catalog list for
            // CriticalComponentCollect.CatalogTypeKey is loaded and matched on Name with exact,
            // case-sensitive string equality.
            var cc = AppRuntime.Service.Resolve<CatalogController>().GetCatalogList(CriticalComponentCollect.CatalogTypeKey).FirstOrDefault(c => c.Name == name);
            if (cc != null)
            {
                dicCatalogId.Add(name, cc.Id);
                return true;
            }

            messageTip = ":[{0}]关重件类型快码不存在;".L10nFormat(name);
            return false;
        }

        /// <summary>
        /// 是否必录
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="messageTip"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        private bool VaildIsRequired(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;
            if (obj == null || string.IsNullOrWhiteSpace(obj.ToString()))
            {
                messageTip = "是否必录不能为空!".L10N();
                return false;
            }

            // After trimming, the accepted values are 是/否, 1/0 and true/false in any letter case,
            // so " TRUE " passes.
            string isRequired = obj.ToString().Trim();
            if (isRequired == "是" || isRequired == "否" || isRequired == "1" 
                || isRequired == "0" || isRequired.ToLower() == "true" || isRequired.ToLower() == "false")
                return true;

            messageTip = ":[{0}]是否必录请填写：是/否;".L10nFormat(isRequired);
            return false;
        }

        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            // Only rows with an empty message column come back, so any row marked by column
            // validation or by VaildData is not saved.
            drs = VaildData(drs);
            if (drs == null || !drs.Any())
                return;

            double proMId = 0;
            // The product model id is read from the first row and used for every row. If it does
            // not parse, it stays 0.
            double.TryParse(drs[0][ImportDataHandle.ParentId].ToString().Trim(), out proMId);

            foreach (DataRow dr in drs)
            {
                string proName = dr.Field<string>(ColIndex("采集工序名称"));
                string catalogName = dr.Field<string>(ColIndex("关重件类型"));
                string requiredStr = dr.Field<string>(ColIndex("是否必录")).Trim();
                // Only 是, 1 and true in any case give true. Every other value that VaildIsRequired
                // accepted, such as 否, 0 or false, gives false.
                bool isRequired = requiredStr == "是" || requiredStr == "1" || requiredStr.ToLower() == "true";

                CriticalComponentCollect ccc = new CriticalComponentCollect();
                ccc.ProductModelId = proMId;
                // Both indexers depend on the caches that the column validators filled for these
                // same names.
                ccc.CollectProcessId = dicProcessId[proName];
                ccc.CollectComponentTypeId = dicCatalogId[catalogName];
                ccc.IsRequired = isRequired;

                // Each row is saved on its own. If a save fails, only that row's message column is
                // marked, the loop goes on, and rows saved earlier stay saved.
                try {
                    RepositoryFactory.Save(ccc);
                }
                catch (Exception ex)
                {
                    // When the data is not reached directly, the inner exception's message is
                    // used, or the outer message if there is no inner exception. Otherwise the
                    // outer message is used.
                    string errorMsg = !AppRuntime.Location.ConnectDataDirectly ? ex.InnerException?.Message ?? ex.Message : ex.Message;
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, errorMsg);
                }
            }
        }

        /// <summary>
        /// 验证数据重复情况
        /// </summary>
        /// <param name="drs"></param>
        /// <returns></returns>
        private DataRow[] VaildData(DataRow[] drs)
        {
            if (drs == null || !drs.Any())
                return new DataRow[] { };

            //验证导入文件重复数据
            var repeatGroup = drs.GroupBy(r => r[0].ToString() + "|" + r[1].ToString()).Where(g => g.Count() > 1).ToList();
            // Rows are grouped on columns 0 and 1 joined with "|", and every row in a group of two
            // or more is marked, including the first. For rows (A,X), (A,X), (A,Y), the first two
            // are both marked.
            repeatGroup.ForEach(g => g.ToList().ForEach(r => AppendErrorMsg(r, ImportDataHandle.MessageColumnName, "导入文件中存在重复行;")));

            //验证是否已存在数据库中
            double proMId = 0;
            double.TryParse(drs[0][ImportDataHandle.ParentId].ToString().Trim(), out proMId);
            // The product model's existing records are loaded once, so each row is checked against
            // them in memory.
            EntityList<CriticalComponentCollect> cccList = AppRuntime.Service.Resolve<ProductModelController>().GetProductModel(proMId).CriticalComponentCollectList;

            foreach (DataRow dr in drs)
            {
                // Rows that already carry a message, from column validation or from the duplicate
                // check above, are not compared with the database.
                if (!string.IsNullOrEmpty(dr[ImportDataHandle.MessageColumnName].ToString()))
                {
                    //内部已出错过滤
                    continue;
                }

                string proName = dr[0].ToString();
                string catalogName = dr[1].ToString();

                // The existence check runs only when both names were resolved to ids in the
                // caches.
                if (dicProcessId.ContainsKey(proName) && dicCatalogId.ContainsKey(catalogName))
                {
                    double proId = dicProcessId[proName];
                    double catalogId = dicCatalogId[catalogName];

                    bool exist = cccList.Any(e => e.CollectProcessId == proId && e.CollectComponentTypeId == catalogId);
                    if (exist)
                        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, "系统中已存在相同工序+关重件类型记录;");
                }
            }

            return drs.Where(r => string.IsNullOrEmpty(r[ImportDataHandle.MessageColumnName].ToString())).ToArray();
        }
        #endregion

        #region 辅助方法
        /// <summary>
        /// Returns -1 when the header is not in ColumnNameList.
        /// </summary>
        private int ColIndex(string columnName)
        {
            return ColumnNameList.IndexOf(columnName);
        }

        private void AppendErrorMsg(DataRow row, string columnName, string errorMsg)
        {
            // Messages are appended, not overwritten, so several errors stay on one row. A null
            // cell starts as an empty string.
            row[columnName] = row[columnName]?.ToString() + errorMsg;
        }
        #endregion
    }
}
