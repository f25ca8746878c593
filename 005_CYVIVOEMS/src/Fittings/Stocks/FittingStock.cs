/*
 * Exposes fitting stock as a query entity whose rows come from a controller, not from a mapped
 * table. ErpFittingStock derives from Entity<double> and holds quantity, item, warehouse and
 * locator values, plus the view properties ItemName and UnitName taken through the Item reference.
 * ErpFittingStockConfig maps it onto a placeholder view with phantoms disabled.
 * ErpFittingStockCriteria carries the filters: a free text item name, an item reference and a
 * warehouse description. Its Fetch override resolves FittingController and passes the criteria to
 * GetErpFittingStocks, which returns the resulting EntityList. The criteria values must therefore
 * be set before the query runs Fetch.
 */
namespace CYVIVO.EMS.Fittings.Stocks
{
    using CYVIVO.Domain;
    using CYVIVO.Items;
    using CYVIVO.ManagedProperty;
    using CYVIVO.MetaModel;
    using CYVIVO.ObjectModel;
    using System;

    /// <summary>
    /// 配件库存查询
    /// </summary>
    [RootEntity]
    [Serializable]
    [ConditionQueryType(typeof(ErpFittingStockCriteria))]
    [Label("配件库存")]
    public class ErpFittingStock : Entity<double>
    {
        /// <summary>
        /// 库存量
        /// </summary>           
        [Label("库存量")]
        public static readonly Property<string> TotalQtyProperty = P<ErpFittingStock>.Register<string>(e => e.TotalQty);
        /// <summary>
        /// 库存量
        /// </summary>           
        public string TotalQty
        {
            // TotalQty is a string, not a number, so sorting or totalling it needs parsing first;
            // text order would put "10" before "9".
            get { return GetProperty(TotalQtyProperty); }
            set { this.SetProperty(TotalQtyProperty, value); }
        }
        /// <summary>
        /// 可用量
        /// </summary>           
        [Label("可用量")]
        public static readonly Property<string> RemainQtyProperty = P<ErpFittingStock>.Register<string>(e => e.RemainQty);
        /// <summary>
        /// 可用量
        /// </summary>           
        public string RemainQty
        {
            // RemainQty is also a string, so the same parsing applies when comparing it with
            // TotalQty.
            get { return GetProperty(RemainQtyProperty); }
            set { this.SetProperty(RemainQtyProperty, value); }
        }
        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<ErpFittingStock>.RegisterRefId<double>(e => e.ItemId);

        public double ItemId
        {
            // ItemId casts the result of GetRefId to double to match RegisterRefId<double> above.
            // Changing one of them without the other breaks the cast.
            get { return ((double)(GetRefId(ErpFittingStock.ItemIdProperty))); }
            set { SetRefId(ErpFittingStock.ItemIdProperty, value); }
        }

        /// <summary>
        /// ItemProperty uses ItemIdProperty as its id, so its initializer must stay after that
        /// field, because static initializers run top to bottom.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<ErpFittingStock>.RegisterRef<Item>(e => e.Item, ItemIdProperty);

