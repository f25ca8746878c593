/*
 * Exposes every row of the item package rule table as its own root entity, including rows flagged
 * as phantom-deleted. It inherits all ItemPackageRule properties and adds IsPhantom, a string
 * flag. Its config maps the class onto the same ITEM_PACKAGE_RULE table, turns phantom handling
 * off so flagged rows are read too, and also disables data sync.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Packages
{
    /// <summary>
    /// 物料包装规则（包含已假删除的数据）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("物料包装规则(含删除)")]
    public class ItemPackageRuleWithDelete : ItemPackageRule
    {
        /// <summary>
        /// 幽灵删除（"1" 表示已假删除）
        /// </summary>
        [Label("幽灵删除")]
        public static readonly Property<string> IsPhantomProperty = P<ItemPackageRuleWithDelete>.Register(e => e.IsPhantom);

        /// <summary>
        /// 幽灵删除（"1" 表示已假删除）
        /// </summary>
        public string IsPhantom
        {
            get { return GetProperty(IsPhantomProperty); }
            set { SetProperty(IsPhantomProperty, value); }
        }
    }

    internal class ItemPackageRuleWithDeleteConfig : EntityConfig<ItemPackageRuleWithDelete>
    {
        protected override void ConfigMeta()
        {
            // 与物料包装规则同表，不过滤假删除的行
            Meta.MapTable("ITEM_PACKAGE_RULE").MapAllProperties();
            Meta.DisablePhantoms();
            Meta.DisableDataSync();
        }
    }
}
