/*
 * Pairs a Defect with a selection flag for list binding. Both values live in ObservableObject's
 * store under string keys, and each getter and setter pair must use the same key.
 */
using CYVIVO.ObjectModel;
using CYVIVO.Defects;

namespace CYVIVO.Wpf.QMS.WorkBench.IQC
{
    public class DefectItem : ObservableObject
    {
        public Defect Defect
        {
            get
            {
                return this.GetProperty<Defect>("Defect");
            }
            set
            {
                this.SetProperty<Defect>(value, "Defect");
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
    }
}
