/*
 * Looks up document categories (Function) and their subtypes (Transaction). A category is found by
 * using an OrderType member name as its code. Subtype lookups by order type go through that
 * category and return only enabled subtypes, default ones first and then by code, so the first
 * result is the default when one exists. Lookups by lists of codes or names drop null, empty and
 * duplicate entries and skip the query when nothing remains.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ObjectModel;

namespace CYVIVO.Inventory.Transactions
{
    /// <summary>
    /// 单据大类/小类控制器
    /// </summary>
    public partial class TransactionController : DomainController
    {
        #region 单据大类

        /// <summary>
        /// 按单据类型获取单据大类（大类编码为单据类型名称）
        /// </summary>
        public virtual Function GetFunctionByType(OrderType orderType)
        {
            // The enum member name is the category code; an order type with no matching category
            // yields null.
            var code = orderType.ToString();
            return Query<Function>().Where(p => p.Code == code).FirstOrDefault();
        }

        /// <summary>
        /// 按单据类型名称集合获取单据大类
        /// </summary>
        public virtual EntityList<Function> GetFunctionByTypes(List<string> orderTypes)
        {
            // The type names are passed straight through as category codes.
            return GetFunctions(orderTypes);
        }

        /// <summary>
        /// 按编码集合获取单据大类
        /// </summary>
        public virtual EntityList<Function> GetFunctions(List<string> codes)
        {
            // Example: ["A", "", null, "A"] becomes ["A"], and an all-empty input returns an empty
            // list without querying.
            var keys = (codes ?? new List<string>()).Where(p => !string.IsNullOrEmpty(p)).Distinct().ToList();
            if (keys.Count == 0) return new EntityList<Function>();
            return Query<Function>().Where(p => keys.Contains(p.Code)).ToList();
        }

        /// <summary>
        /// 获取启用的单据大类
        /// </summary>
        public virtual EntityList<Function> GetEnabelFuncions(List<string> codes)
        {
            var keys = (codes ?? new List<string>()).Where(p => !string.IsNullOrEmpty(p)).Distinct().ToList();
            if (keys.Count == 0) return new EntityList<Function>();
            // Same filtering as GetFunctions, further limited to categories whose State is Enable.
            return Query<Function>().Where(p => keys.Contains(p.Code) && p.State == State.Enable).ToList();
        }

        /// <summary>
        /// 获取需要（或不需要）出货检验的单据大类的编码
        /// </summary>
        public virtual List<OrderType> GetFunctionsByIsOqc(bool isOqc)
        {
            // 大类编码即单据类型的名称（见 GetFunctionByType）
            var result = new List<OrderType>();
            // Codes that do not parse as OrderType names are skipped rather than raising an error.
            foreach (var code in Query<Function>().Where(p => p.IsOqc == isOqc).ToList().Select(p => p.Code))
            {
                if (Enum.TryParse(code, out OrderType orderType)) result.Add(orderType);
            }
            return result;
        }

        /// <summary>
        /// 该单据类型是否需要来料检验（未维护大类时为否）
        /// </summary>
        public virtual bool GetIsIqcByType(OrderType orderType)
        {
            // A missing category counts as not requiring incoming inspection.
            return GetFunctionByType(orderType)?.IsQc ?? false;
        }

        #endregion

        #region 单据小类

        /// <summary>
        /// 获取某单据类型下启用的单据小类，默认小类排前
        /// </summary>
        public virtual EntityList<Transaction> GetTransactions(OrderType orderType)
        {
            var function = GetFunctionByType(orderType);
            // No category means no subtypes, so an empty list is returned instead of throwing.
            if (function == null) return new EntityList<Transaction>();
            return Query<Transaction>()
                .Where(p => p.FunctionId == function.Id && p.State == State.Enable)
                .OrderByDescending(p => p.IsDefault).ThenBy(p => p.Code)
                .ToList();
        }

        /// <summary>
        /// 按编码、名称（为空不限）获取某单据类型下启用的单据小类
        /// </summary>
        public virtual EntityList<Transaction> GetTransactions(string code, string name, OrderType orderType)
        {
            var function = GetFunctionByType(orderType);
            if (function == null) return new EntityList<Transaction>();
            var query = Query<Transaction>().Where(p => p.FunctionId == function.Id && p.State == State.Enable);
            if (!string.IsNullOrEmpty(code)) query.Where(p => p.Code == code);
            if (!string.IsNullOrEmpty(name)) query.Where(p => p.Name == name);
            // Ordering descending on the boolean puts IsDefault true first; ties are ordered by
            // code.
            return query.OrderByDescending(p => p.IsDefault).ThenBy(p => p.Code).ToList();
        }

        /// <summary>
        /// 按单据类型与小类名称获取单据小类
        /// </summary>
        public virtual Transaction GetTransaction(OrderType orderType, string name)
        {
            // Passing a null code leaves only the name filter. If several enabled subtypes share
            // the name, the default one wins, then the lowest code.
            return GetTransactions(null, name, orderType).FirstOrDefault();
        }

        /// <summary>
        /// 获取某单据类型的默认单据小类；没有默认时取第一个启用的小类。isThrow为true时找不到即报错
        /// </summary>
        public virtual Transaction GetDefaultTransactions(OrderType orderType, bool isThrow = true)
        {
            var transaction = GetTransactions(orderType).FirstOrDefault();
            // With isThrow false, a missing subtype returns null instead of throwing.
            if (transaction == null && isThrow)
                throw new ValidationException("单据类型[{0}]未维护单据小类".L10nFormat(orderType.ToLabel()));
            return transaction;
        }

        /// <summary>
        /// 某单据类型下 ERP 处理名称（移动类型）与之相同的单据小类；没有对应的小类时取默认小类
        /// </summary>
        public virtual Transaction GetDefaultTransactionBy(OrderType orderType, string moveType)
        {
            var transactions = GetTransactions(orderType);
            // Example: with A as the default and B whose ErpProcessName equals the move type, B is
            // returned. With an empty move type or no match, A is returned.
            return transactions.FirstOrDefault(p => !string.IsNullOrEmpty(moveType) && p.ErpProcessName == moveType)
                ?? transactions.FirstOrDefault();
        }

        /// <summary>
        /// 按编码获取单据小类
        /// </summary>
        public virtual Transaction GetTransactionByCode(string code)
        {
            // Not limited to enabled subtypes or to one category; the first match is returned.
            return Query<Transaction>().Where(p => p.Code == code).FirstOrDefault();
        }

        /// <summary>
        /// 按编码集合获取单据小类；onlyEnabled为true时只取启用的
        /// </summary>
        public virtual EntityList<Transaction> GetTransactionByCodes(List<string> codes, bool onlyEnabled = false)
        {
            var keys = (codes ?? new List<string>()).Where(p => !string.IsNullOrEmpty(p)).Distinct().ToList();
            if (keys.Count == 0) return new EntityList<Transaction>();
            var query = Query<Transaction>().Where(p => keys.Contains(p.Code));
            // Disabled subtypes are included unless onlyEnabled is true.
            if (onlyEnabled) query.Where(p => p.State == State.Enable);
            return query.ToList();
        }

        /// <summary>
        /// 按名称获取单据小类
        /// </summary>
        public virtual Transaction GetTransactionByName(string name)
        {
            return Query<Transaction>().Where(p => p.Name == name).FirstOrDefault();
        }

        /// <summary>
        /// 按名称集合获取单据小类
        /// </summary>
        public virtual EntityList<Transaction> GetTransactionByNames(List<string> names)
        {
            var keys = (names ?? new List<string>()).Where(p => !string.IsNullOrEmpty(p)).Distinct().ToList();
            if (keys.Count == 0) return new EntityList<Transaction>();
            return Query<Transaction>().Where(p => keys.Contains(p.Name)).ToList();
        }

        /// <summary>
        /// 生产退料单据小类查询：编码、名称、描述模糊匹配，来源类型、状态精确匹配
        /// </summary>
        public virtual EntityList<MaterialReturnTransaction> GetMaterialReturnTransactions(MaterialReturnTransactionCriteria criteria)
        {
            var query = Query<MaterialReturnTransaction>();
            // Criteria text is trimmed, so whitespace-only values become empty and add no filter.
            var code = criteria.Code?.Trim();
            var name = criteria.Name?.Trim();
            var description = criteria.Description?.Trim();
            var sourceType = criteria.SourceType;
            var state = criteria.State;
            // Contains gives substring matching on code, name and description.
            if (!string.IsNullOrEmpty(code)) query.Where(p => p.Code.Contains(code));
            if (!string.IsNullOrEmpty(name)) query.Where(p => p.Name.Contains(name));
            if (!string.IsNullOrEmpty(description)) query.Where(p => p.Description.Contains(description));
            if (sourceType.HasValue) query.Where(p => p.SourceType == sourceType);
            if (state.HasValue) query.Where(p => p.State == state.Value);
            // Results are ordered by code and paged according to criteria.PagingInfo.
            return query.OrderBy(p => p.Code).ToList(criteria.PagingInfo);
        }

        #endregion
    }
}
