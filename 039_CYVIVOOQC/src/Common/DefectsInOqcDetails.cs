using CYVIVO.CSM.Customers;
using CYVIVO.MetaModel;
using CYVIVO.QMS.Common;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.OQC.Common
{
    /// <summary>检验项目明细与缺陷代码关系。</summary>
    [Serializable]
    [RootEntity]
    [Label("检验项目明细与缺陷代码关系")]
    public class DefectsInOqcDetails : DefectsInBillDetails
    {
        /// <summary>默认构造函数。</summary>
        protected DefectsInOqcDetails() { }

        /// <summary>客户Id属性。</summary>
        public static readonly IRefIdProperty CustomerIdProperty = P<DefectsInOqcDetails>.RegisterRefId(e => e.CustomerId, ReferenceType.Public);

        /// <summary>客户Id属性。</summary>
        public double? CustomerId { get => GetRefNullableId(CustomerIdProperty); set => SetRefNullableId(CustomerIdProperty, value); }

        /// <summary>客户属性。</summary>
        public static readonly RefEntityProperty<Customer> CustomerProperty = P<DefectsInOqcDetails>.RegisterRef(e => e.Customer, CustomerIdProperty);

        /// <summary>客户属性。</summary>
        public Customer Customer { get => GetRefEntity(CustomerProperty); set => SetRefEntity(CustomerProperty, value); }
    }
}
