/*
 * Gives job parameter view models a JSON round trip: subclasses fill themselves from a JSON string
 * in Initialize and write themselves back in ToString. Both use one shared settings object built
 * once in the static constructor. The base JobParameter itself does neither.
 */
using System;
using System.Xml.Serialization;
using System.Linq.Expressions;

using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

using Newtonsoft.Json;
using CYVIVO.Domain.Serialization.Json;

namespace CYVIVO.Common.Schdules
{
    #region entityJobParameter

    /// <summary>
    /// 调度参数
    /// </summary>
    [Serializable]
    [RootEntity]
    public partial class JobParameter : ViewModel
    {
        private static DomainJsonSerializerSettings _serializerSettings;

        static JobParameter()
        {
            // No type names are written, default values are dropped, reference loops are skipped
            // and times are converted to local time.
            _serializerSettings = new DomainJsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.None,
                TypeNameAssemblyFormatHandling = TypeNameAssemblyFormatHandling.Simple,
                DefaultValueHandling = DefaultValueHandling.Ignore,
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                DateTimeZoneHandling = DateTimeZoneHandling.Local,
                PersistenceStatusHandling = IgnorePropertyHandling.All,
                ReferenceListHandling = ReferenceListHandling.Object,
            };
            // The domain converter receives the same settings object it is registered in.
            _serializerSettings.Converters.Add(new DomainJsonConverter(_serializerSettings));
        }

        /// <summary>
        /// 反序列化实例
        /// </summary>
        /// <param name="value"></param>
        public virtual void Initialize(string value)
        {
            // PopulateObject sets properties on this existing instance; a null or empty string
            // leaves it unchanged.
            if (this.GetType() != typeof(JobParameter) && !string.IsNullOrEmpty(value))
                JsonConvert.PopulateObject(value, this, _serializerSettings);
        }

        public override string ToString()
        {
            if (this.GetType() == typeof(JobParameter))
            {
                return "任务参数没有可显示的值";
            }
            return JsonConvert.SerializeObject(this, _serializerSettings);
        }
    }

    #endregion
}
