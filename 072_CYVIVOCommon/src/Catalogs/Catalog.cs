/*
 * Defines a catalog entry that belongs to a CatalogType through a parent reference, maps it to the
 * BD_CATALOG table, and offers controller queries over entries and types. Lookups by type go
 * through the CatalogType navigation and compare its Code, while the id overload filters on
 * CatalogTypeId directly. Each lookup that returns a single entity takes the first match or null,
 * so when several rows match, the result depends on query order.
 */
namespace CYVIVO.Common.Catalogs
{
    using System;
    using System.Data;
    using System.Linq;
    using System.Linq.Expressions;

    using CYVIVO.Data;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;
    using CYVIVO.MetaModel;
    using ManagedProperty;
    using CYVIVO.ObjectModel;


    [Serializable]
    [ChildEntity]
    [Label("快码明细")]
    [DisplayMember("Code")]
    public class Catalog : DataEntity
    {
        /// <summary>
        /// Code is required and limited to 40 characters; CatalogCodeNotDuplicateRule keeps it
        /// unique only within one CatalogTypeId, so the same code may appear under different types.
        /// </summary>
        [Label("编码")]
        [Required]
        [MaxLength(40)]
        public static readonly Property<string> CodeProperty = P<Catalog>.Register(e => e.Code);

        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        [Label("名称")]
        [Required]
        [MaxLength(40)]
        public static readonly Property<string> NameProperty = P<Catalog>.Register(e => e.Name);

        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// The MaxLength of 60 is checked on the entity, while CatalogConfig maps the column with
        /// length 200, so validation rejects a value long before the column limit is reached.
        /// </summary>
        [Label("描述")]
        [MaxLength(60)]
        public static readonly Property<string> DescriptionProperty = P<Catalog>.Register(e => e.Description);

        public string Description
        {
            get { return GetProperty(DescriptionProperty); }
            set { SetProperty(DescriptionProperty, value); }
        }

        /// <summary>
        /// Parent reference stored as a nullable double; CatalogType below reads and writes through
        /// this same id property.
        /// </summary>
        public static readonly IRefIdProperty CatalogTypeIdProperty = P<Catalog>.RegisterRefId<double>(e => e.CatalogTypeId, ReferenceType.Parent);

        public double? CatalogTypeId
        {
            get { return (double?)GetRefNullableId(CatalogTypeIdProperty); }
            set { SetRefNullableId(CatalogTypeIdProperty, value); }
        }

        public static readonly RefEntityProperty<CatalogType> CatalogTypeProperty = P<Catalog>.RegisterRef<CatalogType>(e => e.CatalogType, CatalogTypeIdProperty);

        public CatalogType CatalogType
        {
            get { return GetRefEntity(CatalogTypeProperty); }
            set { SetRefEntity(CatalogTypeProperty, value); }
        }
    }

    internal class CatalogConfig : EntityConfig<Catalog>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("BD_CATALOG").MapAllProperties();

            // Runs after MapAllProperties, so this column setting for Description, length 200,
            // applies on top of the blanket mapping.
            this.Meta.Property(Catalog.DescriptionProperty).MapColumn().HasLength(200);

            this.Meta.EnablePhantoms();
            this.Meta.EnableSort();
        }
    }

    public class CatalogController : DomainController
    {
        /// <summary>
        /// 获取所有快码类型
        /// </summary>
        public virtual EntityList<CatalogType> GetCatalogTypeList()
        {
            return this.Query<CatalogType>().ToList();
        }

        /// <summary>
        /// 是否存在快码
        /// </summary>
        public virtual bool ExistsCatolagType()
        {
            return this.Query<CatalogType>().Count() > 0;
        }

        /// <summary>
        /// 删除所有快码
        /// </summary>
        public virtual void RemoveCatolagTypes()
        {
            // Both deletes run in one transaction obtained for the CatalogType repository; if
            // control leaves before Complete, neither delete is committed.
            using (var tran = DbAccesserFactory.TransactionScope(RepositoryFactory.Find<CatalogType>()))
            {
                // Catalog rows go first because each one references a CatalogType as its parent;
                // the Id > 0 filter matches every row with a positive id.
                DB.Delete<Catalog>().Where(p => p.Id > 0d).Execute();
                DB.Delete<CatalogType>().Where(p => p.Id > 0d).Execute();
                tran.Complete();
            }
        }

        /// <summary>
        /// 获取快码类型
        /// </summary>
        public virtual CatalogType GetCatalogType(string code)
        {
            return this.Query<CatalogType>().Where(p => p.Code == code).FirstOrDefault();
        }

        /// <summary>
        /// 获取快码类型
        /// </summary>
        public virtual CatalogType GetCatalogType(string code, string name)
        {
            return this.Query<CatalogType>().Where(p => p.Code == code && p.Name == name).FirstOrDefault();
        }

        /// <summary>
        /// 获取快码
        /// </summary>
        public virtual Catalog GetCatalog(string type, string code)
        {
            return this.Query<Catalog>().Where(p => p.CatalogType.Code == type && p.Code == code).FirstOrDefault();
        }

        /// <summary>
        /// 获取快码
        /// </summary>
        public virtual Catalog GetCatalog(string type, string code, string name)
        {
            // Code and name are alternatives: with type "A", code "01" and name "X", the query
            // returns an entry of type "A" whose code is "01" or whose name is "X", whichever
            // comes first.
            return this.Query<Catalog>().Where(p => p.CatalogType.Code == type && (p.Code == code || p.Name == name)).FirstOrDefault();
        }



        /// <summary>
        /// 根据code查询列表
        /// </summary>
        public virtual EntityList<Catalog> GetCatalogList(string typeCode)
        {
            return this.Query<Catalog>().Where(p => p.CatalogType.Code == typeCode).ToList();
        }
        /// <summary>
        /// 根据code查询列表
        /// </summary>
        public virtual EntityList<Catalog> GetCatalogList(string typeCode,PagingInfo pagingInfo=null, string sWhere=null)
        {
            // With a non-empty sWhere, the type's entries are narrowed to those whose Name, Code
            // or Description contains it; both branches page the result with pagingInfo.
            if (sWhere.IsNotEmpty())
                return this.Query<Catalog>().Where(p => p.CatalogType.Code == typeCode && (p.Name.Contains(sWhere)|| p.Code.Contains(sWhere)|| p.Description.Contains(sWhere))).ToList(pagingInfo,null);
            else
              return this.Query<Catalog>().Where(p => p.CatalogType.Code == typeCode).ToList(pagingInfo, null);

        }
        /// <summary>
        /// 根据类别Id查询列表
        /// </summary>
        public virtual EntityList<Catalog> GetCatalogList(double typeId)
        {
            // Compares the nullable CatalogTypeId with typeId, so entries with no type id never
            // match.
            return this.Query<Catalog>().Where(p => p.CatalogTypeId == typeId).ToList();
        }

        public virtual bool IsExsitCatalog(string typeCode, string code)
        {
            // Joins each entry to its CatalogType by id and type code, then filters by entry code;
            // the result is true only for exactly one match, so zero matches and two or more
            // matches both give false.
            return this.Query<Catalog>().Join<CatalogType>((c, t) => c.CatalogTypeId == t.Id && t.Code == typeCode).Where(p => p.Code == code).Count() == 1;
        }
    }
}
