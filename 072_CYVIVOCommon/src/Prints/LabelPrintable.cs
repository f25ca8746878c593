using System;
using CYVIVO.Common.Prints;
using CYVIVO.Domain;

namespace CYVIVO.Common.Prints
{
    /// <summary>
    /// 标签打印类抽象类
    /// </summary>
    /// <typeparam name="TEntity"></typeparam>
    [Serializable]
    public abstract class LabelPrintable<TEntity> : Printable, ILabelPrintable where TEntity : new()
    {
        #region 属性
        /// <summary>
        /// 实体类型
        /// </summary>
        public override Type EntityType => typeof(TEntity);
        #endregion
    }
}
