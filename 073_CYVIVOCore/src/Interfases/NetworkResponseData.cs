using System;
using System.ComponentModel.DataAnnotations;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Core.Interfases.Datas;

namespace CYVIVO.Core.Interfases
{
    /// <summary>
    /// 网络请求响应实体（支持泛型，兼容原有非泛型调用）
    /// </summary>
    [Serializable]
    public class NetworkResponseData<T> : NetworkResponseData
    {
        /// <summary>
        /// 响应结果（泛型类型）
        /// </summary>
        public T Response { get; set; }
    }

    /// <summary>
    /// 网络请求响应实体
    /// </summary>
    [Serializable]
    public class NetworkResponseData
    {
        /// <summary>
        /// 是否发生错误
        /// </summary>
        public bool HasError { get; set; }

        /// <summary>
        /// 错误消息
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// HTTP状态码
        /// </summary>
        public int StatusCode { get; set; }

        /// <summary>
        /// 响应字符串结果
        /// </summary>
        public string ResponseStr { get; set; }

        /// <summary>
        /// 响应时间
        /// </summary>
        public DateTime ResponseDate { get; set; }

        /// <summary>
        /// 请求字符串内容
        /// </summary>
        public string RequestStr { get; set; }

        /// <summary>
        /// 请求时间
        /// </summary>
        public DateTime RequestDate { get; set; }

        /// <summary>
        /// 请求URL
        /// </summary>
        public string RequestUrl { get; set; }
    }
}
