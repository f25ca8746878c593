/*
 * Imports links between items and process tech routes from rows whose columns follow
 * ColumnNameList. CreaetColumnValid must run first: it registers one validator per column, and the
 * item and route validators fill itemCodeDic and proTechRouteDic with text-to-Id entries that
 * ProcessBusinessDataHandle later reads, falling back to 0 for text never cached. ValidDefault
 * lets at most one row marked default through, and none if a default is already stored. Each row
 * becomes a new ItemPlanEx saved in its own autonomous transaction; duplicates and errors go to
 * the row's message column, and Dispose clears both caches.
 */
using System;
using System.Collections.Generic;
using System.Data;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Core.Common;
using CYVIVO.Services;
using CYVIVO.APS.ProcessTechRoutes;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.APS.Common;
using CYVIVO.Domain;
using CYVIVO.Common.ImportHelper;
using CYVIVO.APS.Kitting;
using CYVIVO.Items;

namespace CYVIVO.APS.Items.ImportItemPlanEx
{
    /// <summary>
    /// Transient lifestyle gives each resolve a fresh handler, so the caches and existDefault start
    /// empty for each instance.
    /// </summary>
    [Service(FallbackType = typeof(ImportItemPlanExHandle), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class ImportItemPlanExHandle : System.IDisposable, IBusinessImport
    {
        /// <summary>
        /// Order matters: ColIndex uses each name's position here as the DataRow column index, so
        /// replacing the list through ColumnNameList changes which cells are read.
        /// </summary>
        private List<string> columnNameList = new List<string>() { "物料编码", "制程路线", "是否默认" };

        private Dictionary<string, double> itemCodeDic = new Dictionary<string, double>();

        private Dictionary<string, double> proTechRouteDic = new Dictionary<string, double>();

        /// <summary>
        /// Null until the first ValidDefault call queries the store; afterwards it also turns true
        /// once an imported row is accepted as default.
        /// </summary>
        private bool? existDefault = null;
        
        public List<string> ColumnNameList
        {
            get { return this.columnNameList ; }
            set { this.columnNameList  = value ; }
        }

        public Dictionary<string, ValidColumn> ColumnValidList
        {
            get ;
            set ;
        }

        public IBusinessImport CreaetColumnValid()
        {
            ColumnValidList = new Dictionary<string, ValidColumn>();
            ColumnValidList.Add("物料编码", new ValidColumn(ImportDataType.String, true, new Validation(ValidItem), true));
            ColumnValidList.Add("制程路线", new ValidColumn(ImportDataType.String, true, new Validation(ValidProTechRoute), true));
            ColumnValidList.Add("是否默认", new ValidColumn(ImportDataType.Bool, false, new Validation(ValidDefault), true));
            return this;
        }

        public void Dispose()
        {
            if (itemCodeDic != null)
            {
                itemCodeDic.Clear();
                itemCodeDic = null;
            }
            if (proTechRouteDic != null)
            {
                proTechRouteDic.Clear();
                proTechRouteDic = null;
            }
        }

        private bool ValidItem(object obj, out string MessageTip, DataRow dr)
        {
           string context = obj.ToString();
           // Passed by ref so the helper can replace a null cache with a new dictionary and have
           // this field see it.
           bool successful = ValidItemPlanExDataHelper.ValidItem(ref itemCodeDic, context, out MessageTip);
           return successful;
        }

        private bool ValidProTechRoute(object obj, out string MessageTip, DataRow dr)
        {
           string context = obj.ToString();
           bool successful = ValidItemPlanExDataHelper.ValidProTechRoute(ref proTechRouteDic, context, out MessageTip);
           return successful;
        }

        private bool ValidDefault(object obj, out string MessageTip, DataRow dr)
        {
           string context = obj.ToString();
           MessageTip = string.Empty;
           // Example: with no stored default, the first row with 是 passes and sets existDefault to
           // true, so a second 是 row fails with the duplicate-default message.
           if (existDefault == null)
           {
               existDefault = AppRuntime.Service.Resolve<ItemPlanExController>().IsExsitDefault();
           }
           // Any other text, including empty, is accepted without touching existDefault.
           if (context == ("是").L10N())
           {
               if (existDefault.Value)
               {
                   MessageTip = "已存在默认物料制程路线或重复导入多个默认路线".L10N();
                   return false;
               }
               existDefault = true;
           }
           return true;
        }

        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            foreach (DataRow dr in drs)
            {
                // One autonomous transaction per row, so a failed row does not undo rows already
                // saved.
                using (var tran = DbAccesserFactory.AutonomousTransactionScope(ApsCoreEntityDataProvider.ConnectionStringName))
                {
                    try
                    {
                        var itemCode = dr.Field<string>(ColIndex("物料编码"));
                        var proTechRouteName = dr.Field<string>(ColIndex("制程路线"));
                        var isDefault = dr.Field<string>(ColIndex("是否默认"));
                        // Ids come from the validator caches; text that never passed validation
                        // yields 0, and the matching Id is then left unset on the new record.
                        double itemCodeId = GetItemCode(itemCode);
                        double processTechRouteId = GetProcessTechRoute(proTechRouteName);
                        var itemPlanEx = AppRuntime.Service.Resolve<ItemPlanExController>().GetItemPlanEx(itemCodeId, processTechRouteId);
                        if (itemPlanEx == null)
                        {
                            ItemPlanEx itemPlanExNew = new ItemPlanEx();
                            if (itemCodeId > 0)
                            {
                                itemPlanExNew.ItemId = itemCodeId;
                                itemPlanExNew.Item.Code = itemCode;
                            }
                            if (processTechRouteId > 0)
                            {
                                itemPlanExNew.ProcessTechRouteId = processTechRouteId;
                            }
                            itemPlanExNew.IsDefault = isDefault == ("是").L10N();
                            RepositoryFactory.Save(itemPlanExNew);
                        }
                        else
                        {
                            dr[ImportDataHandle.MessageColumnName] = "已存在相同的记录！".L10N();
                            continue;
                        }
                    }
                    catch (Exception ex)
                    {
                        // With a direct data connection the exception's own message is used,
                        // otherwise the inner exception's message when there is one; the text is
                        // appended to any message already on the row.
                        string msg = AppRuntime.Location.ConnectDataDirectly ? ex.Message : (ex.InnerException?.Message ?? ex.Message);
                        dr[ImportDataHandle.MessageColumnName] = dr[ImportDataHandle.MessageColumnName]?.ToString() + msg;
                        continue;
                    }
                    // Reached only after a successful save; leaving by continue skips this, so
                    // only saved rows are completed.
                    tran.Complete();
                }
            }
        }

        private double GetItemCode(string key)
        {
            if (itemCodeDic.ContainsKey(key))
                return itemCodeDic[key];
            else return 0;
        }

        private double GetProcessTechRoute(string key)
        {
            if (proTechRouteDic.ContainsKey(key))
                return proTechRouteDic[key];
            else return 0;
        }

        private int ColIndex(string columnName)
        {
            // IndexOf returns -1 for a name not in the list.
            return columnNameList.IndexOf(columnName);
        }
    }
}
