/*
 * Message request addressed to a list of open_ids, with a message type string and a Content that
 * holds the text body.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace CYVIVO.ERPInterface.K3.Data
{
    [Serializable]
    public class BatchSend
    {
        public List<string> open_ids { get; set; } = new List<string>();
        public string msg_type { get; set; }
        public Content content { get; set; }
    }

    public class Content
    {
        public string text { get; set; }
    }
}
