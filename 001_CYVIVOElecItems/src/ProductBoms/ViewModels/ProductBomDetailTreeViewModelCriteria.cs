/*
 * Carries the filters for the multi-level product BOM query: a product reference, a product name
 * text and a creation date range. When the query runs, Fetch resolves ElecProductBomController and
 * passes this whole object to GetProductBomDetailTreeByBomId, which builds the returned list.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Items;

namespace CYVIVO.Elec.Items.ProductBoms.ViewModels
{
    /// <summary>
    /// 多层BOM查询实体
    /// </summary>
    [QueryEntity]
    [Serializable]
    [Label("BOM查询实体")]
    public class ProductBomDetailTreeViewModelCriteria : Criteria
    {
        #region 属性定义

        /// <summary>
        /// 产品id
        /// </summary>
        [Label("产品")]
        public static readonly IRefIdProperty ProductIdProperty = P<ProductBomDetailTreeViewModelCriteria>.RegisterRefId<string>(e => e.ProductId, ReferenceType.Normal);
        /// <summary>
        /// 产品id
        /// </summary>
        public string ProductId
        {
            // The product id is a string here, unlike the double ids used for items elsewhere in
            // this module, and the getter casts the stored id to string.
            get { return (string)this.GetRefId(ProductIdProperty); }
            set { this.SetRefId(ProductIdProperty, value); }
        }
        /// <summary>
        /// 产品
        /// </summary>
        public static readonly RefEntityProperty<Item> ProductProperty= P<ProductBomDetailTreeViewModelCriteria>.RegisterRef<Item>(e=>e.Product,ProductIdProperty);
        /// <summary>
        /// 产品
        /// </summary>
        public Item Product
        {
            // Shares ProductIdProperty, so choosing a Product also sets ProductId and the reverse.
            get { return this.GetRefEntity(ProductProperty); }
            set { this.SetRefEntity(ProductProperty, value); }
        }


        /// <summary>
        /// 产品名称
        /// </summary>
        [Label("产品名称")]
        public static readonly Property<string> ProductNameProperty = P<ProductBomDetailTreeViewModelCriteria>.Register<string>(e => e.ProductName);
        /// <summary>
        /// 产品名称
        /// </summary>
        public string ProductName
        {
            // A free-text name filter kept apart from the Product reference; how it combines with
            // ProductId is decided by the controller.
            get { return this.GetProperty(ProductNameProperty); }
            set { this.SetProperty(ProductNameProperty, value); }
        }

        /// <summary>
        /// 单据创建时间
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<ProductBomDetailTreeViewModelCriteria>.Register<DateRange>(e => e.CreateDate);
        /// <summary>
        /// 单据创建时间
        /// </summary>
        public DateRange CreateDate
        {
            // DateRange holds both ends of the creation-time window in one property.
            get { return this.GetProperty(CreateDateProperty); }
            set { this.SetProperty(CreateDateProperty, value); }
        }
        #endregion

        #region 查询方法
        /// <summary>
        /// 重写查询方法
        /// </summary>
        /// <returns>实体列表</returns>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<ElecProductBomController>().GetProductBomDetailTreeByBomId(this);
        }
        #endregion
    }
}
