/*
 * Response shape with an integer return state, a message, a record count and a timestamp kept as a
 * string.
 */
using Newtonsoft.Json;

namespace CYVIVO.ERPInterface.K3.Data
{
    public  class HttpPostInfo
    {
        public int returnState { get; set; }
        public string message { get; set; }
        public int count { get; set; }
        public string timeStamp { get; set; }
    }
}
