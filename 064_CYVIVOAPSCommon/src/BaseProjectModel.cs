/*
 * Serializable base for plan view models that keeps its Id in the property store of
 * CustomSerialize.
 */
using System;
using System.Runtime.Serialization;
using CYVIVO.APS.Common.Tools;

namespace CYVIVO.APS
{
    /// <summary>
    /// 方案类视图模型的基类：带 Id、保存状态、字段错误信息，可序列化
    /// </summary>
    [Serializable]
    public class BaseProjectModel : CustomSerialize
    {
        public BaseProjectModel() : base()
        {
        }

        /// <summary>
        /// Deserialization constructor; it hands the serialized data to the base class.
        /// </summary>
        protected BaseProjectModel(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// 标识
        /// </summary>
        public double Id
        {
            // Id is read and written through the base property store under the key "Id", not
            // through a field.
            get { return GetProperty<double>("Id"); }
            set { SetProperty<double>(value, "Id"); }
        }
    }
}
