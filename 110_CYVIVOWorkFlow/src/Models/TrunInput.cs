using CYVIVO.Common.WorkFlow.Models;

namespace CYVIVO.WorkFlow.Models
{
    /// <summary>
    /// Request to hand a task over to another person, identified by name and id, with a reason.
    /// </summary>
    public class TrunInput : TriggerModel
    {
        /// <summary>
        /// Gets or sets the trun to people.
        /// </summary>
        /// <value>
        /// The trun to people.
        /// </value>
        public string TrunToPeople { get; set; }

        /// <summary>
        /// Gets or sets the trun to people identifier.
        /// </summary>
        /// <value>
        /// The trun to people identifier.
        /// </value>
        public double TrunToPeopleId { get; set; }

        /// <summary>
        /// Gets or sets the reason.
        /// </summary>
        /// <value>
        /// The reason.
        /// </value>
        public string Reason { get; set; }
    }
}
