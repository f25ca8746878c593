/*
 * Plain data holder that pairs a facility id with its SAM, priority, strategy and fixed-duration
 * flag.
 */
namespace CYVIVO.APS.Common.Facilitys
{
    public class FacilityFlag
    {
        public double FacilityID { get; set; }

        public double SAM { get; set; }

        public string Priority { get; set; }

        public string ResStrategy { get; set; }

        public bool IsFixDuration { get; set; }        
    }
}
