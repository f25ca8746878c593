/*
 * Response shape carrying a single oaflow_url string.
 */
using Microsoft.Win32.SafeHandles;
using Newtonsoft.Json;

namespace CYVIVO.ERPInterface.K3.Data
{
    public  class OACreateFlowRes
    {
        public string oaflow_url { get; set; }
    }
}
