using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CYVIVO.ComponentModel;

namespace CYVIVO.DataAuth
{
    /// <summary>
    /// 实体的数据权限：按实体的某个属性（例如工厂Id、仓库Id）与用户被授权的对象（权限类型）过滤数据。
    /// 一个实体可以有多个数据权限。
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class EntityDataAuthAttribute : Attribute
    {
        /// <param name="authType">权限类型：记录用户与被授权对象关系的实体，例如员工工厂、仓库员工</param>
        /// <param name="authIdProperty">实体上保存被授权对象Id的属性名</param>
        /// <param name="allowNullValue">该属性为空的数据是否也可见</param>
        public EntityDataAuthAttribute(Type authType, string authIdProperty, bool allowNullValue = false)
        {
            Check.NotNull(authType, nameof(authType));
            Check.NotNullOrEmpty(authIdProperty, nameof(authIdProperty));

            this.AuthType = authType;
            this.AuthIdProperty = authIdProperty;
            this.AllowNullValue = allowNullValue;
        }

        /// <summary>
        /// 权限类型
        /// </summary>
        public Type AuthType { get; }

        /// <summary>
        /// 实体上保存被授权对象Id的属性名
        /// </summary>
        public string AuthIdProperty { get; }

        /// <summary>
        /// 该属性为空的数据是否也可见
        /// </summary>
        public bool AllowNullValue { get; }

        /// <summary>
        /// 实体类型上的全部数据权限
        /// </summary>
        public static IList<EntityDataAuthAttribute> GetAttributes(Type entityType)
            => entityType == null
                ? new List<EntityDataAuthAttribute>()
                : entityType.GetCustomAttributes(typeof(EntityDataAuthAttribute), true).Cast<EntityDataAuthAttribute>().ToList();
    }

    /// <summary>
    /// 数据权限的开关
    /// </summary>
    public class DataAuths
    {
        private static readonly AsyncLocal<bool> _loadAll = new AsyncLocal<bool>();

        /// <summary>
        /// 当前调用是否忽略数据权限，加载全部数据
        /// </summary>
        public static bool LoadALl => _loadAll.Value;

        /// <summary>
        /// 在 using 块内忽略数据权限，加载全部数据；释放时恢复原来的设置
        /// </summary>
        public static IDisposable LoadAll()
        {
            var previous = _loadAll.Value;
            _loadAll.Value = true;
            return Disposable.Create(() => { _loadAll.Value = previous; });
        }
    }
}
