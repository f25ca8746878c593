    /*
     * Returns fixed conversion factors for three unit types, building a new dictionary on every
     * call.
     */
    using CYVIVO.APS.Common.AdvancePlans;
    using System.Collections.Generic;

    namespace CYVIVO.APS.AdvancePlan.Simulations
    {
        public class StandarUnitPool
        {
            public Dictionary<UnitTypes, double> GetUnitStandarValue(UnitTypes ut, double processTechTypeId, double standarSam)
            {
                // Since a fresh dictionary is returned each time, callers can change it without
                // affecting later calls.
                Dictionary<UnitTypes, double> EqpData = new Dictionary<UnitTypes, double>();
                EqpData[UnitTypes.PCE] = 1.2;
                EqpData[UnitTypes.KPC] = 1.5;
                EqpData[UnitTypes.EQP] = 1;
                return EqpData;
            }
        }
    }
