/*
 * Query methods for customers built on DomainController.Query. Empty or null inputs return null or
 * an empty EntityList without querying. Methods that take lists first remove duplicates, then hand
 * the list to SplitContains with a lambda that queries whatever sublist it receives through
 * Contains. Some lookups keep only customers whose State is Enable, and others ignore State, so
 * the caller's choice of method decides whether disabled customers come back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.CSM.Customers
{
    /// <summary>
    /// 客户控制器
    /// </summary>
    public partial class CustomerController : DomainController
    {
        /// <summary>
        /// 按查询条件查询客户
        /// </summary>
        /// <param name="criteria">查询条件</param>
        /// <returns></returns>
        public virtual EntityList<Customer> GetCustomers(CustomerCriteria criteria)
        {
            // Code and Name filters are substring matches and the type filter is an exact match,
            // each skipped when empty. Ordering comes from the criteria's OrderInfoList, and
            // paging from its PagingInfo.
            var query = Query<Customer>();
            if (!criteria.Code.IsNullOrEmpty())
                query.Where(p => p.Code.Contains(criteria.Code));
            if (!criteria.Name.IsNullOrEmpty())
                query.Where(p => p.Name.Contains(criteria.Name));
            if (criteria.CustomerType.HasValue)
                query.Where(p => p.CustomerType == criteria.CustomerType.Value);
            query.OrderBy(criteria.OrderInfoList);
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据编码获取客户
        /// </summary>
        /// <param name="code">客户编码</param>
        /// <returns>没有时为 null</returns>
        public virtual Customer GetCustomer(string code)
        {
            // Exact code match with no State filter, so a disabled customer is still returned
            // here, unlike with GetEnableCustomer.
            if (code.IsNullOrEmpty()) return null;
            return Query<Customer>().Where(p => p.Code == code).FirstOrDefault();
        }

        /// <summary>
        /// 根据客户类型与关键字（编码或名称）获取客户
        /// </summary>
        /// <param name="customerType">客户类型</param>
        /// <param name="keyWord">编码或名称</param>
        /// <param name="pagingInfo">分页</param>
        /// <returns></returns>
        public virtual EntityList<Customer> GetCustomer(CustomerType customerType, string keyWord, PagingInfo pagingInfo = null)
        {
            // The type filter always applies. The keyword must equal the Code or the Name exactly,
            // unlike the substring match in GetCustomers, and results are ordered by Code.
            var query = Query<Customer>().Where(p => p.CustomerType == customerType);
            if (!keyWord.IsNullOrEmpty())
                query.Where(p => p.Code == keyWord || p.Name == keyWord);
            return query.OrderBy(p => p.Code).ToList(pagingInfo);
        }

        /// <summary>
        /// 根据编码获取客户
        /// </summary>
        public virtual Customer GetCustomerFromCode(string code)
        {
            // Same result as GetCustomer(code), including null for an empty code.
            return GetCustomer(code);
        }

        /// <summary>
        /// 根据名称获取客户
        /// </summary>
        public virtual Customer GetCustomerFromName(string name)
        {
            // Exact name match with no ordering and no State filter. When several customers share
            // a name, any one of them may come back.
            if (name.IsNullOrEmpty()) return null;
            return Query<Customer>().Where(p => p.Name == name).FirstOrDefault();
        }

        /// <summary>
        /// 根据名称获取客户
        /// </summary>
        public virtual Customer GetByName(string name)
        {
            // Same result as GetCustomerFromName.
            return GetCustomerFromName(name);
        }

        /// <summary>
        /// 根据编码获取可用的客户（货主校验用）
        /// </summary>
        /// <param name="code">客户（货主）编码</param>
        /// <returns>不存在或已禁用时为 null</returns>
        public virtual Customer GetEnableCustomer(string code)
        {
            if (code.IsNullOrEmpty()) return null;
            // Both conditions must hold, so an existing but disabled code yields null just as an
            // unknown code does.
            return Query<Customer>().Where(p => p.Code == code && p.State == State.Enable).FirstOrDefault();
        }

        /// <summary>
        /// 根据编码集合获取客户
        /// </summary>
        /// <param name="codes">客户编码</param>
        /// <param name="eagerLoad">贪婪加载</param>
        /// <returns></returns>
        public virtual EntityList<Customer> GetCustomers(List<string> codes, EagerLoadOptions eagerLoad = null)
        {
            if (codes == null || codes.Count == 0) return new EntityList<Customer>();
            // The caller's eager-load options are passed to each ToList call, which the other list
            // lookups here do not allow.
            return codes.Distinct().ToList().SplitContains(temp => Query<Customer>().Where(p => temp.Contains(p.Code)).ToList(null, eagerLoad));
        }

        /// <summary>
        /// 根据编码或名称集合获取客户
        /// </summary>
        /// <param name="codeOrNames">编码或名称</param>
        /// <returns></returns>
        public virtual EntityList<Customer> GetCustomersbyCodeOrName(List<string> codeOrNames)
        {
            if (codeOrNames == null || codeOrNames.Count == 0) return new EntityList<Customer>();
            var result = new EntityList<Customer>();
            // A customer can appear more than once in found when separate calls of the lambda each
            // match it, for example by Code in one call and by Name in another.
            var found = codeOrNames.Distinct().ToList().SplitContains(temp => Query<Customer>().Where(p => temp.Contains(p.Code) || temp.Contains(p.Name)).ToList());
            // 编码与名称同时命中的客户只保留一次
            foreach (var customer in found)
            {
                // Checks the ids collected so far with a linear scan before adding, so the cost
                // grows with the square of the number of hits.
                if (!result.Any(p => p.Id == customer.Id)) result.Add(customer);
            }
            return result;
        }

        /// <summary>
        /// 根据Id集合获取可用客户
        /// </summary>
        /// <param name="ids">客户Id</param>
        /// <returns></returns>
        public virtual EntityList<Customer> GetCustomerList(List<double> ids)
        {
            if (ids == null || ids.Count == 0) return new EntityList<Customer>();
            // Only enabled customers are returned, so a disabled id is silently missing from the
            // result.
            return ids.Distinct().ToList().SplitContains(temp => Query<Customer>().Where(p => temp.Contains(p.Id) && p.State == State.Enable).ToList());
        }

        /// <summary>
        /// 根据客户类型与供应商获取客户（货主、VMI供应商等按供应商建立的客户）
        /// </summary>
        /// <param name="customerType">客户类型</param>
        /// <param name="supplierId">供应商Id</param>
        /// <returns></returns>
        public virtual Customer GetCustomerData(CustomerType customerType, double? supplierId)
        {
            // The type and the Enable state always apply. The supplier condition then picks
            // between an exact SupplierId and customers that have no supplier at all.
            var query = Query<Customer>().Where(p => p.CustomerType == customerType && p.State == State.Enable);
            if (supplierId.HasValue)
                query.Where(p => p.SupplierId == supplierId.Value);
            else
                query.Where(p => p.SupplierId == null);
            // No ordering is applied, so if several enabled customers share this type and
            // supplier, any one of them may be returned.
            return query.FirstOrDefault();
        }

        /// <summary>
        /// 根据货主编码集合获取货主类型的可用客户
        /// </summary>
        /// <param name="storerCodes">货主编码</param>
        /// <returns></returns>
        public virtual EntityList<Customer> GetCustomerTypeCustomers(List<string> storerCodes)
        {
            if (storerCodes == null || storerCodes.Count == 0) return new EntityList<Customer>();
            // Blank codes are dropped before removing duplicates, so ["S1", "", "S1"] becomes
            // ["S1"]. The query then keeps only enabled Shipper customers.
            var codes = storerCodes.Where(p => !p.IsNullOrEmpty()).Distinct().ToList();
            return codes.SplitContains(temp => Query<Customer>()
                .Where(p => temp.Contains(p.Code) && p.CustomerType == CustomerType.Shipper && p.State == State.Enable)
                .ToList());
        }

        /// <summary>
        /// 根据Id集合获取客户Id与名称的字典
        /// </summary>
        /// <param name="ids">客户Id</param>
        /// <returns></returns>
        public virtual Dictionary<double, string> GetCustomerIdAndNameDic(List<double> ids)
        {
            // The dictionary is created before the guard, so empty input still returns an empty
            // dictionary rather than null.
            var result = new Dictionary<double, string>();
            if (ids == null || ids.Count == 0) return result;
            var customers = ids.Distinct().ToList().SplitContains(temp => Query<Customer>().Where(p => temp.Contains(p.Id)).ToList());
            foreach (var customer in customers)
                result[customer.Id] = customer.Name;
            return result;
        }
    }
}
