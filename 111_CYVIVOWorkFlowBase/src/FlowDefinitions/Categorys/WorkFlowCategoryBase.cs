using Newtonsoft.Json;
using CYVIVO.Domain;
using System;

namespace CYVIVO.WorkFlow.Base.FlowDefinitions.Categorys
{
    /// <summary>
    /// 工作流分类及分类配置Json 视图模型
    /// </summary>
    [Serializable]
    public class WorkFlowCategoryBase
    {
        /// <summary>
        /// 工作流分类
        /// </summary>
        public String Name { get; set; }
        /// <summary>
        /// 工作流分类配置
        /// </summary>
        public WorkFlowCategoryConfigBase Config { set; get; }
    }

    /// <summary>
    /// 工作分类配置基类实体
    /// </summary>
    [Serializable]
    [RootEntity]
    public class WorkFlowCategoryConfigBase : ViewModel
    {
        /// <summary>
        /// 将配置实体转换成JSON字符串
        /// </summary>
        /// <returns></returns>
        public virtual String ToConfigJson()
        {
            // The base class has no settings, so it serializes to "{}".
            return JsonConvert.SerializeObject(new { });
        }

        /// <summary>
        ///  获取显示名称，默认为空字符串
        /// </summary>
        /// <returns></returns>
        public virtual String GetDisplayConfigStr()
        {
            return "";
        }
    }
}
