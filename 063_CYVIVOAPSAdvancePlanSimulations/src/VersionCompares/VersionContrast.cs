/*
 * Copies each loading record in the UIDataCreator's LoadingPool.DicPoData into a
 * VersionExceeptionModel row. VersionContrastModel must be called to fill VersionExceeptionModels.
 * It clears the list first, so a repeat call replaces the rows rather than appending, and a null
 * creator leaves the list empty.
 */
using CYVIVO.APS.Common.AdvancePlans;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.AdvancePlan.Simulations.VersionCompares
{
    public class VersionContrast
    {
        private UIDataCreator UIDatacreator { get; set; }

        public List<VersionExceeptionModel> VersionExceeptionModels { get; set; }

        public VersionContrast(UIDataCreator uIDataCreator)
        {
            this.UIDatacreator = uIDataCreator;
            this.VersionExceeptionModels = new List<VersionExceeptionModel>();
        }

        public virtual void VersionContrastModel()
        {
            this.VersionExceeptionModels.Clear();

            if (this.UIDatacreator == null) return;

            List<APLoadingData> newList = new List<APLoadingData>();
            
            // Rows come out in the dictionary's enumeration order.
            newList.AddRange(this.UIDatacreator.LoadingPool.DicPoData.Values.ToList());

            foreach (APLoadingData s in newList)
            {
                VersionExceeptionModel recordVE = new VersionExceeptionModel();
                recordVE.ProcessTechOrderId = s.ProcessTechOrderId;
                recordVE.SuggestStart = s.SuggestStart;
                recordVE.SuggestEnd = s.SuggestEnd;
                recordVE.FactoryId = s.FacotryId;
                recordVE.RawMaterialDate = s.RawMaterialDate;
                VersionExceeptionModels.Add(recordVE);
            }

        }
    }
}
