/*
 * Holds an event schedule id paired with a user id, both typed as double.
 */
namespace CYVIVO.APS.Scheduling.EventWorkOrderSchedules
{
    public class EventWorkOrderScheduleUserData
    {
        public double EventScheduleId { get; set; }
        public double UserId { get; set; }
    }
}
