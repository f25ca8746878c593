using System;

namespace CYVIVO.QMS.ApiModel.Process
{
    /// <summary>
    /// 工序信息
    /// </summary>
    [Serializable]
    public class ProcessInfo
    {
        /// <summary>
        /// 工序ID
        /// </summary>
        public double Id { get; set; }

        /// <summary>
        /// 工序Name
        /// </summary>
        public string Name { get; set; }
    }
}
