using System;

namespace CYVIVO.QMS.ApiModel.WorkGroup
{
    /// <summary>
    /// 加工班组Api模型
    /// </summary>
    [Serializable]
    public class WorkGroupInfo
    {
        /// <summary>
        /// Id
        /// </summary>
        public double Id { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 编码
        /// </summary>
        public string Code { get; set; }
    }
}
