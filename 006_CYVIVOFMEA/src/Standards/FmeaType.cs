/*
 * Lists the three FMEA kinds; the MSR member is labelled FMEA-MSR, not its bare name.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.FMEA.Standards
{
    public enum FmeaType
    {
        [Label("DFMEA")]
        DFMEA,
        [Label("PFMEA")]
        PFMEA,
        [Label("FMEA-MSR")]
        MSR
    }
}
