/*
 * Defines the extension-property definition entity, stored in table BD_ATT_PROP_DEF, plus the
 * value-source and value-source-type entities it uses. A definition holds a code, a name, a
 * property type, the owner type as a plain string, and a reference to a value-source type by its
 * string Id. GetAttachValueSourceList gets the selectable values for a type through
 * AttachPropertyController. On the client it caches each type's list, and on the server it asks
 * the controller on every call. The value-source-type repository builds its entities from the Id
 * alone instead of reading a table.
 */
using System;
using System.Collections.Generic;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;

namespace CYVIVO.Common.AttachPropertys
{
    /// <summary>
    /// 扩展属性
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember(nameof(AttachPropertyDefinition.Code))]
    [Label("扩展属性")]
    public class AttachPropertyDefinition : DataEntity
    {
        // 编号
        public static readonly Property<string> CodeProperty = P<AttachPropertyDefinition>.Register(e => e.Code);
        public string Code
        {
            get => GetProperty(CodeProperty);
            set => SetProperty(CodeProperty, value);
        }
        // name
        public static readonly Property<string> NameProperty = P<AttachPropertyDefinition>.Register(e => e.Name);
        public string Name
        {
            get => GetProperty(NameProperty);
            set => SetProperty(NameProperty, value);
        }

        //属性类型
        public static readonly Property<PropertyType> PropertyTypeProperty = P<AttachPropertyDefinition>.Register(e => e.PropertyType);    
        public PropertyType PropertyType
        {
            get => GetProperty(PropertyTypeProperty);
            set => SetProperty(PropertyTypeProperty, value);
        }

        // 值来源类型Id
        public static readonly IRefIdProperty ValueSourceTypeIdProperty = P<AttachPropertyDefinition>.RegisterRefId<string>(e => e.ValueSourceTypeId);
        public string ValueSourceTypeId
        {
            get => (string)GetRefId(ValueSourceTypeIdProperty);
            set => SetRefId(ValueSourceTypeIdProperty, value);
        }

        // 值来源类型
        public static readonly RefEntityProperty<AttachValueSourceType> ValueSourceTypeProperty = P<AttachPropertyDefinition>.RegisterRef(e => e.ValueSourceType, ValueSourceTypeIdProperty);
        public AttachValueSourceType ValueSourceType
        {
            get => GetRefEntity(ValueSourceTypeProperty);
            set => SetRefEntity(ValueSourceTypeProperty, value);
        }

        //所有者类型名称
        public static readonly Property<string> OwnerTypeProperty = P<AttachPropertyDefinition>.Register(e => e.OwnerType);
        public string OwnerType
        {
            get => GetProperty(OwnerTypeProperty);
            set => SetProperty(OwnerTypeProperty, value);
        }

        /// <summary>
        /// Client-side cache keyed by the type string. Entries are only ever added, never removed.
        /// A type's list is therefore fetched once per client process, and later calls for that
        /// type return the same list instance.
        /// </summary>
        static Dictionary<string, AttachValueSourceList> sourceList = new Dictionary<string, AttachValueSourceList>();
        /// <summary>
        /// Returns the value list for one value-source type. On the client it reads from the cache
        /// and fills it on a miss. On the server it always calls the controller directly.
        /// </summary>
        public static AttachValueSourceList GetAttachValueSourceList(string type)
        {
            if(AppRuntime.IsOnClient())
            {
                if(!sourceList.TryGetValue(type, out AttachValueSourceList list))
                {
                    // A cache miss goes to the controller, and its result is stored under this
                    // type so that the next call for the same type skips the controller.
                    list = AppRuntime.Service.Resolve<AttachPropertyController>().GetValueSourceList(type);
                    sourceList.Add(type, list);
                }

                return list;
            }
            else
            {
                // Server side: there is no caching, so each call reaches the controller.
                return AppRuntime.Service.Resolve<AttachPropertyController>().GetValueSourceList(type);
            }
        }
    }

    /// <summary>
    /// Maps every property of the definition into table BD_ATT_PROP_DEF. AddValidations declares no
    /// rules here.
    /// </summary>
    class AttachPropertyDefinitionConfig : EntityConfig<AttachPropertyDefinition>
    {
        protected override void AddValidations(IValidationDeclarer rules)
        {

        }

        protected override void ConfigMeta()
        {
            this.Meta.MapTable("BD_ATT_PROP_DEF").MapAllProperties();
            this.Meta.EnablePhantoms();
        }
    }

    /// <summary>
    /// 扩展属性值来源
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember(nameof(AttachValueSource.Name))]
    public class AttachValueSource : StringEntity
    {
        //名称
        public new static readonly Property<string> NameProperty = P<AttachValueSource>.Register(e => e.Name);
        public new string Name
        {
            get => GetProperty(NameProperty);
            set => SetProperty(NameProperty, value);
        }

    }

    [Serializable]
    public class AttachValueSourceList : EntityList<AttachValueSource> { }

    class AttachValueSourceRepository : CommonEntityRepository<AttachValueSource>
    {

    }

    class AttachValueSourceConfig : EntityConfig<AttachValueSource>
    {
    }

    /// <summary>
    /// 扩展属性值来源类型
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember(nameof(AttachValueSourceType.Name))]
    public class AttachValueSourceType:StringEntity
    {
        // 名称
        public static readonly Property<string> NameProperty = P<AttachValueSourceType>.Register(e => e.Name);
        public string Name
        {
            get => GetProperty(NameProperty);
            set => SetProperty(NameProperty, value);
        }

        //描述
        public static readonly Property<string> DescriptionProperty = P<AttachValueSourceType>.Register(e => e.Description);
        public string Description
        {
            get => GetProperty(DescriptionProperty);
            set => SetProperty(DescriptionProperty, value);
        }
    }

    [Serializable]
    public class AttachValueSourceTypeList : EntityList<AttachValueSourceType> { }

    class AttachValueSourceTypeRepository : CommonEntityRepository<AttachValueSourceType>
    {
        // 扩属属性值来源类型不存数据表中，所以只对它实现GetById方法
        public override Entity GetById(object id, EagerLoadOptions eagerLoad = null)
        {
            // There is no lookup. The result is a fresh entity whose Id is the argument's string
            // form, so id 5 gives Id "5" and a null id gives a null Id. The eagerLoad argument is
            // not used.
            var type = new AttachValueSourceType { Id = id?.ToString() };
            return type;
        }
    }

    class AttachValueSourceTypeConfig : EntityConfig<AttachValueSourceType>
    {
    }
}
