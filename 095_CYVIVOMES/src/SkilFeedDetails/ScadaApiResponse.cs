/*
 * Shapes the JSON reply of the SCADA feed-detail endpoint is deserialized into: a success flag, a
 * message, and a list of result rows. SkilFeedDetailController reads Status and Message to decide
 * whether to fail, then copies each ResultItem field onto its view model.
 */
using System;
using System.Collections.Generic;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.SkilFeedDetails
{
    public class ScadaApiResponse
    {
        public Boolean Status { get; set; }
        public String Message { get; set; }
        /// <summary>
        /// Stays null when the reply has no Result key.
        /// </summary>
        public List<ResultItem> Result { get; set; }
    }
    public class ResultItem
    {
        public String assetCode { get; set; }
        public String workOrder { get; set; }
        /// <summary>
        /// The only non-string field. The JSON value must parse as a date, and a missing key leaves
        /// DateTime.MinValue.
        /// </summary>
        public DateTime startTime { get; set; }
        public String comPro1 { get; set; }
        public String comPro1_Act { get; set; }
        public String comPro2 { get; set; }
        public String comPro2_Act { get; set; }
        public String comPro3 { get; set; }
        public String comPro3_Act { get; set; }
        public String comPro4 { get; set; }
        public String comPro4_Act { get; set; }
        public String comPro7 { get; set; }
        public String comPro7_Act { get; set; }
        public String comPro8 { get; set; }
        public String comPro8_Act { get; set; }
        public String total { get; set; }
        public String ActualFeed1 { get; set; }
        public String ActualFeed2 { get; set; }
        public String ActualFeed3 { get; set; }
        public String ActualFeed4 { get; set; }
        public String ActualFeed7 { get; set; }
        public String ActualFeed8 { get; set; }
    }
}
