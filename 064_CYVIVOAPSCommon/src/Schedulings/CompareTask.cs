/*
 * Plain holder of five settable string values with no behavior; nothing here reads or compares
 * them.
 */
namespace CYVIVO.APS.Common.Schedulings
{
    public class CompareTask
    {
        public string ItemCode { get; set; }

        public string TechParamCategory { get; set; }

        public string SubResourceBarCode { get; set; }
        public string ItemExtPropName { get; set; }
        public string MouldBarCode { get; set; }
    }
}
