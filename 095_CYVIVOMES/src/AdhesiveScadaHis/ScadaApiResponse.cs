/*
 * A response envelope for SCADA history data: a status flag, a message and a list of ResultItem
 * rows. Each row holds a DateTime sample time plus 46 string readings. These are ten numbered _up
 * and ten _down temperatures, ten _up and ten _down speeds, Speed_device, Line_Status, Warn, two
 * Da_Juan values and Update_Time.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.MES.AdhesiveScadaHis
{
    public class ScadaApiResponse
    {
        public bool Status { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// Data stays null until it is assigned. Nothing in this class ties a true Status to a
        /// non-empty list.
        /// </summary>
        public List<ResultItem> Data { get; set; }
    }

    public class ResultItem
    {
        /// <summary>
        /// Time is the only typed value. Update_Time at the end is a string, so the two can differ
        /// in format, and nothing here compares them.
        /// </summary>
        public DateTime Time { get; set; }
        /// <summary>
        /// The numbers are zero-padded from 01 to 10, so Temp_10_up sorts after Temp_09_up by name.
        /// Empty or non-numeric text is accepted as it is.
        /// </summary>
        public string Temp_01_up { get; set; }
        public string Temp_02_up { get; set; }
        public string Temp_03_up { get; set; }
        public string Temp_04_up { get; set; }
        public string Temp_05_up { get; set; }
        public string Temp_06_up { get; set; }
        public string Temp_07_up { get; set; }
        public string Temp_08_up { get; set; }
        public string Temp_09_up { get; set; }
        public string Temp_10_up { get; set; }
        public string Temp_01_down { get; set; }
        public string Temp_02_down { get; set; }
        public string Temp_03_down { get; set; }
        public string Temp_04_down { get; set; }
        public string Temp_05_down { get; set; }
        public string Temp_06_down { get; set; }
        public string Temp_07_down { get; set; }
        public string Temp_08_down { get; set; }
        public string Temp_09_down { get; set; }
        public string Temp_10_down { get; set; }
        public string Speed_01_up { get; set; }
        public string Speed_02_up { get; set; }
        public string Speed_03_up { get; set; }
        public string Speed_04_up { get; set; }
        public string Speed_05_up { get; set; }
        public string Speed_06_up { get; set; }
        public string Speed_07_up { get; set; }
        public string Speed_08_up { get; set; }
        public string Speed_09_up { get; set; }
        public string Speed_10_up { get; set; }
        public string Speed_01_down { get; set; }
        public string Speed_02_down { get; set; }
        public string Speed_03_down { get; set; }
        public string Speed_04_down { get; set; }
        public string Speed_05_down { get; set; }
        public string Speed_06_down { get; set; }
        public string Speed_07_down { get; set; }
        public string Speed_08_down { get; set; }
        public string Speed_09_down { get; set; }
        public string Speed_10_down { get; set; }
        /// <summary>
        /// Line_Status and Update_Time share names with LasihisDataViewModel properties, and Warn
        /// shares its name with a RecipeRecordViewModel property. All of them are strings on both
        /// sides, so copying a value needs no conversion.
        /// </summary>
        public string Speed_device { get; set; }
        public string Line_Status { get; set; }
        public string Warn { get; set; }
        public string Da_Juan1 { get; set; }
        public string Da_Juan2 { get; set; }
        public string Update_Time { get; set; }
    }
}
