namespace CYVIVO.APS.Simulations.EventFollows
{
    /// <summary>
    /// One owner of one event schedule, as returned by the owner query.
    /// </summary>
    public class EventFollowData
    {
        /// <summary>
        /// EventScheduleId
        /// </summary>
        public double EventScheduleId { get; set; }

        /// <summary>
        /// UserId
        /// </summary>
        public double UserId { get; set; }

        /// <summary>
        /// UserCode
        /// </summary>
        public string UserCode { get; set; }

        /// <summary>
        /// UserName
        /// </summary>
        public string UserName { get; set; }
    }
}
