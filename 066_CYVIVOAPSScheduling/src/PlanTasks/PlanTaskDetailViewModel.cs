/*
 * A plain observable row that carries display text for one plan task detail: its plan number,
 * process tech order, production order, resource and process segment. Each property is a string
 * stored in the ObservableObject under its own name, given by nameof. Renaming a property
 * therefore also renames its storage key, and its getter and setter stay in step.
 */
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.APS.Scheduling.PlanTasks
{
    /// <summary>
    /// 计划任务明细试图
    /// </summary>
    [Serializable]
    public class PlanTaskDetailViewModel : ObservableObject
    {
        /// <summary>
        /// SetProperty here takes the value first and the name second, unlike the entity setters in
        /// the neighbouring view models.
        /// </summary>
        public string PlanTaskDetailId
        {
            get => this.GetProperty<string>(nameof(this.PlanTaskDetailId));
            set => this.SetProperty<string>(value, nameof(this.PlanTaskDetailId));
        }

        public string PlanNo
        {
            get => this.GetProperty<string>(nameof(this.PlanNo));
            set => this.SetProperty<string>(value, nameof(this.PlanNo));
        }

        public string ProcessTechOrderCode
        {
            get => this.GetProperty<string>(nameof(this.ProcessTechOrderCode));
            set => this.SetProperty<string>(value, nameof(this.ProcessTechOrderCode));
        }

        public string ProductOrderCode
        {
            get => this.GetProperty<string>(nameof(this.ProductOrderCode));
            set => this.SetProperty<string>(value, nameof(this.ProductOrderCode));
        }

        public string ResourceCode
        {
            get => this.GetProperty<string>(nameof(this.ResourceCode));
            set => this.SetProperty<string>(value, nameof(this.ResourceCode));
        }

        public string ResourceName
        {
            get => this.GetProperty<string>(nameof(this.ResourceName));
            set => this.SetProperty<string>(value, nameof(this.ResourceName));
        }

        public string ProcessSegmentCode
        {
            get => this.GetProperty<string>(nameof(this.ProcessSegmentCode));
            set => this.SetProperty<string>(value, nameof(this.ProcessSegmentCode));
        }

        public string ProcessSegmentName
        {
            get => this.GetProperty<string>(nameof(this.ProcessSegmentName));
            set => this.SetProperty<string>(value, nameof(this.ProcessSegmentName));
        }
    }
}
