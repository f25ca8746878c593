/*
 * Holds one resource that a process step can use, for display and binding. Each value is stored in
 * ObservableObject's property store under its property name, and the class has no logic of its
 * own.
 */
using System;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Scheduling.PlanTasks
{
    /// <summary>
    /// 工序可用的资源
    /// </summary>
    [Serializable]
    public class UseResourceViewModel : ObservableObject
    {
        /// <summary>
        /// 资源Id
        /// </summary>
        public double ResourceId
        {
            // The key is taken from nameof, so the getter and setter of each property always use
            // the same key, even after the property is renamed.
            get { return GetProperty<double>(nameof(ResourceId)); }
            set { SetProperty(value, nameof(ResourceId)); }
        }

        /// <summary>
        /// 资源编号
        /// </summary>
        public string ResourceCode
        {
            get { return GetProperty<string>(nameof(ResourceCode)); }
            set { SetProperty(value, nameof(ResourceCode)); }
        }

        /// <summary>
        /// 资源名称
        /// </summary>
        public string ResourceName
        {
            get { return GetProperty<string>(nameof(ResourceName)); }
            set { SetProperty(value, nameof(ResourceName)); }
        }

        /// <summary>
        /// 车间名称
        /// </summary>
        public string WorkShopName
        {
            get { return GetProperty<string>(nameof(WorkShopName)); }
            set { SetProperty(value, nameof(WorkShopName)); }
        }

        /// <summary>
        /// 工艺数量
        /// </summary>
        public int Qty
        {
            get { return GetProperty<int>(nameof(Qty)); }
            set { SetProperty(value, nameof(Qty)); }
        }

        /// <summary>
        /// 工序资源序号
        /// </summary>
        public int Sequence
        {
            get { return GetProperty<int>(nameof(Sequence)); }
            set { SetProperty(value, nameof(Sequence)); }
        }
    }
}
