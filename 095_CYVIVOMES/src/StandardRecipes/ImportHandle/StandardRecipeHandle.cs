/*
 * Turns imported spreadsheet rows into standard recipes with their ingredient detail lines and
 * saves them. CreaetColumnValid registers the per-column checks. The check methods run per row and
 * also fill the item and item-group caches. ProcessBusinessDataHandle then reads those caches by
 * code, so the checks must have run on the same instance first. Rows that share the recipe header
 * values are grouped into one recipe. The details are taken from every row with that recipe code,
 * and all new recipes are saved in one call.
 */
using CYVIVO.Common.ImportHelper;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.Items.ItemGroups;
using CYVIVO.MES.ProductBatchRecipes;
using CYVIVO.MES.Recipes;
using CYVIVO.MES.StandardRecipes.Enums;
using CYVIVO.Packages;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CYVIVO.MES.StandardRecipes.ImportHandle
{
    /// <summary>
    /// 标准配方
    /// </summary>    
    [Service(FallbackType = typeof(StandardRecipeHandle), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class StandardRecipeHandle : IDisposable, IBusinessImport
    {
        /// <summary>
        /// Cache from item code to Item. VaildItemCode fills it and ProcessBusinessDataHandle
        /// indexes it directly, so a code that never passed validation throws KeyNotFoundException
        /// there.
        /// </summary>
        private Dictionary<string, Item> dicItem { get; set; }
        /// <summary>
        /// Cache from item-group code to ItemGroup. VaildItemGroup fills it and
        /// ProcessBusinessDataHandle uses it to set ItemGroupId.
        /// </summary>
        private Dictionary<string, ItemGroup> dicItemGroup { get; set; }
        /// <summary>
        /// Label-to-enum map for RecipeProductType, built on the first ValidProductType call and
        /// reused for later rows.
        /// </summary>
        private Dictionary<string, Enum> productTypeDic { get; set; }
        /// <summary>
        /// Label-to-enum map for StandardRecipeCate, built lazily by ValidRecipeCate.
        /// </summary>
        private Dictionary<string, Enum> recipeCateDic { get; set; }

        /// <summary>
        /// Keyed by header text. Columns with a delegate run that method per cell, and the others
        /// carry a length of 80 instead.
        /// </summary>
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }

        /// <summary>
        /// Returns this so the caller can chain straight into the import with the same instance,
        /// which keeps the caches the validators fill.
        /// </summary>
        public IBusinessImport CreaetColumnValid()
        {
            ColumnValidList = new Dictionary<string, ValidColumn>() {
                { "配方编号", new ValidColumn(ImportDataType.String, true, VaildCode, true) },
                { "配方名称", new ValidColumn(ImportDataType.String, true, 80, true) },
                { "产品类别", new ValidColumn(ImportDataType.String, true,VaildItemGroup , true) },
                { "配方类别", new ValidColumn(ImportDataType.String, true, ValidRecipeCate, true) },
                { "产品系列", new ValidColumn(ImportDataType.String, true,80, true) },
                { "产品颜色", new ValidColumn(ImportDataType.String, false, 80, true) },
                { "批次重量", new ValidColumn(ImportDataType.Dcml, false,true) },
                { "单位", new ValidColumn(ImportDataType.String, false, 80, true) },
                { "版本", new ValidColumn(ImportDataType.Int , true , VaildVersion,true) },
                { "设备型号", new ValidColumn(ImportDataType.String, false, 80,true) },
                { "料仓编号", new ValidColumn(ImportDataType.String, false, 80, true) },
                { "物料编码", new ValidColumn (ImportDataType.String, true, VaildItemCode,true) },
                { "明细类别", new ValidColumn(ImportDataType.Select, false, ValidProductType,true) },
                { "数量", new ValidColumn(ImportDataType.String, false, 80, true) },
                { "明细单位", new ValidColumn(ImportDataType.String, true, VaildDetailUnit,true) },
                { "比例", new ValidColumn(ImportDataType.String, true, 80, true) }
            };
            return this;
        }
        /// <summary>
        /// Only the item cache is released here. The other dictionaries stay referenced until the
        /// instance is collected.
        /// </summary>
        public void Dispose()
        {
            if (dicItem != null)
            {
                dicItem.Clear();
                dicItem = null;
            }
        }

        /// <summary>
        /// Expects drs to have passed the column checks, since it converts text with
        /// Convert.ToDecimal and indexes the caches without guarding.
        /// </summary>
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            // An empty batch returns before anything is saved.
            if (drs.Length == 0) return;

            // Cells are read by position from ColumnNameList, so the row's columns must be in that
            // order. For example, "物料编码" is index 11 and "明细类别" is index 13, because "物料名称" sits
            // between them. This query is deferred and is re-run over drs each time it is
            // enumerated below.
            var item = drs.Select(g => new
            {
                StandardRecipeCode = g.Field<string>(this.ColIndex("配方编号")),
                StandardRecipeCName = g.Field<string>(this.ColIndex("配方名称")),
                ItemGroupCode = g.Field<string>(this.ColIndex("产品类别")),//产品类别-物料组代码
                RecipeCate = g.Field<string>(this.ColIndex("配方类别")),//配方类别
                ProductSeries = g.Field<string>(this.ColIndex("产品系列")),
                Color = g.Field<string>(this.ColIndex("产品颜色")),
                BatchWeight = g.Field<string>(this.ColIndex("批次重量")),
                UnitName = g.Field<string>(this.ColIndex("单位")),
                Version = g.Field<string>(this.ColIndex("版本")),
                EquipModelCode = g.Field<string>(this.ColIndex("设备型号")),
                SiloCode = g.Field<string>(this.ColIndex("料仓编号")),
                ItemCode = g.Field<string>(this.ColIndex("物料编码")),
                DetailType = g.Field<string>(this.ColIndex("明细类别")),
                Qty = g.Field<string>(this.ColIndex("数量")),
                Unit = g.Field<string>(this.ColIndex("明细单位")),
                Rate = g.Field<string>(this.ColIndex("比例")),
            });

            // Rows with identical header fields collapse into one recipe. SiloCode and the detail
            // fields are left out of the key, so ingredient rows of one recipe merge.
            var group = item.GroupBy(m => new
            {
                m.StandardRecipeCode,
                m.RecipeCate,
                m.Version,
                m.StandardRecipeCName,
                m.ItemGroupCode,
                m.ProductSeries,
                m.Color,
                m.BatchWeight,
                m.UnitName,
                m.EquipModelCode,
            }).Select(p => new
            {
                p.Key.StandardRecipeCode,
                p.Key.StandardRecipeCName,
                p.Key.Version,
                p.Key.ItemGroupCode,
                p.Key.ProductSeries,
                p.Key.Color,
                p.Key.BatchWeight,
                p.Key.UnitName,
                p.Key.EquipModelCode,
                p.Key.RecipeCate,
            }).ToList();
            // Collects the recipes built in this batch so they are saved together at the end.
            var standardRecipes = new EntityList<StandardRecipe>();
            foreach (var data in group)
            {
                StandardRecipe standardRecipe = new StandardRecipe();

                standardRecipe.Code = data.StandardRecipeCode;
                standardRecipe.Name = data.StandardRecipeCName;
                //产品类别先根据 物料组查出，物料首先需要添加物料，产品类别：ItemGroupId 物料组Id
                standardRecipe.ItemGroupId = dicItemGroup[data.ItemGroupCode].Id;
                standardRecipe.ProductSeries = data.ProductSeries;
                standardRecipe.Color = data.Color;
                // An empty batch weight becomes 0. Any other text must parse as a decimal.
                standardRecipe.BatchWeight = data.BatchWeight == "" ? 0 : System.Convert.ToDecimal(data.BatchWeight);
                standardRecipe.UnitName = data.UnitName;
                standardRecipe.Version = System.Convert.ToDecimal(data.Version);
                standardRecipe.EquipModelCode = data.EquipModelCode;
                // Imported recipes always start awaiting audit and as the current, non-history
                // version.
                standardRecipe.State = StandardRecipeState.ToBeAudited;
                standardRecipe.IsHistory = false;
                standardRecipe.RecipeCate = this.GetRecipeCate(data.RecipeCate);
                // Only these silo numbers are stored. For example, "5" or an empty cell leaves
                // SiloCode at its default, while "3" becomes (SiloCode)3.
                var itemStandard = new List<string>() {
                    "1","2","3","4","7","8"
                };
                List<StandardRecipeDtl> dtls = new List<StandardRecipeDtl>();
                // Details are selected by recipe code alone. Two header groups with the same code
                // but, say, different names each receive all rows for that code.
                var itemCodeList = item.Where(m => m.StandardRecipeCode == data.StandardRecipeCode).ToList();
                foreach (var m in itemCodeList)
                {
                    //先新建添加物料
                    StandardRecipeDtl standardRecipeDtl = new StandardRecipeDtl();
                    if (itemStandard.Contains(m.SiloCode))
                    {
                        int silocode = 0;
                        int.TryParse(m.SiloCode, out silocode);
                        if (silocode > 0)
                        {
                            standardRecipeDtl.SiloCode = (SiloCode)silocode;
                        }
                    }
                    standardRecipeDtl.ItemId = dicItem[m.ItemCode].Id;
                    standardRecipeDtl.ItemCode = dicItem[m.ItemCode].Code;
                    standardRecipeDtl.ItemName = dicItem[m.ItemCode].Name;

                    // The detail type is matched against each enum label in turn. Text matching
                    // none of the four leaves ProductType at its default.
                    if (m.DetailType == RecipeProductType.NotEnabled.ToLabel())//非启用
                        standardRecipeDtl.ProductType = RecipeProductType.NotEnabled;
                    else if (m.DetailType == RecipeProductType.REG.ToLabel())
                        standardRecipeDtl.ProductType = RecipeProductType.REG;
                    else if (m.DetailType == RecipeProductType.NAT.ToLabel())
                        standardRecipeDtl.ProductType = RecipeProductType.NAT;
                    else if (m.DetailType == RecipeProductType.ADD.ToLabel())
                        standardRecipeDtl.ProductType = RecipeProductType.ADD;

                    // An empty quantity becomes 0. Unlike Qty, Rate below has no empty-string case
                    // before conversion.
                    standardRecipeDtl.Qty = m.Qty == "" ? 0 : System.Convert.ToDecimal(m.Qty); ;
                    standardRecipeDtl.Unit = m.Unit;//明细单位
                    standardRecipeDtl.Rate = System.Convert.ToDecimal(m.Rate);
                    standardRecipe.StandardRecipeDtl.Add(standardRecipeDtl);
                }
                //禁止新增重复配方
                if (!standardRecipes.Any(p => p.Code == data.StandardRecipeCode))
                {
                    standardRecipes.Add(standardRecipe);
                }
            }
            // A single save call persists every recipe and the detail lines attached to it.
            CYVIVO.Domain.RepositoryFactory.Save(standardRecipes);
        }
        /// <summary>
        /// 配方类型
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private StandardRecipeCate GetRecipeCate(string str)
        {
            StandardRecipeCate standardRecipeCate = StandardRecipeCate.ZS;
            switch (str.ToUpper())
            {
                case "P料":
                    standardRecipeCate = StandardRecipeCate.P;
                    break;
                case "胶水":
                    standardRecipeCate = StandardRecipeCate.JS;
                    break;
                case "曲丝":
                    standardRecipeCate = StandardRecipeCate.QS;
                    break;
                case "母粒":
                    standardRecipeCate = StandardRecipeCate.ML;
                    break;
                case "色浆":
                    standardRecipeCate = StandardRecipeCate.SJ;
                    break;
                case "生产料":
                    standardRecipeCate = StandardRecipeCate.SCL;
                    break;
                case "色母":
                    standardRecipeCate = StandardRecipeCate.SM;
                    break;
            }
            return standardRecipeCate;
        }





        /// <summary>
        /// Accepts only the display labels of RecipeProductType. On failure the allowed labels are
        /// joined with commas into the message, which is also appended to the row's message column.
        /// </summary>
        private bool ValidProductType(object obj, out string messageTip, DataRow dr)
        {
            bool result = true;
            messageTip = string.Empty;
            string typeCode = obj.ToString();
            if (productTypeDic == null) { productTypeDic = ImportExtension.GetEnumLabel(typeof(RecipeProductType), string.Empty); }
            if (!productTypeDic.ContainsKey(typeCode))
            {
                messageTip = ("物料类别只能选择".L10N() + string.Join(",", productTypeDic.Keys));
                this.AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                result = false;
            }
            return result;

        }
        /// <summary>
        /// Same pattern as ValidProductType, but for StandardRecipeCate labels. The accepted text
        /// comes from the enum labels, while GetRecipeCate maps its own fixed list of texts.
        /// </summary>
        private bool ValidRecipeCate(object obj, out string messageTip, DataRow dr)
        {
            bool result = true;
            messageTip = string.Empty;
            string typeCode = obj.ToString();
            if (recipeCateDic == null) { recipeCateDic = ImportExtension.GetEnumLabel(typeof(StandardRecipeCate), string.Empty); }
            if (!recipeCateDic.ContainsKey(typeCode))
            {
                messageTip = ("配方类别只能选择".L10N() + string.Join(",", recipeCateDic.Keys));
                this.AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                result = false;
            }
            return result;
        }




        /// <summary>
        /// Rejects a recipe code that already has a version pending audit, according to the
        /// controller. The message is only returned through messageTip and is not written to the
        /// row.
        /// </summary>
        private bool VaildCode(object obj, out string messageTip, DataRow dr)
        {
            bool result = true;
            string objstr = obj.ToString();
            messageTip = string.Empty;
            bool isaduit = AppRuntime.Service.Resolve<StandardRecipeController>().ValidCodeIsAduit(objstr);
            if (isaduit)
            {
                messageTip = "存在待审核的版本".L10N();
                result = false;
            }
            return result;
        }
        /// <summary>
        /// Checks first that the version text parses as a decimal.
        /// </summary>
        private bool VaildVersion(object obj, out string messageTip, DataRow dr)
        {
            bool result = true;
            string objstr = obj.ToString();
            messageTip = string.Empty;
            if (!decimal.TryParse(objstr, out decimal version))
            {
                messageTip = "需为数字".L10N();
                result = false;
                return result;
            }
            else
            {
                // Looks up an existing recipe by the row's code, read by column name. Any match
                // fails the row, whatever version the cell holds, because the parsed version is
                // not used in the lookup.
                StandardRecipe standardRecipe = new StandardRecipe();
                standardRecipe.Code = dr["配方编号"].ToString();
                var info = AppRuntime.Service.Resolve<StandardRecipeController>().GetStandardRecipe(standardRecipe);
                if (info != null)
                {
                    messageTip = "+配方编号存在数据重复".L10N();
                    result = false;
                }
                return result;
            }
        }
        /// <summary>
        /// Empty codes pass here. Each distinct code is queried once among enabled items for
        /// ConsumeMode.Consume, and the first match is cached. Later rows with the same code hit
        /// the cache and pass without a query.
        /// </summary>
        private bool VaildItemCode(object obj, out string messageTip, DataRow dr)
        {
            bool result = true;
            if (dicItem == null) { dicItem = new Dictionary<string, Item>(); }
            string itemCode = obj.ToString();
            messageTip = string.Empty;
            if (!itemCode.IsNullOrEmpty() && !dicItem.ContainsKey(itemCode))
            {
                Item item = AppRuntime.Service.Resolve<ItemController>().GetAllEnableItems(null, itemCode, ConsumeMode.Consume).FirstOrDefault();
                if (item == null)
                {
                    messageTip = "不存在于系统".L10N();
                    this.AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    result = false;
                    return result;
                }
                dicItem.Add(itemCode, item);
            }
            return result;
        }
        /// <summary>
        /// Caches the group the controller returns for each new code. A failure is reported only
        /// through messageTip and is not appended to the row.
        /// </summary>
        private bool VaildItemGroup(object obj, out string messageTip, DataRow dr)
        {
            bool result = true;
            if (dicItemGroup == null) { dicItemGroup = new Dictionary<string, ItemGroup>(); }
            string itemGroup = obj.ToString();
            messageTip = string.Empty;
            if (!itemGroup.IsNullOrEmpty() && !dicItemGroup.ContainsKey(itemGroup))
            {
                var itemgroup = AppRuntime.Service.Resolve<ProductBatchRecipeController>().VaildItemGroup(itemGroup);
                if (itemgroup != null)
                {
                    dicItemGroup[itemGroup] = itemgroup;
                }
                else
                {
                    messageTip = "不存在于系统".L10N();
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Only an empty cell or exactly "%" passes. For example, "kg" or " %" with a space fails
        /// and is noted on the row.
        /// </summary>
        private bool VaildDetailUnit(object obj, out string messageTip, DataRow dr)
        {
            bool result = true;
            string headerValue = obj.ToString();
            messageTip = string.Empty;
            if (!headerValue.IsNullOrEmpty() && headerValue != "%")
            {
                messageTip = "配方明细单位不是%".L10N();
                this.AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                result = false;
                return result;
            }
            return result;

        }

        #region 通用
        /// <summary>
        /// Concatenates onto existing text with no separator. A null cell yields just errorMsg
        /// because the null-conditional gives null and string concatenation treats null as empty.
        /// </summary>
        private void AppendErrorMsg(DataRow row, string columnName, string errorMsg)
        {
            row[columnName] = row[columnName]?.ToString() + errorMsg;
        }
        /// <summary>
        /// Returns -1 for a name not in ColumnNameList.
        /// </summary>
        protected virtual int ColIndex(string columnName)
        {
            return this.ColumnNameList.IndexOf(columnName);
        }

        /// <summary>
        /// The expected column order of the sheet. It includes "物料名称", which has no validator and
        /// is not read during import, but it still shifts the indexes of the columns after it.
        /// </summary>
        public List<string> ColumnNameList { get; set; } = new List<string>() {
                "配方编号","配方名称","产品类别","配方类别","产品系列","产品颜色","批次重量","单位","版本",
                "设备型号","料仓编号","物料编码", "物料名称","明细类别","数量","明细单位","比例"
              };
        #endregion

    }
}
