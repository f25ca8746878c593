/*
 * Serializable payload describing a flow-instance cancellation: the instance, the canceller, the
 * reason and the source document.
 */
using System;

namespace CYVIVO.WorkFlow.WorkFlowInstances {

    [Serializable]
    public class CancelFlowInstanceEvent {

        public double FlowInstanceId { get; set; }


        public double CancelerId { get; set; }

   
        public string CancelReason { get; set; }



        public string SourceType { get; set; }


        public string SourceId { get; set; }

    }
}
