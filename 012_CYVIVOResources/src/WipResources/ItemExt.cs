/*
 * Extends the core Item entity with a responsible employee and maps the combined type onto the
 * ITEM table. The manager link is an id property plus a ref property that resolves the Employee
 * from that id. The config also sets the lengths of two inherited columns so that long names and
 * descriptions fit.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using CYVIVO.Core.Items;

namespace CYVIVO.Resources.WipResources
{
    /// <summary>
    /// 物料扩展模型
    /// </summary>
    [RootEntity, CriteriaQuery, Label("物料"), DisplayMember(nameof(Name))]
    [Serializable]
    public class ItemExt : Item
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ItemExt() { }

        /// <summary>
        /// 物料负责人属性
        /// </summary>
        [Label("物料负责人")]
        public static readonly IRefIdProperty ItemManagerIdProperty = P<ItemExt>.RegisterRefId<double>(e => e.ItemManagerId);

        /// <summary>
        /// 物料负责人标识
        /// </summary>
        public Double? ItemManagerId
        {
            // Nullable, so an item without a manager stores null instead of a zero id.
            get { return GetRefNullableId(ItemManagerIdProperty); }
            set { SetRefNullableId(ItemManagerIdProperty, value); }
        }


        /// <summary>
        /// 物料负责人属性
        /// </summary>
        public static readonly RefEntityProperty<Employee> ItemManagerProperty = P<ItemExt>.RegisterRef<Employee>(e => e.ItemManager, ItemManagerIdProperty);

        /// <summary>
        /// 物料负责人
        /// </summary>
        public Employee ItemManager
        {
            // Resolved through ItemManagerIdProperty, so assigning an Employee and assigning the
            // id describe the same link.
            get { return GetRefEntity(ItemManagerProperty); }
            set { SetRefEntity(ItemManagerProperty, value); }
        }
    }

    /// <summary>
    /// 物料扩展模型的配置类型
    /// </summary>
    internal class ItemExtConfig : EntityConfig<ItemExt>
    {
        /// <summary>
        /// 配置实体元数据
        /// </summary>
        protected override void ConfigMeta()
        {
            Meta.MapTable("ITEM").MapAllProperties();
            // Column lengths are set on the inherited Item properties: 240 characters for Name and
            // 4000 for Description.
            Meta.Property(Item.NameProperty).ColumnMeta.HasLength(240);
            Meta.Property(Item.DescriptionProperty).ColumnMeta.HasLength(4000);

            Meta.EnablePhantoms();
        }
    }
}
