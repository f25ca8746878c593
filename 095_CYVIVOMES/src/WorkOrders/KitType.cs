/*
 * Defines two kit types and gives the work order a nullable KitType held in KitTypeProperty.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.WorkOrders
{
    /// <summary>
    /// 成套类型（工单为空时默认按合箱维护）
    /// </summary>
    public enum KitType
    {
        [Label("合箱")]
        MergeBox = 0,

        [Label("成套")]
        Suite = 1,
    }

    public partial class WorkOrder
    {
        /// <summary>
        /// 成套类型
        /// </summary>
        [Label("成套类型")]
        public static readonly Property<KitType?> KitTypeProperty = P<WorkOrder>.Register(e => e.KitType);
        /// <summary>
        /// Null means no kit type was chosen and differs from MergeBox, which is 0 and so
        /// default(KitType).
        /// </summary>
        public KitType? KitType
        {
            get { return this.GetProperty(KitTypeProperty); }
            set { this.SetProperty(KitTypeProperty, value); }
        }
    }
}
