/*
 * Defines the stored root record for a put-away rule. It holds a code, name, state, an optional
 * warehouse value and an ordered list of OnShelvesRuleDetail children. Fields are static
 * descriptors registered through P<OnShelvesRule> and reached through GetProperty and SetProperty.
 * OnShelvesRuleConfig maps the type with all its properties.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Inventory.Strategy
{
    /// <summary>
    /// 上架规则。<br />
    /// Rule that picks the storage location where received goods are put away.
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember("Name")]
    [Label("上架规则")]
    public class OnShelvesRule : DataEntity
    {
        [Label("编码")]
        [Required]
        [MaxLength(80)]
        public static readonly Property<string> CodeProperty = P<OnShelvesRule>.Register(e => e.Code);
        /// <summary>
        /// 编码
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        [Label("名称")]
        [Required]
        [MaxLength(200)]
        public static readonly Property<string> NameProperty = P<OnShelvesRule>.Register(e => e.Name);
        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        [Label("状态")]
        public static readonly Property<State> StateProperty = P<OnShelvesRule>.Register(e => e.State);
        /// <summary>
        /// 状态：只有可用的规则会被选中。
        /// </summary>
        public State State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// WarehouseId here is a plain double? value, while each OnShelvesRuleDetail holds its own
        /// non-nullable WarehouseId registered as a reference. Nothing in these classes keeps the
        /// two equal.
        /// </summary>
        [Label("仓库")]
        public static readonly Property<double?> WarehouseIdProperty = P<OnShelvesRule>.Register(e => e.WarehouseId);
        /// <summary>
        /// 仓库：为空时适用于任意仓库。
        /// </summary>
        public double? WarehouseId
        {
            get { return GetProperty(WarehouseIdProperty); }
            set { SetProperty(WarehouseIdProperty, value); }
        }

        /// <summary>
        /// The list property is named DetailList, unlike AssignRuleDetailList on the allocation
        /// rule. It has no setter, so callers edit the EntityList returned by GetLazyList.
        /// </summary>
        [Label("上架规则明细")]
        public static readonly ListProperty<EntityList<OnShelvesRuleDetail>> DetailListProperty = P<OnShelvesRule>.RegisterList(e => e.DetailList);
        /// <summary>
        /// 上架规则明细：按顺序执行。
        /// </summary>
        public EntityList<OnShelvesRuleDetail> DetailList
        {
            get { return GetLazyList(DetailListProperty); }
        }
    }

    /// <summary>
    /// This config is internal, so the mapping is visible only inside this assembly.
    /// </summary>
    internal class OnShelvesRuleConfig : EntityConfig<OnShelvesRule>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable().MapAllProperties();
        }
    }
}
