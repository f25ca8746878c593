/*
 * Internal holder of three string values, with no logic of its own.
 */
namespace CYVIVO.WMS.Receipt.Pickup.Jobs
{
    internal class SaveItemParam
    {
        public string F_evtatro_pmcremark { get; set; }
        public string F_evtatro_pmcUpdatedate { get; set; }
        public string FMATERIALID { get; set; }
    }
}
