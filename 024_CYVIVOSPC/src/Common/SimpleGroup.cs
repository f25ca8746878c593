/*
 * Describes one sample subgroup for a control chart: its measured values, the raw source rows, a
 * name, a sampling time and optional capability indices.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using CYVIVO.ControlChart.SpcUtils;
using CYVIVO.Domain;
using System;
using System.Collections.Generic;

namespace CYVIVO.SPC.Common
{
    [Serializable]
    public class SimpleGroup : DataPoint
    {
        /// <summary>
        /// Derived from Datas, so three values give 3, and 0 when Datas has been set to null.
        /// </summary>
        public int GroupSize
        {
            get
            {
                return Datas != null ? Datas.Count : 0;
            }
        }
        public List<double> Datas { get; set; } = new List<double>();

        public List<Dictionary<object, object>> Source { get; set; }
        public string GroupName { get; set; }
        public DateTime? SamplingTime { get; set; }
        public double? Cpk { get; set; }
        public double? Cp { get; set; }

    }
}
