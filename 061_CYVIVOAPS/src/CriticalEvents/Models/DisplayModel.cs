/*
 * A table-row model for one critical event: it holds a completion flag, an owner name, an event
 * name, a decimal offset and a node type. Each property setter stores the new value and then
 * raises PropertyChanged with that property's name, so any bound view or other listener can
 * re-read the row.
 */
using System;

namespace CYVIVO.APS.CriticalEvents.Models
{
    /// <summary>
    ///     表格的数据模型
    /// </summary>
    [Serializable]
    public class DisplayModel : System.ComponentModel.INotifyPropertyChanged
    {
        #region Fields
        /// <summary>
        ///     关键事件是否完成
        /// </summary>
        private bool isCompete;

        /// <summary>
        ///     关键事件属主名称
        /// </summary>
        private string criticalEventOwner;

        /// <summary>
        ///     关键事件名称
        /// </summary>
        private string criticalEventName;

        /// <summary>
        ///     关键事件Offset时间
        /// </summary>
        private decimal offsetTime;

        /// <summary>
        ///     关键节点类型
        /// </summary>
        private string criticalNodeType;
        #endregion

        #region Properties
        /// <summary>
        ///     关键事件是否完成
        /// </summary>
        public bool IsCompete
        {
            get
            {
                return this.isCompete;
            }
            set
            {
                this.isCompete = value;
                // The event is raised after the field is written, so a handler that reads
                // IsCompete sees the new value; it fires on every set, even when the value is
                // unchanged.
                this.OnPropertyChanged("IsCompete");
            }
        }

        /// <summary>
        ///     关键事件属主名称
        /// </summary>
        public string CriticalEventOwner
        {
            get
            {
                return this.criticalEventOwner;
            }
            set
            {
                this.criticalEventOwner = value;
                // The string passed here must match the property name exactly, or listeners that
                // filter on CriticalEventOwner will not refresh.
                this.OnPropertyChanged("CriticalEventOwner");
            }
        }

        /// <summary>
        ///     关键事件名称
        /// </summary>
        public string CriticalEventName
        {
            get
            {
                return this.criticalEventName;
            }
            set
            {
                this.criticalEventName = value;
                this.OnPropertyChanged("CriticalEventName");
            }
        }

        /// <summary>
        ///     关键事件Offset时间
        /// </summary>
        public decimal OffsetTime
        {
            get
            {
                return this.offsetTime;
            }
            set
            {
                // The value is stored as given with no range check, so zero and negative offsets
                // are kept as they are.
                this.offsetTime = value;
                this.OnPropertyChanged("OffsetTime");
            }
        }

        /// <summary>
        ///     关键节点类型
        /// </summary>
        public string CriticalNodeType
        {
            get
            {
                return this.criticalNodeType;
            }
            set
            {
                // Null is accepted and stored like any other string.
                this.criticalNodeType = value;
                this.OnPropertyChanged("CriticalNodeType");
            }
        }

        #endregion
        #region Method

        /// <summary>
        ///     自定义属性改动之后执行的事件
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        ///     OnPropertyChanged方法
        /// </summary>
        /// <param name="propertyName">属性名称</param>
        protected void OnPropertyChanged(string propertyName = "")
        {
            // With no subscribers the null-conditional call does nothing. An empty name, the
            // default, is read by INotifyPropertyChanged convention as all properties having
            // changed.
            this.PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
