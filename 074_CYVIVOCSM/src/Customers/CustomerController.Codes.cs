/*
 * Looks up customer-specific item codes (CustomerCode rows) for one customer and item pair. The
 * pair can be given either as customer name plus item code or as item id plus customer id. Both
 * lookups return the first match, or null when none is found.
 */
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.CSM.Customers
{
    /// <summary>
    /// 客户控制器：客户物料编码
    /// </summary>
    public partial class CustomerController
    {
        /// <summary>
        /// 根据客户名称与物料编码获取客户物料编码
        /// </summary>
        /// <param name="customerName">客户名称</param>
        /// <param name="itemCode">物料编码</param>
        /// <returns>没有维护时为 null</returns>
        public virtual CustomerCode GetCustomerCode(string customerName, string itemCode)
        {
            // Both fields are compared exactly. No ordering is applied, so if several rows match,
            // which one is returned is not fixed. View properties are loaded eagerly only in this
            // overload.
            return Query<CustomerCode>()
                .Where(p => p.CustomerName == customerName && p.ItemCode == itemCode)
                .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据物料与客户获取客户物料编码
        /// </summary>
        /// <param name="itemId">物料Id</param>
        /// <param name="customerId">客户Id</param>
        /// <returns>没有维护时为 null</returns>
        public virtual CustomerCode GetCustomerCodeByItemId(double itemId, double? customerId)
        {
            // A null customerId returns null without querying, so a document with no customer
            // never matches a code row that has no customer.
            if (!customerId.HasValue) return null;
            return Query<CustomerCode>()
                .Where(p => p.ItemId == itemId && p.CustomerId == customerId.Value)
                .FirstOrDefault();
        }
    }
}
