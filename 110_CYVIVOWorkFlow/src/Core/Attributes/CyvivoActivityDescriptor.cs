using CYVIVO.WorkFlow.Core.Enums;
using Elsa.Metadata;

namespace CYVIVO.WorkFlow.Core.Attributes
{
    /// <summary>
    /// 描述用于告诉foundry如何给画布中的活动绘图
    /// </summary>
    public class CyvivoActivityDescriptor : ActivityDescriptor
    {
        /// <summary>
        /// 图标类型
        /// </summary>
        public ActivityIconType IconType { get; set; }
    }
}
