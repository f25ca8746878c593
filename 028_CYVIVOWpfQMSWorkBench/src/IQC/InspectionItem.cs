/*
 * A selectable inspection entry for binding. It holds a display name, an id, the IqcBillDetail it
 * stands for, a selection flag and a visibility value. Each value is kept in ObservableObject's
 * store under the key named in its getter and setter.
 */
using System.Windows;
using CYVIVO.ObjectModel;
using CYVIVO.IQC.IqcBills;

namespace CYVIVO.Wpf.QMS.WorkBench.IQC
{
    public class InspectionItem : ObservableObject
    {
        public string Name
        {
            get
            {
                return this.GetProperty<string>("Name");
            }
            set
            {
                this.SetProperty<string>(value, "Name");
            }
        }

        /// <summary>
        /// A double id, matching the double ids used for bills and items elsewhere in this
        /// workbench.
        /// </summary>
        public double Id
        {
            get
            {
                return this.GetProperty<double>("Id");
            }
            set
            {
                this.SetProperty<double>(value, "Id");
            }
        }

        /// <summary>
        /// The bill detail row this entry shows, so editing through it affects that detail object.
        /// </summary>
        public IqcBillDetail Detail
        {
            get
            {
                return this.GetProperty<IqcBillDetail>("Detail");
            }
            set
            {
                this.SetProperty<IqcBillDetail>(value, "Detail");
            }
        }

        public bool IsSelected
        {
            get
            {
                return this.GetProperty<bool>("IsSelected");
            }
            set
            {
                this.SetProperty<bool>(value, "IsSelected");
            }
        }

        /// <summary>
        /// Holds a WPF Visibility rather than a bool, so it can be bound straight to an element's
        /// Visibility.
        /// </summary>
        public Visibility IsVisible
        {
            get
            {
                return this.GetProperty<Visibility>("IsVisible");
            }
            set
            {
                this.SetProperty<Visibility>(value, "IsVisible");
            }
        }
    }
}
