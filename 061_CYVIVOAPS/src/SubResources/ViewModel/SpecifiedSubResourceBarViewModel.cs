/*
 * Bindable row model for a sub-resource barcode list. It combines the barcode's own values (Id,
 * code, enabled state, occupancy, start and end time) with its sub-resource and that
 * sub-resource's type. Each property keeps its value in the ObservableObject base through
 * GetProperty and SetProperty under a string key equal to the property name. IsSelected holds a
 * selection flag rather than barcode data.
 */
using System;
using CYVIVO;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Domain;

namespace CYVIVO.APS.SubResources.ViewModel
{
    /// <summary>
    /// Marked serializable, so every property type stored here has to be serializable as well.
    /// </summary>
    [Serializable]
    public class SpecifiedSubResourceBarViewModel : CYVIVO.ObjectModel.ObservableObject
    {
        /// <summary>
        /// 选择状态
        /// </summary>
        public bool IsSelected
        {
            // Getter and setter use the same key string; if a property is renamed, both strings
            // must change together or they read and write different entries.
            get { return this.GetProperty<bool>("IsSelected"); }
            set { this.SetProperty(value, "IsSelected"); }
        }

        /// <summary>
        /// 副资源类型Id
        /// </summary>
        public double SubResourceTypeId
        {
            get { return this.GetProperty<double>("SubResourceTypeId"); }
            set { this.SetProperty(value, "SubResourceTypeId"); }
        }

        /// <summary>
        /// 副资源类型名称
        /// </summary>
        public string SubResourceTypeName
        {
            get { return this.GetProperty<string>("SubResourceTypeName"); }
            set { this.SetProperty(value, "SubResourceTypeName"); }
        }

        /// <summary>
        /// 副资源条码Id
        /// </summary>
        public double SubResourceBarId
        {
            // Ids are doubles, matching the double Ids used by the import handlers' lookup
            // dictionaries.
            get { return this.GetProperty<double>("SubResourceBarId"); }
            set { this.SetProperty(value, "SubResourceBarId"); }
        }

        /// <summary>
        /// 副资源条码
        /// </summary>
        public string SubResourceBarCode
        {
            get { return this.GetProperty<string>("SubResourceBarCode"); }
            set { this.SetProperty(value, "SubResourceBarCode"); }
        }

        /// <summary>
        /// 副资源Id
        /// </summary>
        public double SubResourceId
        {
            get { return this.GetProperty<double>("SubResourceId"); }
            set { this.SetProperty(value, "SubResourceId"); }
        }

        /// <summary>
        /// 副资源编码
        /// </summary>
        public string SubResourceCode
        {
            get { return this.GetProperty<string>("SubResourceCode"); }
            set { this.SetProperty(value, "SubResourceCode"); }
        }

        /// <summary>
        /// 副资源名称
        /// </summary>
        public string SubResourceName
        {
            get { return this.GetProperty<string>("SubResourceName"); }
            set { this.SetProperty(value, "SubResourceName"); }
        }

        /// <summary>
        /// 条码状态，启用/禁用
        /// </summary>    
        public State State
        {
            get { return this.GetProperty<State>("State"); }
            set { this.SetProperty(value, "State"); }
        }

        /// <summary>
        /// 是否占用
        /// </summary>
        public bool IsOccupy
        {
            get { return this.GetProperty<bool>("IsOccupy"); }
            set { this.SetProperty(value, "IsOccupy"); }
        }

        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime? StartTime
        {
            // Start and end times are nullable, so either may be empty for a barcode.
            get { return this.GetProperty<DateTime?>("StartTime"); }
            set { this.SetProperty(value, "StartTime"); }
        }

        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime? EndTime
        {
            get { return this.GetProperty<DateTime?>("EndTime"); }
            set { this.SetProperty(value, "EndTime"); }
        }
    }
}
