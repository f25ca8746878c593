/*
 * Defines a catalog type entity that has a code, a name, a description and a lazily loaded list of
 * child catalogs. Its config maps it to BD_CATALOG_TYPE with phantoms enabled. It also adds three
 * rules: deletion is refused while any catalog belongs to the type, and a description longer than
 * 40 characters is refused on create and on change.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using System;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Common.Catalogs
{
    [Serializable]
    [RootEntity]
    [CriteriaQuery] 
    [Label("快码组"), DisplayMember("Code")]
    public class CatalogType : DataEntity
    {
        [Required, NotDuplicate]
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<CatalogType>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        [Required]
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<CatalogType>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        [MaxLength(30)]
        [Label("描述")]
        public static readonly Property<string> DescProperty = P<CatalogType>.Register(e => e.Description);
        public string Description
        {
            get { return GetProperty(DescProperty); }
            set { SetProperty(DescProperty, value); }
        }
        /// <summary>
        /// Loaded on first access to CatalogList, not when the catalog type itself is fetched.
        /// </summary>
        public static readonly ListProperty<EntityList<Catalog>> CatalogListProperty = P<CatalogType>.RegisterList(e => e.CatalogList);
        public EntityList<Catalog> CatalogList
        {
            get { return GetLazyList(CatalogListProperty); }
        }
    }

    internal class CatalogTypeConfig : EntityConfig<CatalogType>
    {
        protected override void AddValidations(IValidationDeclarer rules)
        {
            // Reading CatalogList here triggers the lazy load, so a type with even one catalog
            // (Count 1) cannot be deleted.
            rules.Add(new RuleHandler((o, e) =>
            {
                var item = o as CatalogType;
                if (item.CatalogList.Count > 0) e.BrokenDescription = "该物快码组已经关联数据，禁止删除！";
            }), new RuleMeta { Scope = EntityStatusScopes.Delete});
            rules.Add(new RuleHandler((o, e) =>
            {
                var item = o as CatalogType;
                // A null Description gives a null Length, and null > 40 is false, so an empty
                // description passes; a 41-character one fails.
                if (item.Description?.Length > 40) e.BrokenDescription = "描述长度不能大于40！";
            }), new RuleMeta { Scope = EntityStatusScopes.Create });
            rules.Add(new RuleHandler((o, e) =>
            {
                var item = o as CatalogType;
                if (item.Description?.Length > 40) e.BrokenDescription = "描述长度不能大于40！";
            }), new RuleMeta { Scope = EntityStatusScopes.Change });
        }
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("BD_CATALOG_TYPE").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
