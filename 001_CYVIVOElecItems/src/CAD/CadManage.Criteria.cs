/*
 * Holds the search filters for the CAD data maintenance list: an optional item reference (id plus
 * entity), an item name and a basic item type, each stored as a managed property. Fetch passes
 * this whole object to CadManageController.QueryCadManageList, which applies only the filters that
 * are set and then uses this object's ordering and paging settings.
 */
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Elec.Items;
using System;

namespace CYVIVO.Elec.Items.CAD
{
    /// <summary>
    /// CAD数据维护表
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("CAD数据维护查询")]
    public class CadManageCriteria : Criteria
    {
        /// <summary>
        /// 物料
        /// </summary>
        [Label(" 物料编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<CadManageCriteria>.RegisterRefId<double>(e => e.ItemId, Domain.ReferenceType.Association);
        /// <summary>
        /// Nullable id. Null means no item filter, and QueryCadManageList checks HasValue before
        /// filtering by item.
        /// </summary>
        public double? ItemId
        {
            get { return (double?)GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value, ManagedPropertyChangedSource.Internal); }
        }
        /// <summary>
        /// The Item reference is registered against ItemIdProperty, so the entity and the id
        /// describe the same association.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<CadManageCriteria>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity<Item>(ItemProperty); }
            set { SetRefEntity(ItemProperty, value, ManagedPropertyChangedSource.Internal); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<CadManageCriteria>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty<string>(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value, ManagedPropertyChangedSource.Internal); }
        }

        /// <summary>
        /// 基本分类
        /// </summary>
        [Label("基本分类")]
        public static readonly Property<ItemType?> TypeProperty = P<CadManageCriteria>.Register(e => e.Type);
        public ItemType? Type
        {
            get { return GetProperty<ItemType?>(TypeProperty); }
            set { SetProperty(TypeProperty, value, ManagedPropertyChangedSource.Internal); }
        }

        /// <summary>
        /// Resolves the controller at call time and lets it build the query from this criteria's
        /// filters, OrderInfoList and PagingInfo.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<CadManageController>().QueryCadManageList(this);
        }

    }
}
