/*
 * Serves batch schemes to the rest of the system. It looks them up by code, by item through a join
 * on ItemStockData, or by init flag. It seeds a default scheme with twelve attribute definitions,
 * generates scheme codes and lot codes from configured number rules, and returns attribute
 * definitions for items with batching enabled. Lot codes flow through GetBatchProgramCode, which
 * finds the item's stock data and checks that batching is enabled and a scheme is set. It then
 * calls GetBatchCode on the container-resolved controller, which returns either the production
 * batch code or a code generated from the scheme's number rule. Number-rule settings come from
 * ConfigService under BatchProgramCodeConfig, and a missing rule raises ValidationException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Data;
using System.Linq.Expressions;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core.Algorithms;
using CYVIVO.Common.Algorithm;
using CYVIVO.Inventory.Commom;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.ItemBatch;
using CYVIVO.WMS.ItemBatch.Configs;
using CYVIVO.Domain.Validation;
using CYVIVO.ObjectModel;
using CYVIVO.Core;
using CYVIVO.Data.Transaction;
using CYVIVO.ObjectModel.Validation;


namespace CYVIVO.WMS
{
    /// <summary>物料批次方案
    public class ItemBatchProgramController : DomainController
    {
        /// <summary>
        /// 获取物料批次方案
        /// </summary>
        /// <returns></returns>
        public virtual ItemBatchProgram GetItemBatchProgram()
        {
            // No filter or ordering is applied, so this returns whichever scheme the query yields
            // first, or null when none exist.
            return Query<ItemBatchProgram>().FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取物料批次方案
        /// </summary>
        /// <returns></returns>
        public virtual ItemBatchProgram GetItemBatchProgram(string code)
        {
            // Returns null when no scheme has the given code.
            return Query<ItemBatchProgram>().Where(p => p.Code == code).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据物料获取物料批次方案
        /// </summary>
        /// <returns></returns>
        public virtual ItemBatchProgram GetItemBatchProgram(double itemId)
        {
            var query = Query<ItemBatchProgram>();
            // Matches the scheme whose Id is referenced by the item's ItemStockData row. The
            // result is null if the item has no stock data or no scheme. Unlike the other lookups,
            // no eager-load options are passed here.
            var result = query.Join<ItemStockData>((x, y) => x.Id == y.ItemBatchProgramId && y.ItemId == itemId).FirstOrDefault();
            return result;
        }

        /// <summary>
        /// 获取物料批次方案
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<ItemBatchProgram> GetItemBatchPrograms(bool isInit)
        {
            // Filters by the IsInit flag; InsertDefaultProgram marks its seeded scheme with IsInit
            // = true.
            return Query<ItemBatchProgram>().Where(p => p.IsInit== isInit).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// Seeds the standard scheme and its twelve attribute rows. Both saves run in one
        /// transaction on the named connection, so a failure leaves neither row behind.
        /// </summary>
        public virtual void InsertDefaultProgram(string connectionName)
        {
            // If the ValidationException below or a save error escapes, the scope is disposed
            // without Complete and nothing is committed.
            using (var scope = DbAccesserFactory.TransactionScope(connectionName,IsolationLevel.Unspecified))
            {
                var config = ConfigService.GetConfig<BatchProgramCodeConfigValue>(new BatchProgramCodeConfig(), typeof(ItemBatchProgram));
                if (config==null||config.LotCodeRule==null)
                {
                    throw new ValidationException("未找到批次编码生成规则,请检查规则配置".L10N());
                }
                var itemBatchProgram = new ItemBatchProgram()
                {
                    Code = ItemBatchProgram.DefaultProgram,
                    Name = ItemBatchProgram.DefaultProgram,
                    IsInit = true,
                    LotNumberRule = config.LotCodeRule
                };
                // The scheme is saved before its details are built, because the details take
                // itemBatchProgram.Id as their ItemBatchProgramId.
                RepositoryFactory.Save(itemBatchProgram);
                var itemStockDataBatchProgramDetailList = CreateDefaultProgramDetail(itemBatchProgram.Id);
                RepositoryFactory.Save(itemStockDataBatchProgramDetailList);
                scope.Complete();
            }
        }

        /// <summary>
        /// Builds unsaved detail rows from three parallel twelve-element arrays, where index i
        /// gives the name, data type and input type. For example, i = 0 yields Code "LotAtt01", a
        /// Date that must be entered, with OrderIndex 1; i = 11 yields "LotAtt12", a Date marked
        /// Disable. The loop runs over datas.Length and indexes the other two arrays, so all three
        /// must keep the same length.
        /// </summary>
        public virtual EntityList<ItemBatchProgramDetail> CreateDefaultProgramDetail(double programId)
        {
            var details = new EntityList<ItemBatchProgramDetail>();
            var datas = new string[]{ "生产日期", "失效日期", "收货日期", "生产批次", "复检次数",
                "批次属性06", "批次属性07", "批次属性08", "批次属性09","批次属性10","批次属性11","批次属性12" };
            var types = new DataType[]{ DataType.Date, DataType.Date, DataType.Date, DataType.String, DataType.Int,
                DataType.String, DataType.String, DataType.String, DataType.String, DataType.String,DataType.String ,DataType.Date };
            var inputTypes = new InputType[]{ InputType.Must, InputType.Must, InputType.ReadOnly, InputType.Optional, InputType.ReadOnly,
                InputType.Disable, InputType.Disable, InputType.Disable, InputType.Disable, InputType.Disable,InputType.Disable,InputType.Disable};
            for (int i = 0; i < datas.Length; i++)
            {
                ItemBatchProgramDetail itemStockDataBatchProgramDetail = new ItemBatchProgramDetail
                {
                    Code = "LotAtt" + (i+1).ToString().PadLeft(2, '0'),
                    Name = datas[i],
                    Description = datas[i],
                    Type = types[i],
                    InputType = inputTypes[i],
                    ItemBatchProgramId = programId,
                    OrderIndex = i + 1
                };
                details.Add(itemStockDataBatchProgramDetail);
            }
            return details;
        }

        /// <summary>
        /// Asks the number-rule controller for one segment from the configured program code rule
        /// and returns it, or null if none is generated.
        /// </summary>
        public virtual string GetItemBatchProgramCode()
        {
            var config = ConfigService.GetConfig<BatchProgramCodeConfigValue>(new BatchProgramCodeConfig(), typeof(ItemBatchProgram));
            if (config == null || config.ProgramCodeRule == null)
            {
                throw new ValidationException("未找到物料批次方案编码生成规则,请检查规则配置".L10N());
            }
            return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(config.ProgramCodeRule.Id, 1).FirstOrDefault();
        }

        /// <summary>
        /// Appends the sequence value to preStr, left-padded with zeros. For example, preStr "Lot",
        /// value 7 and length 4 give "Lot0007". PadLeft never truncates, so a value longer than
        /// flowNumberLength is kept whole.
        /// </summary>
        public virtual string GetCustomCode(string preStr, int flowNumberLength)
        {
            int custDateInt = SequenceCoustomAlgorithm.GetSeqCustomValue(1, preStr, 1);
            var code = preStr + custDateInt.ToString().PadLeft(flowNumberLength, '0');
            return code;
        }

        /// <summary>
        /// 获取批次号
        /// </summary>
        /// <param name="itemBatchProgramId"></param>
        /// <param name="supplierCode"></param>
        /// <param name="itemCode"></param>
        /// <param name="productBatchCode"></param>
        /// <returns></returns>
        public virtual string GetBatchCode(double itemBatchProgramId, string supplierCode, string itemCode, string productBatchCode)
        {
            // Stays empty when no scheme has the given id.
            var batchCode = string.Empty;
            var program = Query<ItemBatchProgram>().Where(p => p.Id == itemBatchProgramId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            if (program != null)
            {
                // A production batch code wins only when the scheme opts in and the code is
                // non-empty; otherwise the code comes from the number rule.
                if (program.IsProductLot && productBatchCode.IsNotEmpty())
                {
                    batchCode = productBatchCode;
                }
                else
                {
                    if(program.LotNumberRule == null)
                    {
                        throw new ValidationException("批次编码规则未维护".L10N());
                    }
                    DataEntity param = null;
                    //如批次编码码规则中有供应商厂商货主策略，则需要传入供应商厂商货主
                    if (program.LotNumberRule.DetailList.Any(p => p.Segment.Type == AlgorithmType.ErpSupplierCode))
                    {
                        // Supplier and item codes are passed only when the rule contains an
                        // ErpSupplierCode segment; otherwise GenerateSegment receives a null
                        // parameter.
                        param = new LotRuleEntityParam { ItemCode = itemCode, SupplierCode = supplierCode };
                    }
                    batchCode = AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(program.LotNumberRuleId, 1, param).FirstOrDefault();
                }
            }
            return batchCode;
        }

        /// <summary>
        /// 按照物料ID获取批次属性定义
        /// </summary>
        /// <param name="itemId"></param>
        /// <returns></returns>
        public virtual EntityList<ItemBatchProgramDetail> GetItemBatchProgramDetail(double itemId)
        {
            // Declared as bool?, so the query compares IsBatch against true; stock rows with
            // IsBatch false or null are excluded.
            bool? isBatch = true;
            // Results are ordered by OrderIndex, so attributes come back in their configured
            // display order.
            var result = Query<ItemBatchProgramDetail>().Join<ItemStockData>((a, b) => a.ItemBatchProgramId == b.ItemBatchProgramId && b.ItemId == itemId && b.IsBatch == isBatch).OrderBy(p => p.OrderIndex).ToList();
            return result;
        }

        /// <summary>
        /// 按照物料ID列表获取启用批次的物料的批次属性定义
        /// </summary>
        public virtual EntityList<ItemBatchProgramDetail> GetItemBatchProgramDetails(List<double> itemIds)
        {
            bool? isBatch = true;
            // Item ids are de-duplicated before the Contains filter is built.
            var ids = itemIds.Distinct().ToList();
            // The stock-data rows are filtered in the database and then materialised. Rows without
            // a scheme id are dropped in memory, and the scheme ids are de-duplicated.
            var programIds = Query<ItemStockData>().Where(p => ids.Contains(p.ItemId) && p.IsBatch == isBatch).ToList()
                .Where(p => p.ItemBatchProgramId.HasValue).Select(p => p.ItemBatchProgramId.Value).Distinct().ToList();
            // Returns an empty list early instead of querying with an empty id list.
            if (programIds.Count == 0) return new EntityList<ItemBatchProgramDetail>();
            return GetItemBatchProgramDetailByProgramId(programIds);
        }

        /// <summary>
        /// 按照批次方案ID获取批次属性定义
        /// </summary>
        /// <param name="programId"></param>
        /// <returns></returns>
        public virtual EntityList<ItemBatchProgramDetail> GetItemBatchProgramDetailByProgramId(double programId)
        {
            return Query<ItemBatchProgramDetail>().Where(p => p.ItemBatchProgramId == programId).OrderBy(p => p.OrderIndex).ToList();
        }

        /// <summary>
        /// 按照批次方案ID List 获取批次属性定义
        /// </summary>
        /// <param name="programIds"></param>
        /// <returns></returns>
        public virtual EntityList<ItemBatchProgramDetail> GetItemBatchProgramDetailByProgramId(List<double> programIds)
        {
            // Sorting is by OrderIndex only, so when several scheme ids are passed, their details
            // interleave by index rather than grouping per scheme.
            return Query<ItemBatchProgramDetail>().Where(p => programIds.Contains(p.ItemBatchProgramId)).OrderBy(p => p.OrderIndex).ToList();
        }

        /// <summary>
        /// Returns the lot code for an item. A caller that already holds the stock data can pass it
        /// to skip the lookup. When batching is off, no scheme is set, or no stock data exists, it
        /// falls back to the fixed code "LotDefault".
        /// </summary>
        public virtual string GetBatchProgramCode(double itemId, string supplierCode, string itemCode, string productBatchCode = "", ItemStockData itemStockData = null)
        {
            if (itemStockData == null)
            {
                // Takes the first stock-data row for the item.
                itemStockData = Query<ItemStockData>().Where(p => p.ItemId == itemId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            }
            // Both checks are needed: an item can have batching enabled with no scheme, and
            // ItemBatchProgramId.Value is read next.
            if (itemStockData?.IsBatch == true && itemStockData?.ItemBatchProgram != null)
            {
                return AppRuntime.Service.Resolve<ItemBatchProgramController>().GetBatchCode(itemStockData.ItemBatchProgramId.Value, supplierCode, itemCode, productBatchCode);
            }
            else
            {
                //获取不到默认值
                return "LotDefault";
            }
        }
    }
}
