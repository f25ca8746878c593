using Newtonsoft.Json;

namespace CYVIVO.ERPInterface.K3.Data
{
    /// <summary>
    /// Reply from the trace-code save call.
    /// </summary>
    public class AddSecurityPostInfo
    {
        /// <summary>
        /// Lower-case result is kept apart from MyX and Myy. JSON property names must match these
        /// exactly for deserialization to fill them.
        /// </summary>
        public string result { get; set; }
        /// <summary>
        /// 结果
        /// </summary>
        public string MyX { get; set; }
        /// <summary>
        /// 结果描述
        /// </summary>
        public string Myy { get; set; }
        /// <summary>
        /// 结果描述
        /// </summary>
        public string MyHostCodeStr { get; set; }
    }
}
