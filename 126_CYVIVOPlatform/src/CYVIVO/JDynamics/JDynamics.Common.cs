/*
 * Lets code read and write a Newtonsoft JSON tree through dynamic member and index access. Reads
 * look up object properties without regard to case. Nested objects and arrays are wrapped in new
 * JDynamic instances over the same tokens, so writes through a wrapper change the shared tree.
 * Scalars come back as JValue and JSON null comes back as null. Writes convert CLR values with
 * JToken.FromObject, and conversions to other types go through JToken.ToObject.
 */
using System;

namespace CYVIVO.JDynamics
{
    using System.Collections.Generic;
    using System.Dynamic;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// 以 dynamic 方式读写的 JSON 对象：成员按名称取 JSON 属性，对象与数组再包成 JDynamic，
    /// 简单值以 JValue 返回（可直接赋给 int、double、string、枚举等）。
    /// </summary>
    public class JDynamic : DynamicObject
    {
        private readonly JToken token;

        /// <summary>
        /// 由 JSON 文本创建；空文本为空对象
        /// </summary>
        public JDynamic(string json)
        {
            // Null, empty or whitespace text gives an empty object. Any other text goes to
            // JToken.Parse, which throws on invalid JSON.
            this.token = string.IsNullOrWhiteSpace(json) ? new JObject() : JToken.Parse(json);
        }

        /// <summary>
        /// 包装已有的 JSON 节点
        /// </summary>
        public JDynamic(JToken token)
        {
            this.token = token ?? new JObject();
        }

        private static object Wrap(JToken value)
        {
            // Undefined is treated like Null, so a missing property and a null property look the
            // same to callers.
            if (value == null || value.Type == JTokenType.Null || value.Type == JTokenType.Undefined) return null;
            if (value is JObject || value is JArray) return new JDynamic(value);
            return value;
        }

        private static JToken Unwrap(object value)
        {
            if (value is JDynamic d) return d.token;
            if (value is JToken t) return t;
            return value == null ? JValue.CreateNull() : JToken.FromObject(value);
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            var obj = this.token as JObject;
            // Reading a member on an array or a scalar gives null rather than a binder error, and
            // a missing property also gives null.
            result = obj == null ? null : Wrap(obj.GetValue(binder.Name, StringComparison.OrdinalIgnoreCase));
            return true;
        }

        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            var obj = this.token as JObject;
            // Returning false makes the runtime raise a binder exception for member sets on arrays
            // and scalars.
            if (obj == null) return false;
            // The indexer matches names exactly, so setting "name" when "Name" exists adds a
            // second property.
            obj[binder.Name] = Unwrap(value);
            return true;
        }

        public override bool TryGetIndex(GetIndexBinder binder, object[] indexes, out object result)
        {
            result = null;
            if (indexes.Length != 1) return false;
            if (indexes[0] is string name && this.token is JObject obj)
            {
                result = Wrap(obj.GetValue(name, StringComparison.OrdinalIgnoreCase));
                return true;
            }
            if (indexes[0] is int i && this.token is JArray arr)
            {
                // An index out of range gives null, for example index 5 on a 3-element array.
                result = i >= 0 && i < arr.Count ? Wrap(arr[i]) : null;
                return true;
            }
            return false;
        }

        public override bool TrySetIndex(SetIndexBinder binder, object[] indexes, object value)
        {
            if (indexes.Length != 1) return false;
            if (indexes[0] is string name && this.token is JObject obj)
            {
                obj[name] = Unwrap(value);
                return true;
            }
            if (indexes[0] is int i && this.token is JArray arr)
            {
                // The index goes straight to the JArray indexer, so it must lie within 0..Count-1.
                arr[i] = Unwrap(value);
                return true;
            }
            return false;
        }

        public override bool TryConvert(ConvertBinder binder, out object result)
        {
            // Casting to object, DynamicObject or JDynamic returns this instance. Any other
            // target, such as an int from a JSON number, converts the whole token.
            if (binder.Type.IsInstanceOfType(this))
            {
                result = this;
                return true;
            }
            result = this.token.ToObject(binder.Type);
            return true;
        }

        public override IEnumerable<string> GetDynamicMemberNames()
        {
            if (this.token is JObject obj)
            {
                foreach (var p in obj.Properties()) yield return p.Name;
            }
        }

        /// <summary>
        /// JSON 文本
        /// </summary>
        public override string ToString()
        {
            // Writes compact JSON without indentation.
            return this.token.ToString(Newtonsoft.Json.Formatting.None);
        }
    }
}
