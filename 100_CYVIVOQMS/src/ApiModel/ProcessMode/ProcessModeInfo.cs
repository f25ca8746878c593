using System;

namespace CYVIVO.QMS.ApiModel.ProcessMode
{
    /// <summary>
    /// 制程阶段信息
    /// </summary>
    [Serializable]
    public class ProcessModeInfo
    {
        /// <summary>
        /// 制程阶段ID
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 制程阶段Name
        /// </summary>
        public string Name { get; set; }
    }
}
