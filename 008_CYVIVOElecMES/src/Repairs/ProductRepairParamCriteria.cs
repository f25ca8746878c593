/*
 * Carries the customer and product filters for querying ProductRepairParam records and hands
 * itself to ProductRepairController to run the search. Each filter is a nullable id paired with a
 * reference property registered on it, so a filter can be left unset. Fetch resolves the
 * controller from the application service container on every call rather than holding it.
 */
using CYVIVO;
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System;

namespace CYVIVO.Elec.MES.Repairs
{
    /// <summary>
    /// 产品维修参数查询
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("产品维修参数查询")]
    public class ProductRepairParamCriteria : Criteria
    {
        #region Reference

        /// <summary>
        /// 客户
        /// </summary>
        public static readonly IRefIdProperty CustomerIdProperty = P<ProductRepairParamCriteria>.RegisterRefId(e => e.CustomerId, ReferenceType.Default);

        /// <summary>
        /// Null leaves the customer filter unset; how an unset filter is applied is decided by
        /// GetProductRepairParams.
        /// </summary>
        public double? CustomerId
        {
            get { return GetRefNullableId(CustomerIdProperty); }
            set { SetRefNullableId(CustomerIdProperty, value); }
        }

        /// <summary>
        /// 客户
        /// </summary>
        public static readonly RefEntityProperty<Customer> CustomerProperty = P<ProductRepairParamCriteria>.RegisterRef(e => e.Customer, CustomerIdProperty);

        public Customer Customer
        {
            get { return GetRefEntity(CustomerProperty); }
            set { SetRefEntity(CustomerProperty, value); }
        }

        #endregion Reference

        #region base reference

        /// <summary>
        /// 产品主键
        /// </summary>
        public static readonly IRefIdProperty ProductIdProperty = P<ProductRepairParamCriteria>.RegisterRefId(e => e.ProductId, ReferenceType.Default);

        /// <summary>
        /// Item key used as the product filter, null when no product is chosen.
        /// </summary>
        public double? ProductId
        {
            get { return GetRefNullableId(ProductIdProperty); }
            set { SetRefNullableId(ProductIdProperty, value); }
        }

        /// <summary>
        /// 产品
        /// </summary>
        public static readonly RefEntityProperty<Item> ProductProperty = P<ProductRepairParamCriteria>.RegisterRef(e => e.Product, ProductIdProperty);

        public Item Product
        {
            get { return GetRefEntity(ProductProperty); }
            set { SetRefEntity(ProductProperty, value); }
        }

        #endregion base reference

        /// <summary>
        /// Passes the whole criteria object, so any filter added here must also be read by
        /// GetProductRepairParams to take effect.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<ProductRepairController>().GetProductRepairParams(this);
        }
    }
}
