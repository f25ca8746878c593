/*
 * Shapes a batch lookup by mobile number. The request lists mobiles, and the response wraps a
 * code, a message and a loosely typed data dictionary.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace CYVIVO.ERPInterface.K3.Data
{
    [Serializable]
    public class BatchGetIdParam
    {
        public List<string> mobiles { get; set; } = new List<string>();
    }

    public class UserStatus
    {
        public bool is_activated { get; set; }
        public bool is_exited { get; set; }
        public bool is_frozen { get; set; }
        public bool is_resigned { get; set; }
        public bool is_unjoin { get; set; }
    }

    public class User
    {
        public string mobile { get; set; }
        public UserStatus status { get; set; }
        public string user_id { get; set; }
    }

    public class BatchGetIdRes
    {
        public int code { get; set; }
        /// <summary>
        /// The dictionary is untyped, so each value arrives as object and the caller must cast or
        /// re-deserialize it.
        /// </summary>
        public Dictionary<string, object> data { get; set; }
        public string msg { get; set; }
    }
}
