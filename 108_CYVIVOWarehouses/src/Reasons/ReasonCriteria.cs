/*
 * Holds the condition-query fields for reasons: a code, a name and an optional reason type. Each
 * is a managed property registered once as a static field and read and written through GetProperty
 * and SetProperty.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Warehouses
{
    /// <summary>
    /// 原因查询条件
    /// </summary>
    [QueryEntity]
    [Serializable]
    [Label("原因查询条件")]
    public class ReasonCriteria : Criteria
    {
        /// <summary>
        /// 编码
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<ReasonCriteria>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<ReasonCriteria>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 原因类型
        /// </summary>
        [Label("原因类型")]
        public static readonly Property<ReasonType?> ReasonTypeProperty = P<ReasonCriteria>.Register(e => e.ReasonType);
        /// <summary>
        /// Nullable, so a criteria object can carry no reason type at all. A set value is one of
        /// the ReasonType members, where aliases such as KCTZ share a number with their main name.
        /// </summary>
        public ReasonType? ReasonType
        {
            get { return GetProperty(ReasonTypeProperty); }
            set { SetProperty(ReasonTypeProperty, value); }
        }

    }
}
