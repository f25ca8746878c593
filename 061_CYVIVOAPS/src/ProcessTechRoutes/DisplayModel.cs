/*
 * Holds one row of process tech route data (a completion flag, a code, a product relation and a
 * batch ratio). Each setter stores the value and then raises PropertyChanged with that property's
 * name, so a bound view can refresh, even when the value has not changed.
 */
using System;
using System.ComponentModel;

namespace CYVIVO.APS.ProcessTechRoutes
{
    [Serializable]
    public class DisplayModel : INotifyPropertyChanged
    {
        private bool isCompete;
        public bool IsCompete
        {
            get
            {
                return isCompete;
            }

            set
            {
                isCompete = value;
                // Each literal must match its property name exactly, or listeners keyed on that
                // name will not react.
                OnPropertyChanged("IsCompete");
            }
        }
        private string processTechCode;
        public string ProcessTechCode
        {
            get
            {
                return processTechCode;
            }

            set
            {
                processTechCode = value;
                OnPropertyChanged("ProcessTechCode");
            }
        }
        private string productRelation;
        public string ProductRelation
        {
            get
            {
                return productRelation;
            }

            set
            {
                productRelation = value;
                OnPropertyChanged("ProductRelation");
            }
        }
        private decimal batchRatio;
        /// <summary>
        /// The setter accepts any decimal, including zero or negative values.
        /// </summary>
        public decimal BatchRatio
        {
            get
            {
                return batchRatio;
            }

            set
            {
                batchRatio = value;
                OnPropertyChanged("BatchRatio");
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The null-conditional call skips the event when nothing is subscribed; the empty-string
        /// default conventionally means all properties changed.
        /// </summary>
        protected void OnPropertyChanged(string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
