/*
 * Defines the base record for one test value in an inspection, holding a sequence number and an
 * optional measured value as managed properties that derived entities inherit.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;


namespace CYVIVO.QMS.Common
{
    /// <summary>
    /// 检验测试值基类，如入库检、出库检和能源检
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("检验值基类")]
    public class CheckValueBase : DataEntity
    {
        /// <summary>
        /// Protected, so only derived value entities construct it.
        /// </summary>
        protected CheckValueBase()
        {
        }

        #region 属性

        /// <summary>
        /// A non-nullable int, so an unset sequence number reads as 0.
        /// </summary>
        [Label("序号")]
        public static readonly Property<int> IndexProperty = P<CheckValueBase>.Register(e => e.Index);
        /// <summary>
        /// 序号
        /// </summary>
        public int Index
        {
            get { return GetProperty(IndexProperty); }
            set { SetProperty(IndexProperty, value); }
        }

        /// <summary>
        /// Nullable, so a record can exist without a measured value.
        /// </summary>
        [Label("测试值")]
        public static readonly Property<decimal?> CheckValueProperty = P<CheckValueBase>.Register(e => e.CheckValue);
        /// <summary>
        /// 测试值
        /// </summary>
        public decimal? CheckValue
        {
            get { return GetProperty(CheckValueProperty); }
            set { SetProperty(CheckValueProperty, value); }
        }

        #endregion
    }
}
