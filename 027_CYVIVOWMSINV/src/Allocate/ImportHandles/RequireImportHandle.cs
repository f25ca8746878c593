/*
 * Imports requirement lines into an existing inventory allocation from a table of item code, item
 * extension property and required quantity. CreaetColumnValid must run first; it registers a
 * validator for each column. VaildItem and VaildQty report problems by appending text to a row's
 * message column and always return true. VaildItem also fills two caches that later steps depend
 * on. ProcessBusinessDataHandle reads the item cache to build Requirement entities and saves them
 * in one transaction. Dispose clears the caches.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Common.ImportHelper;
using CYVIVO.Items;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Strategy;
using CYVIVO.Services;
using CYVIVO.Data;



namespace CYVIVO.WMS.INV.Allocate.ImportHandles
{
    /// <summary>
    /// The service is registered as a singleton, so the two dictionaries live on one shared
    /// instance until Dispose clears them. If they were not cleared, a later import would still see
    /// earlier keys in the duplicate check.
    /// </summary>
    [Service(FallbackType = typeof(RequireImportHandle), ServiceLifeStyle = ServiceLifeStyle.Singleton)]
    public class RequireImportHandle : IBusinessImport
    {
        /// <summary>
        /// This cache maps item code to Item. It is filled only for items that passed every check,
        /// and ProcessBusinessDataHandle indexes it directly by code.
        /// </summary>
        private Dictionary<string, Item> dicItem;
        /// <summary>
        /// This dictionary is used as a set of keys made from item code plus extension property,
        /// with each value equal to its key.
        /// </summary>
        private Dictionary<string, string> dicItemData;
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }
        /// <summary>
        /// The position of each name here is also its column index in the DataRow, through
        /// ColIndex. For example, "需求数量" gives index 2, so the order must match the imported table.
        /// </summary>
        public List<string> ColumnNameList { get; set; } = new List<string>() {
        "物料编码","物料扩展属性","需求数量"

        };

        /// <summary>
        /// The item code and quantity columns get validators. The extension property column gets
        /// only a type and is checked inside VaildItem. The quantity column is declared Integer,
        /// but VaildQty parses it as a decimal.
        /// </summary>
        public IBusinessImport CreaetColumnValid()
        {
            ColumnValidList = new Dictionary<string, ValidColumn>();
            ColumnValidList.Add(ColumnNameList[0], new ValidColumn(ImportDataType.String, true, VaildItem, true));
            ColumnValidList.Add(ColumnNameList[1], new ValidColumn(ImportDataType.String, false, true));        
            ColumnValidList.Add(ColumnNameList[2], new ValidColumn(ImportDataType.Integer, true, VaildQty, true));
            return this;
        }

        public void Dispose()
        {
            if(dicItem!=null) {
                dicItem.Clear();
                dicItem=null;
            }
            if(dicItemData!=null){
                dicItemData.Clear();
                dicItemData=null;
            }
        }
        //物料编码验证
        private bool VaildItem(object obj, out string messageTip, DataRow dr)
        {
            // The return value is always true. Failures are signalled only by text appended to the
            // message column, which ProcessBusinessDataHandle checks.
            messageTip = string.Empty;
            if (dicItem == null)
            {
                dicItem = new Dictionary<string, Item>();
            }

            if(dicItemData == null)
            dicItemData  = new Dictionary<string, string>();
            string itemCode = obj.ToString();
            // The extension property is read from the same row by its column position.
            string itemExtProp = dr[ColIndex(ColumnNameList[1])].ToString();
            //物料存在性
            {
                // A cache hit skips the controller lookup. Items that failed a check were never
                // cached, so they are looked up again on every row.
                Item item = dicItem.ContainsKey(itemCode) ? dicItem[itemCode] : AppRuntime.Service.Resolve<ItemController>().GetItemFromCode(itemCode);
                if (item == null)
                {
                    messageTip = "物料编码在物料模块不存在;".L10N();
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                }
                else if (item.State == State.Inactive)
                {
                    messageTip = "物料编码在物料模块状态为禁用;".L10N();
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);                   
                }
                else
                {
                    // When the item uses extension properties, the cell must be non-empty, and
                    // each name/value pair that GetDefinitions returns must match a DefinitionName
                    // and Value among the item's properties. The first mismatch stops the loop.
                    if (item.EnableExtendProperty)
                    {
                        if (itemExtProp.IsNullOrEmpty())
                        {
                            messageTip = "物料启用了物料扩展属性的，物料扩展属性必须有值且维护正确;".L10N();
                            AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);                            
                            // This early return, like the two below, skips both the caching and
                            // the duplicate check for this row.
                            return true;
                        }              
                        var itemPropertyList = AppRuntime.Service.Resolve<ItemController>().GetItemPropertys(item.Id);
                        Dictionary<string, string> defs = AppRuntime.Service.Resolve<ItemController>().GetDefinitions(itemExtProp);                       
                        string tip = string.Empty;
                        foreach (var def in defs)
                        {
                            if (!itemPropertyList.Any(t => t.DefinitionName == def.Key && t.Value == def.Value))
                            {
                                tip = "物料扩展属性维护不正确正确".L10N();                              
                                break;
                            }
                        }
                        if (tip.IsNotEmpty() )
                        {
                            messageTip = tip.L10N();
                            AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                            return true;
                        }
                    }
                    else
                    {
                        // When the item does not use extension properties, the column must be left
                        // empty.
                        if (itemExtProp.IsNotEmpty())
                        {
                            messageTip = "物料没有启用了物料扩展属性的，物料扩展属性栏位必须为空;".L10N();
                            AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                            return true;
                        }
                    }
                    // The item is cached only after every check passed, so the dicItem lookup in
                    // ProcessBusinessDataHandle depends on this line.
                    dicItem[itemCode] = item;
                }

            }
            //物料+物料扩展属性不能有重复的
            string itemricode = itemCode + itemExtProp;
            // Rows whose item was missing or inactive still reach this duplicate check. For
            // example, code "P01" with property "Red" gives the key "P01Red", and a second such
            // row gets the duplicate message.
            if (dicItemData.ContainsKey(itemricode))
            {
                messageTip = "导入的数据中，物料+物料扩展属性不能有重复的两行;".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);   
            }                
            else
            {
                dicItemData.Add(itemricode, itemricode);
            }
            return true;
        }
        //需求数量验证
        private bool VaildQty(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;
            // A null value passes unchecked. Text that is not a number, or a value of 0 or less,
            // is flagged. For example, "0" is flagged, while "2.5" passes this check.
            if (obj != null)
            {
                decimal dec = 0;
                if (!decimal.TryParse(obj.ToString(), out dec))
                {
                    messageTip = "数量不正确;".L10N();
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);                  
                }
                else if (dec <= 0)
                {
                    messageTip = "需求数量必须有值且大于0;".L10N();
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);                   
                }
            }
            return true;
        }

        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            // If any row carries a message, the whole batch is dropped and nothing is saved.
            if (drs.Any())
            {
                if (drs.Any(p => !string.IsNullOrEmpty(p[ImportDataHandle.MessageColumnName].ToString())))
                    return;

                // All three columns are read as strings by column position.
                var datas = drs.Select(g => new
                {
                    ItemCode = g.Field<string>(ColIndex(ColumnNameList[0])),
                    ItemExtProp = g.Field<string>(ColIndex(ColumnNameList[1])),
                    RequireQty = g.Field<string>(ColIndex(ColumnNameList[2])),
                    Source = g
                });


                var requirements = new EntityList<Requirement>();
                double invAllocId = 0;
                // Only the first row's parent id is read, and it is used for every requirement. If
                // the parse fails, invAllocId stays 0.
                string invAllocIdStr = drs[0][ImportDataHandle.ParentId].ToString().Trim();
                double.TryParse(invAllocIdStr, out invAllocId);
                var entity = RF.GetById<InventoryAllocate>(invAllocId);
                // Line numbers continue from the allocation's highest existing LineNo. If that is
                // 30, the new rows get 31, 32 and so on; if there are no existing lines, numbering
                // starts at 1.
                var curLineNo = entity.RequirementList.Any() ? entity.RequirementList.Max(p => p.LineNo) : 0;
                foreach (var item in datas)
                {
                    var reqItem = new Requirement();
                    reqItem.LineNo = ++curLineNo;
                    reqItem.ItemId = dicItem[item.ItemCode].Id;

                    reqItem.ItemExtPropName = item.ItemExtProp;
                    reqItem.ItemExtProp = item.ItemExtProp;

                    // The rule is found by item, source warehouse and order type. The
                    // ValidationException thrown when no rule is found is outside the try below,
                    // so it propagates before anything is saved.
                    var assignRule = AppRuntime.Service.Resolve<StrategyCommonController>()
                        .GetEnabelAssignRuleData(reqItem.ItemId,
                            entity.SourceWHId, entity.OrderType);
                    if (assignRule == null) throw new ValidationException("未配置默认分配规则".L10N());
                    reqItem.AssignRuleId = assignRule.Id;

                    var rightRule = AppRuntime.Service.Resolve<StrategyCommonController>()
                        .GetEnabelTurnOverRuleData(reqItem.ItemId,
                            entity.SourceWHId, entity.OrderType);
                    if (rightRule == null) throw new ValidationException("未配置默认周转规则".L10N());
                    reqItem.TurnOverRuleId = rightRule.Id;

                    // Convert.ToDecimal parses the quantity string that VaildQty has already
                    // checked.
                    reqItem.RequireQty = Convert.ToDecimal(item.RequireQty);
                    reqItem.InventoryAllocateId = invAllocId;
                    requirements.Add(reqItem);
                }

                try
                {
                    // All requirements are saved in one "WMS" transaction. Complete is reached
                    // only if Save succeeds.
                    using (var tran = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
                    {
                        if (requirements.Any())
                            RepositoryFactory.Save(requirements);
                        tran.Complete();
                    }
                }
                catch (Exception ex)
                {
                    // With a direct data connection the outer exception message is used. Otherwise
                    // the inner exception's message is used when there is one.
                    var msg = AppRuntime.Location.ConnectDataDirectly ? ex.Message : (ex.InnerException?.Message ?? ex.Message);
                    // A save failure is reported only on the first row, since the save covers all
                    // rows at once.
                    AppendErrorMsg(drs[0], ImportDataHandle.MessageColumnName, msg);
                }
            }
        }
        
        public void AppendErrorMsg(DataRow row, string columnName, string errorMsg)
        {
            // Messages are appended, so several errors pile up on one row in the order they were
            // found. A DBNull cell becomes an empty string.
            row[columnName] = row[columnName]?.ToString() + errorMsg;
        }
        /// <summary>
        /// ColIndex returns -1 for a name that is not in ColumnNameList. It is virtual, so a
        /// subclass can remap columns.
        /// </summary>
        public virtual int ColIndex(string columnName)
        {
            return ColumnNameList.IndexOf(columnName);
        }

    }
}
