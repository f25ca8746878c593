/*
 * Shape of the SCADA service's JSON reply: a status flag, a message and a list of tag readings.
 */
using System.Collections.Generic;

namespace CYVIVO.MES.ProductBatchRecipes
{
    public class ScadaApiResponse
    {
        public bool Status { get; set; }
        public string Message { get; set; }

        public List<ViewProductBatchRecipe> TagList { get; set; }
    }
}
