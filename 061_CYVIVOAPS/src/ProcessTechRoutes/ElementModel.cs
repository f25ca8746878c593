/*
 * Base for items on the process route diagram. Each item gets a new GUID id, keeps its state in
 * observable properties, and points to itself through Self for data binding. Setting IsSelected
 * also raises a Self change, then fires SelectedEvent when the item becomes selected or
 * UnselectedEvent when it is cleared. Validation, Serialize and Deserialize are virtual no-ops
 * here. Serialize returns an empty string unless a subclass such as the rule model overrides it.
 */
using System;
using System.Xml.Serialization;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.ProcessTechRoutes
{
    /// <summary>
    /// 制程路线图元素
    /// </summary>
    [Serializable]
    public class ElementModel : ObservableObject, IProcessElement
    {
        protected ElementModel()
        {
            // The "N" format writes the GUID as 32 hex digits with no hyphens.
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
            base.OnPropertyChanged(propertyName);
            // Raising Self as well notifies anything bound to the element as a whole, and not only
            // to IsSelected.
            if (propertyName == "IsSelected")
            {
                this.OnPropertyChanged("Self");
                if (this.IsSelected && this.SelectedEvent != null)
                    this.SelectedEvent(this);
                else if (!this.IsSelected && this.UnselectedEvent != null)
                    this.UnselectedEvent(this);
            }
        }

        public string Id
        {
            get { return this.GetProperty<string>("Id"); }
            set { this.SetProperty<string>(value, "Id"); }
        }

        public bool IsSelected
        {
            get { return this.GetProperty<bool>("IsSelected"); }
            set { this.SetProperty<bool>(value, "IsSelected"); }
        }

        /// <summary>
        /// Left out of XML serialization because its value is just this object.
        /// </summary>
        [XmlIgnore]
        public IProcessElement Self
        {
            get { return this.GetProperty<IProcessElement>("Self"); }
            set { this.SetProperty<IProcessElement>(value, "Self"); }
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
