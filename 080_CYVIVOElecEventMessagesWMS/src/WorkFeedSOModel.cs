/*
 * Plain data holders: a model with Id, No and a list of details, each carrying its own Id and
 * SourceNo.
 */
using CYVIVO.EventMessages;
using System.Collections.Generic;

namespace CYVIVO.Elec.EventMessages.WMS
{
    public class WorkFeedSOModel
    {
        public double Id { get; set; }
        public string No { get; set; }
        /// <summary>
        /// Starts null until a caller assigns a list.
        /// </summary>
        public List<WorkFeedSODetail> WorkFeedSODetails { get; set; }
    }
    public class WorkFeedSODetail
    {
        public double Id { get; set; }
        public string SourceNo { get; set; }
        
    }
}
