using System;
using System.Collections.Specialized;
using System.Runtime.Serialization;

namespace CYVIVO.ERPInterface.Common.Helper
{
    /// <summary>
    /// WebApi请求参数
    /// </summary>
    [Serializable]
    [DataContract]
    public class WebApiRequest
    {
        /// <summary>
        /// WebApi控制器类型
        /// </summary>
        [DataMember]
        public string ApiType { get; set; }

        /// <summary>
        /// WebApi上下文
        /// </summary>
        [DataMember]
        public HybridDictionary Context { get; set; } = new HybridDictionary();

        /// <summary>
        /// WebApi控制器方法参数
        /// </summary>
        [DataMember]
        public object[] Parameters { get; set; }

        /// <summary>
        /// WebApi控制器方法
        /// </summary>
        [DataMember]
        public string Method { get; set; }

    }
}
