/*
 * Carries the filter values for looking up stock count schemes and hands itself to the stock count
 * controller to run the query. Every filter is held as one string in a managed property. Each
 * filter is registered once as a static field and read or written through its instance property.
 * The framework calls Fetch when the query runs. Fetch resolves StockCountController from the
 * application service container and passes this object, so the controller reads whatever filter
 * values are set here and returns the resulting entity list.
 */
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System;

namespace CYVIVO.WMS.INV.Count
{
    [Serializable]
    [QueryEntity]
    [Label("方案查询实体")]
    public class SchemeCriteria:Criteria
    {
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<SchemeCriteria>.Register(e => e.Name);
        public string Name
        {
            get => GetProperty(NameProperty);
            set => this.SetProperty(NameProperty, value);
        }

        [Label("Erp子库")]
        public static readonly Property<string> ErpWarehousesProperty = P<SchemeCriteria>.Register(e => e.ErpWarehouses);
        public string ErpWarehouses
        {
            get => GetProperty(ErpWarehousesProperty);
            set => this.SetProperty(ErpWarehousesProperty, value);
        }

        [Label("仓库")]
        public static readonly Property<string> WarehousesProperty = P<SchemeCriteria>.Register(e => e.Warehouses);
        public string Warehouses
        {
            get => GetProperty(WarehousesProperty);
            set => this.SetProperty(WarehousesProperty, value);
        }

        [Label("库区")]
        public static readonly Property<string> AreasProperty = P<SchemeCriteria>.Register(e => e.Areas);
        public string Areas
        {
            get => GetProperty(AreasProperty);
            set => this.SetProperty(AreasProperty, value);
        }

        [Label("库位")]
        public static readonly Property<string> LoacationsProperty = P<SchemeCriteria>.Register(e => e.Loacations);
        public string Loacations
        {
            get => GetProperty(LoacationsProperty);
            set => this.SetProperty(LoacationsProperty, value);
        }

        [Label("物料分类")]
        public static readonly Property<string> ItemCategorysProperty = P<SchemeCriteria>.Register(e => e.ItemCategorys);
        public string ItemCategorys
        {
            get => GetProperty(ItemCategorysProperty);
            set => this.SetProperty(ItemCategorysProperty, value);
        }

        [Label("物料编码")]
        public static readonly Property<string> ItemsProperty = P<SchemeCriteria>.Register(e => e.Items);
        public string Items
        {
            get => GetProperty(ItemsProperty);
            set => this.SetProperty(ItemsProperty, value);
        }

        [Label("货主")]
        public static readonly Property<string> ShippersProperty = P<SchemeCriteria>.Register(e => e.Shippers);
        public string Shippers
        {
            get => GetProperty(ShippersProperty);
            set => this.SetProperty(ShippersProperty, value);
        }

        [Label("项目号")]
        public static readonly Property<string> ProjectNosProperty = P<SchemeCriteria>.Register(e => e.ProjectNos);
        public string ProjectNos
        {
            get => GetProperty(ProjectNosProperty);
            set => this.SetProperty(ProjectNosProperty, value);
        }

        /// <summary>
        /// Nothing is filtered in this method; the instance itself is the argument, so every filter
        /// value must be set before the fetch runs.
        /// </summary>
        protected override EntityList Fetch()
        {
            // The controller is resolved from AppRuntime.Service on each fetch rather than held in
            // a field.
            return AppRuntime.Service.Resolve<StockCountController>().GetStockCountSchemes(this);
        }
    }
}
