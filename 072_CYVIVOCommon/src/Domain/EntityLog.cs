/*
 * Defines a record of one change to one property of another entity. It holds which entity type and
 * id changed, the property's name and label, the old and new values as text, who made the change
 * and when. Each value is a managed property registered on the class and read or written through
 * GetProperty and SetProperty. The creator is held twice: as a nullable id and as an Employee
 * reference tied to that id. A view property exposes the creator's name.
 */
using CYVIVO.Domain;
using CYVIVO.Resources;
using CYVIVO.Common.Employees;
using Newtonsoft.Json;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.Common.Domain;
/// <summary>
/// 修改记录
/// </summary>
[Serializable]
[RootEntity]
[Label("修改记录")]
[DisplayMember(nameof(EntityId))]
public class EntityLog : Entity<double>
{

    /// <summary>
    /// 实体ID
    /// </summary>
    [Label("实体ID")]
    public static readonly Property<double> EntityIdProperty = P<EntityLog>.Register(e => e.EntityId);
    /// <summary>
    /// 实体ID
    /// </summary>
    public double EntityId
    {
        get
        {
            // Holds the changed entity's key, which the interceptor converts to double. Paired
            // with TypeName, it identifies which record changed.
            return GetProperty(EntityIdProperty);
        }

        set
        {
            SetProperty(EntityIdProperty, value);
        }
    }
    /// <summary>
    /// 类名
    /// </summary>
    [Label("类名")]
    public static readonly Property<string> TypeNameProperty = P<EntityLog>.Register(e => e.TypeName);
    /// <summary>
    /// 类名
    /// </summary>
    public string TypeName
    {
        get
        {
            // Holds the qualified type name, which the controller's query matches when listing a
            // type's changes.
            return GetProperty(TypeNameProperty);
        }

        set
        {
            SetProperty(TypeNameProperty, value);
        }
    }

    /// <summary>
    /// 属性名
    /// </summary>
    [Label("属性名")]
    public static readonly Property<string> PropertyNameProperty = P<EntityLog>.Register(e => e.PropertyName);
    /// <summary>
    /// 属性名
    /// </summary>
    public string PropertyName
    {
        get
        {
            return GetProperty(PropertyNameProperty);
        }

        set
        {
            SetProperty(PropertyNameProperty, value);
        }
    }

    /// <summary>
    /// 属性
    /// </summary>
    [Label("属性")]
    public static readonly Property<string> PropertyLabelProperty = P<EntityLog>.Register(e => e.PropertyLabel);
    /// <summary>
    /// 属性
    /// </summary>
    public string PropertyLabel
    {
        get
        {
            // Holds the property's label from metadata, as opposed to PropertyName, which holds
            // its code name.
            return GetProperty(PropertyLabelProperty);
        }

        set
        {
            SetProperty(PropertyLabelProperty, value);
        }
    }

    /// <summary>
    /// 旧值
    /// </summary>
    [Label("旧值")]
    public static readonly Property<string> OldValueProperty = P<EntityLog>.Register(e => e.OldValue);
    /// <summary>
    /// 旧值
    /// </summary>
    public string OldValue
    {
        // Old and new values are stored as strings, so sorting or comparing them is textual. Enum
        // values arrive already turned into labels.
        get => GetProperty(OldValueProperty);
        set => SetProperty(OldValueProperty, value);
    }
    /// <summary>
    /// 新值
    /// </summary>
    [Label("新值")]
    public static readonly Property<string> NewValueProperty = P<EntityLog>.Register(e => e.NewValue);
    /// <summary>
    /// 新值
    /// </summary>
    public string NewValue
    {
        get => GetProperty(NewValueProperty);
        set => SetProperty(NewValueProperty, value);
    }
    /// <summary>
    /// 创建人
    /// </summary>
    [Label("创建人")]
    public static readonly IRefIdProperty CreateByIdProperty = P<EntityLog>.RegisterRefId(e => e.CreateBy);

    /// <summary>
    /// 创建人
    /// </summary>
    public static readonly RefEntityProperty<Employee> CreateByProperty = P<EntityLog>.RegisterRef(e => e.Creator, CreateByIdProperty);
    /// <summary>
    /// 创建人
    /// </summary>
    public double? CreateBy
    {
        get
        {
            // Null means no creator is set. The Creator reference below reads through this same
            // id.
            return GetRefNullableId(CreateByIdProperty);
        }
        set
        {
            SetRefNullableId(CreateByIdProperty, value);
        }
    }

    /// <summary>
    /// 创建人
    /// </summary>
    public Employee Creator
    {
        get
        {
            return GetRefEntity(CreateByProperty);
        }
        set
        {
            SetRefEntity(CreateByProperty, value);
        }
    }

    /// <summary>
    /// 创建人
    /// </summary>
    [Label("创建人")]
    public static readonly Property<string> CreateByNameProperty = P<EntityLog>.RegisterView(e => e.CreateByName, p => p.Creator.Name);

    /// <summary>
    /// 创建人
    /// </summary>
    public string CreateByName
    {
        get
        {
            // Has no setter because the value comes from the Creator reference's Name.
            return GetProperty(CreateByNameProperty);
        }
    }
    /// <summary>
    /// 创建时间
    /// </summary>
    [Label("创建时间")]
    public static readonly Property<System.DateTime> CreateDateProperty = P<EntityLog>.Register(e => e.CreateDate);
    /// <summary>
    /// 创建时间
    /// </summary>
    public System.DateTime CreateDate
    {
        get
        {
            // The interceptor sets this to local time when it builds the record.
            return GetProperty(CreateDateProperty);
        }

        set
        {
            SetProperty(CreateDateProperty, value);
        }
    }
}
