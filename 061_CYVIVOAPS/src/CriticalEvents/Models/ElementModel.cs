/*
 * Base class for line-diagram elements, built on ObservableObject. The constructor gives each
 * instance a fresh GUID Id and points Self at the instance itself. When IsSelected changes,
 * OnPropertyChanged also raises a change for Self and fires SelectedEvent or UnselectedEvent
 * depending on the new value. The validation, Deserialize and Serialize members are virtual hooks
 * for subclasses, and the base Serialize returns an empty string.
 */
using System;
using System.Xml.Serialization;
using CYVIVO.APS.CriticalEvents.Interfaces;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.CriticalEvents.Models
{
    /// <summary>
    /// 线图元素
    /// </summary>
    [Serializable]
    public class ElementModel : ObservableObject, IProcessElement
    {
        protected ElementModel()
        {
            // The "N" format gives 32 hex digits with no hyphens.
            this.Id = Guid.NewGuid().ToString("N");
            //数据绑定
            this.Self = this;
        }

        /// <summary>
        /// 选中未选中事件
        /// </summary>
        public event Action<IProcessElement> SelectedEvent;

        public event Action<IProcessElement> UnselectedEvent;

        protected override void OnPropertyChanged(string propertyName)
        {
            // The base notification runs first, so IsSelected already holds its new value when the
            // events fire.
            base.OnPropertyChanged(propertyName);
            if (propertyName == "IsSelected")
            {
                // Raising Self makes bindings that hold the whole element re-evaluate each time
                // selection flips.
                this.OnPropertyChanged("Self");
                // Each event fires only when it has subscribers.
                if (this.IsSelected && this.SelectedEvent != null)
                    this.SelectedEvent(this);
                else if (!this.IsSelected && this.UnselectedEvent != null)
                    this.UnselectedEvent(this);
            }
        }

        public string Id
        {
            get { return this.GetProperty<string>(); }
            set { this.SetProperty<string>(value); }
        }

        public bool IsSelected
        {
            get { return this.GetProperty<bool>(); }
            set { this.SetProperty<bool>(value); }
        }

        /// <summary>
        /// XmlIgnore keeps this self-reference out of XmlSerializer output, which could not write
        /// the cycle.
        /// </summary>
        [XmlIgnore]
        public IProcessElement Self
        {
            get { return this.GetProperty<IProcessElement>(); }
            set { this.SetProperty<IProcessElement>(value); }
        }

        /// <summary>
        /// 保存验证
        /// </summary>
        public virtual void ValidateSave()
        {
        }

        /// <summary>
        /// 启用验证
        /// </summary>
        public virtual void ValidateEnable()
        {
        }

        public virtual void Deserialize(string xml)
        {
        }

        public virtual string Serialize()
        {
            return string.Empty;
        }
    }
}
