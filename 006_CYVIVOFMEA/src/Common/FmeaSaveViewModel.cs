/*
 * Serializable payloads for saving an FMEA. The base carries the feature text and the ids of the
 * range plan and the main element. Each subclass adds the element list for its kind of FMEA, and
 * the MSR one also adds a feature list.
 */
using System;
using System.Collections.Generic;
using CYVIVO.FMEA.DesignFmea;
using CYVIVO.FMEA.ProcessFmea;
using CYVIVO.FMEA.MsrFmea;
using CYVIVO.Domain;

namespace CYVIVO.FMEA.Common
{
    [Serializable]
    public class FmeaSaveViewModel
    {
        public string FmeaFeature { get; set; }
        public double FmeaRangePlanId { get; set; }

        public double MainFmeaElementId { get; set; }
    }

    [Serializable]
    public class DesignFmeaSaveViewModel:FmeaSaveViewModel
    {
        /// <summary>
        /// Design elements arrive as an EntityList, while the process and MSR payloads below use a
        /// plain List.
        /// </summary>
        public EntityList<DesignFmeaElement> FmeaElementList { get; set; }
    }

    [Serializable]
    public class ProcessFmeaSaveViewModel : FmeaSaveViewModel
    {
        public List<ProcessFmeaElement> FmeaElementList { get; set; }
    }

    [Serializable]
    public class MsrFmeaSaveViewModel : FmeaSaveViewModel
    {
        public List<MsrFmeaElement> FmeaElementList { get; set; }
        public List<MsrFmeaFeature> FmeaFeatureList { get; set; }
    }
}
