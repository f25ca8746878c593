/*
 * Trace that DoUpload fills for each operation: the serialized parameter object, the parsed reply
 * (null when sending failed), and the local send and reply times.
 */
using CYVIVO.Domain;
namespace CYVIVO.ERPInterface.Request.KindeeTrancefer
{
    public class OperationRequest
    {
        public string RequestString { get; set; }
        public EventMessages.ErpUpdaLoad.Data.ErpResult Result { get; set; }
        public System.DateTime RequestTime { get; set; }
        public System.DateTime ResponseTime { get; set; }
    }
}
