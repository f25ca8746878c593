/*
 * Records one exchange's request and response text and times, a result object, codes and two
 * flags: IsSuccess starts true and RequestState starts false.
 */
using System;

namespace CYVIVO.ERPInterface.Common.Datas
{
    [Serializable]
    public class SapResult
    {
        public string Message { get; set; }
        public string RequestStr { get; set; }
        public string ResponseStr { get; set; }
        public DateTime RequestDate { get; set; }
        public DateTime ResponseDate { get; set; }
        public bool IsSuccess { get; set; } = true;

        public object Result { get; set; }

        public string ResponseCode { get; set; }

        public string ResponseNo { get; set; }

        public bool RequestState { get; set; }
    }
}
