/*
 * Query criteria for product models that hold code, name and an optional product family as
 * registered managed properties. The criteria do not build the query themselves: Fetch passes the
 * whole object to the registered IProductModelExService, which does the paged query.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Interfaces;
using CYVIVO.ObjectModel;

namespace CYVIVO.Items
{
    /// <summary>
    /// 产品机型查询
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("产品机型查询")]
    public class ProductModelCriteria : Criteria
    {
        /// <summary>
        /// 编码（模糊匹配）
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<ProductModelCriteria>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 名称（模糊匹配）
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<ProductModelCriteria>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 产品族
        /// </summary>
        [Label("产品族")]
        public static readonly IRefIdProperty ProductFamilyIdProperty = P<ProductModelCriteria>.RegisterRefId(e => e.ProductFamilyId);
        /// <summary>
        /// Nullable, so the criteria can leave the family unset. ProductFamilyProperty below is
        /// registered on this id property, so the id and the ProductFamily entity share one value.
        /// </summary>
        public double? ProductFamilyId
        {
            get { return GetRefNullableId(ProductFamilyIdProperty); }
            set { SetRefNullableId(ProductFamilyIdProperty, value); }
        }
        public static readonly RefEntityProperty<ProductFamily> ProductFamilyProperty = P<ProductModelCriteria>.RegisterRef(e => e.ProductFamily, ProductFamilyIdProperty);
        public ProductFamily ProductFamily
        {
            get { return GetRefEntity(ProductFamilyProperty); }
            set { SetRefEntity(ProductFamilyProperty, value); }
        }

        /// <summary>
        /// 由登记的机型扩展服务分页查询
        /// </summary>
        protected override EntityList Fetch()
        {
            // The service is resolved on every Fetch. Its result is cast with 'as', so a result
            // that is not an EntityList comes back as null instead of throwing.
            return AppRuntime.Service.Resolve<IProductModelExService>().GetProductModelPage(this) as EntityList;
        }
    }
}
