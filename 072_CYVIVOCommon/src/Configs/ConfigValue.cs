/*
 * Base class of configuration values, together with the JSON settings used to store and read them.
 * Display renders a value as comma-separated label:value pairs. The shared settings are used by
 * both Config<V>.GetValue and ConfigValueSerializer.
 */
using System;
using System.Linq;
using CYVIVO.ManagedProperty;
using CYVIVO.Security;
using CYVIVO.Domain;
using CYVIVO.Domain.Serialization.Json;
using CYVIVO.MetaModel;

namespace CYVIVO.Common.Configs
{
    /// <summary>
    /// 配置值
    /// </summary>
    [Serializable]
    [RootEntity]
    public abstract class ConfigValue : ViewModel, IAllowAnonymous
    {
        /// <summary>
        /// 显示信息
        /// </summary>
        /// <returns></returns>
        public virtual string Display()
        {
            string msg = null;
            var thisType = GetType();
            // Only properties whose owner is exactly the runtime type are listed, so ones declared
            // on base classes are skipped. For example, properties labelled A and B holding 1 and
            // x give "A:1,B:x" after trimming; no properties give null.
            PropertyContainer.GetProperties().Where(p => p.OwnerType == thisType)
                .ForEach(p =>
                    {
                        msg += $"{p.Display()}:{GetDisplayValue(GetProperty(p))},";
                    });
            return msg?.TrimEnd(new char[] { ',' });
        }

        /// <summary>
        /// 显示属性值
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public virtual object GetDisplayValue(object value)
        {
            if (value is DateTime)
            {
                var date = (DateTime)value;
                // Dates are converted with ToServerLocalTime; other values pass through unchanged.
                return date.ToServerLocalTime();
            }
            return value;
        }
    }
    public static class ConfigValueSerializerSettings
    {
        /// <summary>
        /// Reference lists are written as ids only, reference loops are skipped, and members equal
        /// to their default are omitted, so those members come back as defaults when read.
        /// </summary>
        public static DomainJsonSerializerSettings Settings = new DomainJsonSerializerSettings()
        {
            ReferenceListHandling = ReferenceListHandling.OnlyId,
            ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore,
            DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore,
            
        };
    }

    [IgnoreProxy]
    public static class ConfigValueSerializer
    {
        /// <summary>
        /// 将序列化的文本转换为对象
        /// </summary>
        /// <param name="value"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static object DeserializeObject(string value, Type type)
        {
            return DomainJsonConvert.DeserializeObject(value, type, ConfigValueSerializerSettings.Settings, true);
        }
    }
}
