/*
 * Serializable carrier of an item's numeric id, code and name, without behavior.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Services;

namespace CYVIVO.MES.WIP.ApiModels
{
    [Serializable]
    public class ItemData
    {
        public double ItemId { get; set; }
        public string ItemCode { get; set; }
        public string ItemName { get; set; }
    }
}
