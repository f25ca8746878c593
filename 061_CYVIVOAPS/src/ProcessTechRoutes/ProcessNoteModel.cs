/*
 * Child-element model for one sub-step of a process design. The bound process activity and the
 * sub-step's height and width are stored in the inherited property store under the keys Activity,
 * Height and Width.
 */
using System;

namespace CYVIVO.APS.ProcessTechRoutes
{
    /// <summary>
    /// 工艺设计子步骤模型
    /// </summary>
    [Serializable]
    public class ProcessNoteModel : ChildElementModel, IProcessNote
    {
        /// <summary>
        /// 获取或设置工艺设计子步骤绑定的工艺路线工序。
        /// </summary>
        public IProcess Activity
        {
            // The getter and setter must use the same key string, or a stored value will never be
            // read back.
            get { return GetProperty<IProcess>("Activity"); }
            set { SetProperty(value, "Activity"); }
        }

        /// <summary>
        /// 获取或设置工艺设计子步骤的位置大小。
        /// </summary>
        public double Height
        {
            get { return GetProperty<double>("Height"); }
            set { SetProperty(value, "Height"); }
        }

        /// <summary>
        /// 获取或设置工艺设计子步骤的位置大小。
        /// </summary>
        public double Width
        {
            get { return GetProperty<double>("Width"); }
            set { SetProperty(value, "Width"); }
        }
    }
}
