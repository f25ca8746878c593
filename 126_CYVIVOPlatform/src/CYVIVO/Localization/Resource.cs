/*
 * Defines Resource, one translation of a key in one culture, stored in LOC_RESOURCE. It also
 * defines ResourceCriteria, the condition object used to search resources. Resource points to its
 * Culture through a double id plus a reference property. The criteria carries an optional culture
 * id, substring filters for key and value, and a flag that keeps only untranslated items. Fetching
 * the criteria resolves CultureController from the service container and returns its GetResources
 * result, so the filtering rules live in that method.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Localization
{
    /// <summary>
    /// 语言资源：一种文化中，代码文本（Key）的译文（Value）
    /// </summary>
    [DisplayMember("Key")]
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(ResourceCriteria))]
    [Label("本地化资源")]
    public class Resource : DataEntity
    {
        /// <summary>
        /// CultureProperty below is registered against this id property, which links the Culture
        /// reference to the stored key.
        /// </summary>
        public static readonly IRefIdProperty CultureIdProperty = P<Resource>.RegisterRefId<double>(e => e.CultureId, ReferenceType.Normal);
        public double CultureId
        {
            get { return GetRefId(CultureIdProperty); }
            set { SetRefId(CultureIdProperty, value); }
        }

        [Label("文化")]
        public static readonly RefEntityProperty<Culture> CultureProperty = P<Resource>.RegisterRef(e => e.Culture, CultureIdProperty);
        public Culture Culture
        {
            get { return GetRefEntity(CultureProperty); }
            set { SetRefEntity(CultureProperty, value); }
        }

        [Label("键")]
        public static readonly Property<string> KeyProperty = P<Resource>.Register(e => e.Key);
        public string Key
        {
            get { return GetProperty(KeyProperty); }
            set { SetProperty(KeyProperty, value); }
        }

        [Label("值")]
        public static readonly Property<string> ValueProperty = P<Resource>.Register(e => e.Value);
        public string Value
        {
            get { return GetProperty(ValueProperty); }
            set { SetProperty(ValueProperty, value); }
        }
    }

    internal class ResourceConfig : EntityConfig<Resource>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("LOC_RESOURCE").MapAllProperties();
            // The key and value columns each hold up to 2000 characters, so longer text would need
            // a longer column set here.
            Meta.Property(Resource.KeyProperty).ColumnMeta.HasLength(2000);
            Meta.Property(Resource.ValueProperty).ColumnMeta.HasLength(2000);
            Meta.DisableInvOrg();
        }
    }

    /// <summary>
    /// 资源的查询：文化、键与值（包含），过滤翻译项时只列出还没有翻译的（值为空或与键相同）
    /// </summary>
    [QueryEntity]
    [Serializable]
    [Label("本地化资源查询")]
    public class ResourceCriteria : Criteria
    {
        [Label("文化")]
        public static readonly IRefIdProperty CultureIdProperty = P<ResourceCriteria>.RegisterRefId<double>(e => e.CultureId, ReferenceType.Normal);
        /// <summary>
        /// Nullable, unlike Resource.CultureId: when it is null, GetResources adds no culture
        /// condition and searches every culture.
        /// </summary>
        public double? CultureId
        {
            get { return (double?)GetRefNullableId(CultureIdProperty); }
            set { SetRefNullableId(CultureIdProperty, value); }
        }

        public static readonly RefEntityProperty<Culture> CultureProperty = P<ResourceCriteria>.RegisterRef(e => e.Culture, CultureIdProperty);
        public Culture Culture
        {
            get { return GetRefEntity(CultureProperty); }
            set { SetRefEntity(CultureProperty, value); }
        }

        [Label("键")]
        public static readonly Property<string> KeyProperty = P<ResourceCriteria>.Register(e => e.Key);
        public string Key
        {
            get { return GetProperty(KeyProperty); }
            set { SetProperty(KeyProperty, value); }
        }

        [Label("值")]
        public static readonly Property<string> ValueProperty = P<ResourceCriteria>.Register(e => e.Value);
        public string Value
        {
            get { return GetProperty(ValueProperty); }
            set { SetProperty(ValueProperty, value); }
        }

        [Label("过滤翻译项")]
        public static readonly Property<bool> IsFilterProperty = P<ResourceCriteria>.Register(e => e.IsFilter);
        /// <summary>
        /// When true, GetResources keeps only rows whose value is empty or equal to the key.
        /// </summary>
        public bool IsFilter
        {
            get { return GetProperty(IsFilterProperty); }
            set { SetProperty(IsFilterProperty, value); }
        }

        protected override EntityList Fetch()
        {
            // Resolved from the container on every fetch, so a CultureController subclass
            // registered there, with its own GetResources override, is the one used.
            return AppRuntime.Service.Resolve<CultureController>().GetResources(this);
        }
    }
}
