/*
 * ASN header for serial-number inbound storage, with its detail lines.
 */
using CYVIVO.Domain;
using System.Collections.Generic;

namespace CYVIVO.WMS.Receipt.Interfaces.ApiModels
{
    public class SnInstorageAsnModel
    {
        public double Id { get; set; }

        public string AsnNo { get; set; }

        public string OrderType { get; set; }

        public bool NeedAudit { get; set; }

        /// <summary>
        /// No initializer, so it is null until assigned.
        /// </summary>
        public List<SnInstorageRetModel> Details { get; set; }

    }
}
