/*
 * Serializable base model for the child elements of a process route diagram. Its Control, Text and
 * ZIndex values are not kept in fields. Each one is read and written through the inherited
 * GetProperty/SetProperty under a key that matches the property's own name. The constructor is
 * protected, so only derived models can be created.
 */
using System;
using CYVIVO.Common.Catalogs;
using CYVIVO.Domain;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.Resources.WipResources;

namespace CYVIVO.APS.ProcessTechRoutes
{
    /// <summary>
    /// 子元素模型类。
    /// </summary>
    [Serializable]
    public class ChildElementModel : ElementModel, IProcessChildElement
    {
        /// <summary>
        /// 初始化子元素模型。
        /// </summary>
        protected ChildElementModel()
        {
            // New child elements start on layer 1. The value goes through the ZIndex setter, so it
            // lands in the same property store as any later change.
            ZIndex = 1;
        }

        /// <summary>
        /// 获取或设置子元素绑定的控件。
        /// </summary>
        public object Control
        {
            get { return GetProperty<object>("Control"); }
            set { SetProperty(value, "Control"); }
        }

        /// <summary>
        /// 获取或设置子元素的文本说明。
        /// </summary>
        public string Text
        {
            get { return GetProperty<string>("Text"); }
            set { SetProperty(value, "Text"); }
        }

        /// <summary>
        /// 获取或设置子元素的层次索引。
        /// </summary>
        public int ZIndex
        {
            get { return GetProperty<int>("ZIndex"); }
            set { SetProperty(value, "ZIndex"); }
        }

        /// <summary>
        /// 删除当前子元素。
        /// </summary>
        public virtual void Delete()
        {

        }
    }
}