        public CYVIVO.Items.Item Item
        {
            get { return GetRefEntity<CYVIVO.Items.Item>(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }
        /// <summary>
        /// 仓库编码
        /// </summary>
        [Label("仓库编码")]
        public static readonly Property<string> SubinventoryCodeProperty = P<ErpFittingStock>.Register<string>(e => e.SubinventoryCode);
        /// <summary>
        /// 仓库编码
        /// </summary>           
        public string SubinventoryCode
        {
            get { return GetProperty(SubinventoryCodeProperty); }
            set { SetProperty(SubinventoryCodeProperty, value); }
        }
        /// <summary>
        /// 仓库
        /// </summary>
        [Label("仓库")]
        public static readonly Property<string> SubinventoryDescProperty = P<ErpFittingStock>.Register<string>(e => e.SubinventoryDesc);
        /// <summary>
        /// 仓库
        /// </summary>           
        public string SubinventoryDesc
        {
            get { return GetProperty(SubinventoryDescProperty); }
            set { SetProperty(SubinventoryDescProperty, value); }
        }
        /// <summary>
        /// 库位编码
        /// </summary>
        [Label("库位编码")]
        public static readonly Property<string> LocatorProperty = P<ErpFittingStock>.Register<string>(e => e.Locator);
        /// <summary>
        /// 库位编码
        /// </summary>           
        public string Locator
        {
            get { return GetProperty(LocatorProperty); }
            set { SetProperty(LocatorProperty, value); }
        }
        /// <summary>
        /// 库位
        /// </summary>
        [Label("库位")]
        public static readonly Property<string> LocatorDescProperty = P<ErpFittingStock>.Register<string>(e => e.LocatorDesc);
        /// <summary>
        /// 库位
        /// </summary>           
        public string LocatorDesc
        {
            get { return GetProperty(LocatorDescProperty); }
            set { SetProperty(LocatorDescProperty, value); }
        }
        /// <summary>
        /// 库位ID
        /// </summary>
        [Label("库位ID")]
        public static readonly Property<double?> LocationIdProperty = P<ErpFittingStock>.Register<double?>(e => e.LocationId);
        /// <summary>
        /// 库位ID
        /// </summary>           
        public double? LocationId
        {
            // LocationId is double?, so a row may have no locator id, while ItemId is a
            // non-nullable double.
            get { return GetProperty(LocationIdProperty); }
            set { SetProperty(LocationIdProperty, value); }
        }
        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<ErpFittingStock>.RegisterView<string>(e => e.ItemName, p => p.Item.Name);
        /// <summary>
        /// 物料名称
        /// </summary>           
        public string ItemName
        {
            // ItemName has no setter. Its value comes only from the view path p.Item.Name
            // registered above.
            get { return GetProperty(ItemNameProperty); }
        }
        /// <summary>
        /// 单位
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> UnitNameProperty = P<ErpFittingStock>.RegisterView<string>(e => e.UnitName, p => p.Item.Unit.Name);
        /// <summary>
        /// 单位
        /// </summary>           
        public string UnitName
        {
            // UnitName follows two references, Item and then Item.Unit, so both must be present on
            // the row for a name to appear.
            get { return GetProperty(UnitNameProperty); }
        }

    }
    /// <summary>
    /// 配件库存查询实体配置类
    /// </summary>
    class ErpFittingStockConfig : EntityConfig<ErpFittingStock>
    {
        /// <summary>
        /// 实体的元数据配置
        /// </summary>
        protected override void ConfigMeta()
        {
            // select * from dual is the usual Oracle one-row dummy query. MapAllProperties is
            // still chained onto this view, while the real rows are produced by the criteria's
            // Fetch.
            Meta.MapView("select * from dual").MapAllProperties();    //无用的语句，因为查询的是外接视图，所以这里要添加一个select * from dual 这样不会报错
            // The other entities call EnablePhantoms, but this entity turns phantoms off.
            Meta.DisablePhantoms();
            Meta.EnableInvOrg();
        }
    }
    //条件查询配件库存
    [Serializable]
    [Label("配件库存查询实体")]
    [QueryEntity]
    public class ErpFittingStockCriteria : Criteria
    {
        //物料名称
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<ErpFittingStockCriteria>.Register<string>(e => e.ItemName);
        /// <summary>
        /// 物料名称
        /// </summary>           
        public string ItemName
        {
            // ItemName is a free text filter kept apart from the Item reference below, so a query
            // can filter by name without choosing an item.
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }
        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<ErpFittingStockCriteria>.RegisterRefId<double>(e => e.ItemId);

        public double ItemId
        {
            // The criteria's ItemId uses the same double cast as the entity's ItemId and must
            // match RegisterRefId<double>.
            get { return ((double)(GetRefId(ErpFittingStockCriteria.ItemIdProperty))); }
            set { SetRefId(ErpFittingStockCriteria.ItemIdProperty, value); }
        }

        /// <summary>
        /// This is the same ordering rule as on the entity: ItemIdProperty must be initialized
        /// before this registration reads it.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<ErpFittingStockCriteria>.RegisterRef<Item>(e => e.Item, ItemIdProperty);

        public CYVIVO.Items.Item Item
        {
            get { return GetRefEntity<CYVIVO.Items.Item>(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }
        /// <summary>
        /// 仓库
        /// </summary>
        [Label("仓库")]
        public static readonly Property<string> SubinventoryDescProperty = P<ErpFittingStockCriteria>.Register<string>(e => e.SubinventoryDesc);
        /// <summary>
        /// 仓库
        /// </summary>           
        public string SubinventoryDesc
        {
            // SubinventoryDesc is the warehouse filter. It travels to the controller inside this
            // criteria object.
            get { return GetProperty(SubinventoryDescProperty); }
            set { SetProperty(SubinventoryDescProperty, value); }
        }

        //查询调用方法

        protected override Domain.EntityList Fetch()
        {
            // The controller is resolved from AppRuntime.Service on every Fetch call and is not
            // kept in a field.
            var service = AppRuntime.Service.Resolve<FittingController>();
            // The whole criteria object is passed, so the controller reads each filter value from
            // it, and its returned list is the query result unchanged.
            return service.GetErpFittingStocks(this);
        }


    }
}
