/*
 * Criteria for the receiver's view of supplier ship bills: the same filters and the same fetch as
 * SupplierShipBillCriteria, but the supplier code starts empty.
 */
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Domain;
using System;

namespace CYVIVO.IQC.IqcSupplierShipBills
{
    /// <summary>
    /// 接收方单据查询实体
    /// </summary>
    [Serializable, QueryEntity, Label("接收方单据查询实体")]
    public class ReceiverSubShipBillCriteria : SupplierShipBillCriteria
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ReceiverSubShipBillCriteria()
        {
            // The base constructor has already filled SupplierCode with the code of the current
            // identity's first supplier. Clearing it here means the query starts with no supplier
            // filter.
            SupplierCode = string.Empty;
        }

        /// <summary>
        /// 覆盖加载实现
        /// </summary>
        protected override EntityList Fetch()
        {
            // Uses the same controller call as the base criteria, so any difference in results
            // comes only from the filter values.
            return AppRuntime.Service.Resolve<SupplierShipBillController>().GetSupplierShipBills(this, PagingInfo);
        }
    }
}
