/*
 * Carries a facility and tech-order pairing with its priority, a base SAM value, an optional
 * sub-resource strategy and dated SAM details. The two methods choose which SAM value applies for
 * a given date or period.
 */
using CYVIVO.APS.ProcessTechs;
using CYVIVO.APS.SubResStrategys;
using System;
using System.Collections.Generic;

namespace CYVIVO.APS.Simulations
{
    public class ValueAndPriority : ValueAndPriorityBase
    {
        public double SamValue { get; set; }
        public SubResStrategy SubResStrategy { get; set; }
        public double SubResStrategyID
        {
            // This returns 0 when no strategy is set.
            get => SubResStrategy == null ? 0 : SubResStrategy.Id;
        }
        public List<ProcessTechSamInfoDetail> Details { get; set; }
        /// <summary>
        /// Returns the first detail in list order whose EffectiveDate is on or before date, so the
        /// result depends on how Details is ordered. For example, with details effective at day 10
        /// (Sam 5) and day 1 (Sam 4), a date of day 5 skips the first detail and returns 4. With no
        /// details or no date, SamValue is returned.
        /// </summary>
        public double GetSamValue(DateTime? date)
        {
            if (Details?.Count > 0 && date != null)
            {
                foreach (var item in Details)
                {
                    if (item.EffectiveDate <= date)
                        return (double)item.Sam;
                }
            }
            return SamValue;
        }
        /// <summary>
        /// Starts from SamValue and only moves toward positive detail values that are effective on
        /// or before toStart. For example, with SamValue 3 and effective details of 2 and 5, isMin
        /// gives 2 and the other mode gives 5. Details with a Sam of zero are ignored.
        /// </summary>
        public double GetLimitSamValue(DateTime toStart, DateTime toEnd, bool isMin)
        {
            var sam = SamValue;
            if (Details?.IsNotEmpty() == true)
            {
                if (isMin)
                {
                    foreach (var detail in Details)
                    {
                        if (detail.EffectiveDate <= toStart
                            && detail.EffectiveDate < toEnd
                            && detail.Sam > 0 && sam > (double)detail.Sam)
                        {
                            sam = (double)detail.Sam;
                        }
                    }
                }
                else
                {
                    foreach (var detail in Details)
                    {
                        if (detail.EffectiveDate <= toStart
                            && detail.EffectiveDate < toEnd
                            && detail.Sam > 0 && sam < (double)detail.Sam)
                        {
                            sam = (double)detail.Sam;
                        }
                    }
                }
            }
            return sam;
        }
    }
    /// <summary>
    /// These are shared fields for the value-and-priority types. Each subclass adds the value it
    /// carries.
    /// </summary>
    public class ValueAndPriorityBase
    {
        public double TechOrderId { get; set; }
        public double FacilityID { get; set; }
        public int Priority { get; set; }
        public string ResourceType { get; set; }
        public bool IsFixDuration { get; set; }
        public string TechParamCategory { get; set; }
    }
}
