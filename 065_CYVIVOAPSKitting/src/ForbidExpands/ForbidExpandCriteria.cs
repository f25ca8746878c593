/*
 * Holds the search fields for the forbid-expand list: a code and a name for each of the factory,
 * customer, finished product and item. All eight are plain strings and none is required. Fetch
 * resolves ForbidExpandService from the runtime container on each call, passes it this whole
 * object and returns the EntityList it produces. The DAO's QueryDatas, which takes this type,
 * treats a null or empty field as no filter and a filled one as a substring match. It also reads
 * PagingInfo from the same object, so one instance carries both the filters and the page.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.APS.Kitting.ForbidExpands.Services;

namespace CYVIVO.APS.Kitting.ForbidExpands
{
    /// <summary>
    /// 禁止展开查询条件
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("禁止展开查询条件")]
    public class ForbidExpandCriteria : Criteria
    {

        /// <summary>
        /// 工厂代码
        /// </summary>
        public string FactoryCode
        {
            get { return this.GetProperty(FactoryCodeProperty); }
            set { this.SetProperty(FactoryCodeProperty, value); }
        }
        [ObjectModel.Label("工厂编码")]
        public static readonly Property<string> FactoryCodeProperty = P<ForbidExpandCriteria>.Register(e => e.FactoryCode);


        /// <summary>
        /// 工厂名称
        /// </summary>
        public string FactoryName
        {
            get { return this.GetProperty(FactoryNameProperty); }
            set { this.SetProperty(FactoryNameProperty, value); }
        }
        [ObjectModel.Label("工厂名称")]
        public static readonly Property<string> FactoryNameProperty = P<ForbidExpandCriteria>.Register(e => e.FactoryName);

        /// <summary>
        /// 客户编码
        /// </summary>
        public string CustomerCode
        {
            get { return this.GetProperty(CustomerCodeProperty); }
            set { this.SetProperty(CustomerCodeProperty, value); }
        }
        /// <summary>
        /// Either customer field filled causes a left join to the customer table; code and name are
        /// matched as substrings of the customer's Code and Name.
        /// </summary>
        [ObjectModel.Label("客户编码")]
        public static readonly Property<string> CustomerCodeProperty = P<ForbidExpandCriteria>.Register(e => e.CustomerCode);


        /// <summary>
        /// 客户名称
        /// </summary>
        public string CustomerName
        {
            get { return this.GetProperty(CustomerNameProperty); }
            set { this.SetProperty(CustomerNameProperty, value); }
        }
        [ObjectModel.Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<ForbidExpandCriteria>.Register(e => e.CustomerName);

        /// <summary>
        /// 成品编码
        /// </summary>
        public string ProductCode
        {
            get { return this.GetProperty(ProductCodeProperty); }
            set { this.SetProperty(ProductCodeProperty, value); }
        }
        /// <summary>
        /// Product filters join the item table under the alias prd, apart from the item filters, so
        /// one search can restrict a row by its finished product and by its item at once.
        /// </summary>
        [ObjectModel.Label("成品编码")]
        public static readonly Property<string> ProductCodeProperty = P<ForbidExpandCriteria>.Register(e => e.ProductCode);

        /// <summary>
        /// 成品名称
        /// </summary>
        public string ProductName
        {
            get { return this.GetProperty(ProductNameProperty); }
            set { this.SetProperty(ProductNameProperty, value); }
        }
        [ObjectModel.Label("成品名称")]
        public static readonly Property<string> ProductNameProperty = P<ForbidExpandCriteria>.Register(e => e.ProductName);


        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            get { return this.GetProperty(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value); }
        }
        /// <summary>
        /// Item filters join the item table a second time under the alias i; e.g. ItemCode "A" with
        /// ProductCode "B" keeps rows whose item code contains "A" and whose product code contains
        /// "B".
        /// </summary>
        [ObjectModel.Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<ForbidExpandCriteria>.Register(e => e.ItemCode);

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            get { return this.GetProperty(ItemNameProperty); }
            set { this.SetProperty(ItemNameProperty, value); }
        }
        [ObjectModel.Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<ForbidExpandCriteria>.Register(e => e.ItemName);

        #region 方法

        /// <summary>
        /// fetch
        /// </summary>
        /// <returns>
        /// default
        /// </returns>
        protected override CYVIVO.Domain.EntityList Fetch()
        {
            // Filtering and paging happen in the service; this override only forwards the criteria
            // object and returns the service's result unchanged.
            return AppRuntime.Service.Resolve<ForbidExpandService>().QueryDatas(this);
        }

        #endregion
    }
}
