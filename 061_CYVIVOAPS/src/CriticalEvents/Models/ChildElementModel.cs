/*
 * Base class for child elements of the line diagram. It stores Control, Text and ZIndex through
 * the inherited GetProperty/SetProperty. Delete is a virtual hook that does nothing here, so
 * subclasses override it.
 */
using System;
using CYVIVO.APS.CriticalEvents.Interfaces;

namespace CYVIVO.APS.CriticalEvents.Models
{
    /// <summary>
    /// 子元素
    /// </summary>
    [Serializable]
    public class ChildElementModel : ElementModel, IProcessChildElement
    {
        protected ChildElementModel()
        {
            // Every child starts at ZIndex 1 instead of the int default of 0.
            this.ZIndex = 1;
        }

        public object Control
        {
            get { return this.GetProperty<object>(); }
            set { this.SetProperty<object>(value); }
        }

        public string Text
        {
            get { return this.GetProperty<string>(); }
            set { this.SetProperty<string>(value); }
        }

        public int ZIndex
        {
            get { return this.GetProperty<int>(); }
            set { this.SetProperty<int>(value); }
        }

        /// <summary>
        /// 删除
        /// </summary>
        public virtual void Delete()
        {
        }

        public void Zoom(double deep)
        {
        }
    }
}
