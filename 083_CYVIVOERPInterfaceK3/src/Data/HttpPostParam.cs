/*
 * Request body holding a count, a begin timestamp and a list of type items. count and
 * beginTimeStamp are public fields, which Newtonsoft.Json serializes but System.Text.Json skips
 * unless field support is on.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace CYVIVO.ERPInterface.K3.Data
{
    public class HttpPostParam
    {
        public int count; 
        public List<ReturnorgTypeItem> returnorgType { get; set; }
        public string beginTimeStamp;
    }

    public class ReturnorgTypeItem
    {
        public string type { get; set; }
    }
}
