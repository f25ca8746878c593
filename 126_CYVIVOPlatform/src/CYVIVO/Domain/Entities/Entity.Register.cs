// 在实体类中不加前缀地注册托管属性：RegisterProperty<实体, 值类型>(e => e.Xxx) 等同 P<实体>.Register(e => e.Xxx)。
// 以 global using static 引入（而不是作为 Entity 的成员），这样以 using static P<实体> 引入的
// Register/RegisterRefId/RegisterRef（不写类型参数的写法）仍然可用：两处的同名方法合成一个方法组。
global using static CYVIVO.Domain.EntityPropertyRegistration;

using System;
using System.Linq.Expressions;

namespace CYVIVO.Domain
{
    /// <summary>
    /// 注册托管属性的简写，实体类型以第一个类型参数给出
    /// </summary>
    public static class EntityPropertyRegistration
    {
        /// <summary>注册一般属性（同 P&lt;TEntity&gt;.Register）</summary>
        public static Property<TValue> RegisterProperty<TEntity, TValue>(Expression<Func<TEntity, TValue>> propertyExp)
            => P<TEntity>.Register(propertyExp);

        /// <summary>注册一般属性，给出默认值（同 P&lt;TEntity&gt;.Register）</summary>
        public static Property<TValue> RegisterProperty<TEntity, TValue>(Expression<Func<TEntity, TValue>> propertyExp, TValue defaultValue)
            => P<TEntity>.Register(propertyExp, defaultValue);

        /// <summary>注册引用 Id 属性（同 P&lt;TEntity&gt;.RegisterRefId）</summary>
        public static IRefIdProperty RegisterRefId<TEntity, TKey>(Expression<Func<TEntity, TKey>> propertyExp, ReferenceType referenceType = ReferenceType.Normal)
            => P<TEntity>.RegisterRefId(propertyExp, referenceType);

        /// <summary>注册可空的引用 Id 属性（同 P&lt;TEntity&gt;.RegisterRefId）</summary>
        public static IRefIdProperty RegisterRefId<TEntity, TKey>(Expression<Func<TEntity, TKey?>> propertyExp, ReferenceType referenceType = ReferenceType.Normal) where TKey : struct
            => P<TEntity>.RegisterRefId(propertyExp, referenceType);

        /// <summary>注册引用实体属性（同 P&lt;TEntity&gt;.RegisterRef）</summary>
        public static RefEntityProperty<TRefEntity> RegisterRef<TEntity, TRefEntity>(Expression<Func<TEntity, TRefEntity>> propertyExp, IRefIdProperty refIdProperty)
            => P<TEntity>.RegisterRef(propertyExp, refIdProperty);
    }
}
