using System;
using System.Collections;

namespace CYVIVO.Security
{
    /// <summary>
    /// 电子签名服务：记录对数据执行命令时的签名
    /// </summary>
    public interface ISignatureService
    {
        /// <summary>
        /// 保存签名记录
        /// </summary>
        void Save(SignatureInfo info);

        /// <summary>
        /// 保存由接口调用（签名人取自日志上下文）产生的签名记录
        /// </summary>
        void SaveByApi(ApiSignatureInfo apiInfo);
    }

    /// <summary>
    /// 接口调用的签名信息
    /// </summary>
    [Serializable]
    public class ApiSignatureInfo
    {
        /// <summary>
        /// 数据的类型（带程序集的类型名）
        /// </summary>
        public string ModelType { get; set; }

        /// <summary>
        /// 数据的Id
        /// </summary>
        public double[] ModelIds { get; set; } = new double[0];

        /// <summary>
        /// 数据（已删除的数据也能记下其显示值）
        /// </summary>
        public IEnumerable Models { get; set; }

        public string CommandName { get; set; }

        public string CommandClass { get; set; }

        public string ModuleKey { get; set; }

        public string ScopeKey { get; set; }
    }

    /// <summary>
    /// 签名信息
    /// </summary>
    [Serializable]
    public class SignatureInfo : ApiSignatureInfo
    {
        /// <summary>
        /// 操作的跟踪号
        /// </summary>
        public string TraceId { get; set; }

        /// <summary>
        /// 操作人
        /// </summary>
        public double OperatorBy { get; set; }

        /// <summary>
        /// 签名人
        /// </summary>
        public double SignatureBy { get; set; }

        /// <summary>
        /// 数据的名称
        /// </summary>
        public string ModelName { get; set; }

        /// <summary>
        /// 签名类型
        /// </summary>
        public string SignatureType { get; set; }
    }
}
