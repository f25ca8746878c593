/*
 * Class attribute, usable several times on one type, pairing an auth type with the property that
 * holds its id. It also records whether a null id is allowed.
 */
using System;

namespace CYVIVO.DataAuth
{
    /// <summary>
    /// 指示实体类型是部门、个人这样的基类型
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class EntityDataAuthAttribute : Attribute
    {
        public Type AuthType { get; }
        public string AuthIdProperty { get; }
        public bool AllowNullValue { get; }

        /// <summary>
        /// authType must be non-null and authIdProperty non-empty. Null values are disallowed
        /// unless the caller passes true.
        /// </summary>
        public EntityDataAuthAttribute(Type authType, string authIdProperty, bool allowNullValue = false)
        {
            Check.NotNull(authType, "authType");
            Check.NotNullOrEmpty(authIdProperty, "authIdProperty");

            this.AuthType = authType;
            this.AuthIdProperty = authIdProperty;
            this.AllowNullValue = allowNullValue;
        }
    }
}
