/*
 * A response envelope with a status flag, a message and a list of RecipeRecordItem. Each item's
 * four string fields line up with the four properties of RecipeRecordViewModel.
 */
using System.Collections.Generic;

namespace CYVIVO.MES.AdhesiveScadaHis
{
    public class RecipeRecordResponse
    {
        public bool Status { get; set; }
        public string Message { get; set; }
        public List<RecipeRecordItem> Data { get; set; }
    }

    public class RecipeRecordItem
    {
        public string device_name { get; set; }
        public string assetCode { get; set; }
        public string startTime { get; set; }
        public string warn { get; set; }
    }
}
