/*
 * Adds per-detail efficiency and operate type to the base task-data snapshot, keyed by detail ID
 * over Target.ActiveDetails. Each restore runs the base restore first, then writes saved values
 * onto whichever active details match a stored ID.
 */
using CYVIVO.APS.Common.Schedulings;
using System.Collections.Generic;

namespace CYVIVO.APS.Simulations
{
    public class TaskEfficiencySnapshot : TaskDataSnapshot
    {
        public Dictionary<string, EffValue> OldEff { get; } = new Dictionary<string, EffValue>();
        public Dictionary<string, EffValue> NewEff { get; } = new Dictionary<string, EffValue>();

        public override void SaveOldValues()
        {
            base.SaveOldValues();
            // Dictionary.Add throws on an ID already present, and the dictionary is not cleared
            // first, so each snapshot expects one save call per side.
            foreach (var d in Target.ActiveDetails)
                OldEff.Add(d.ID, new EffValue { Eff = d.Eff, OperateType = d.OperateType });
        }

        public override void SaveNewValues()
        {
            base.SaveNewValues();
            foreach (var d in Target.ActiveDetails)
                NewEff.Add(d.ID, new EffValue { Eff = d.Eff, OperateType = d.OperateType });
        }

        public override void ToNewValues()
        {
            base.ToNewValues();
            foreach (var d in Target.ActiveDetails)
            {
                EffValue val;
                // An active detail whose ID was not saved keeps its current Eff and operate type.
                if (NewEff.TryGetValue(d.ID, out val))
                {
                    d.Eff = val.Eff;
                    d.OperateType = val.OperateType;
                }
            }
        }

        public override void ToOldValues()
        {
            base.ToOldValues();
            foreach (var d in Target.ActiveDetails)
            {
                EffValue val;
                if (OldEff.TryGetValue(d.ID, out val))
                {
                    d.Eff = val.Eff;
                    d.OperateType = val.OperateType;
                }
            }
        }
    }

    /// <summary>
    /// Value pair stored per detail ID.
    /// </summary>
    public class EffValue
    {
        public double Eff { get; set; }
        public DBOperateType OperateType { get; set; }
    }
}
