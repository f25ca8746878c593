/*
 * Serializable API transfer shapes for IQC inspection bills: a list wrapper, a bill that adds
 * sample details to the shared InspBillInfo, and separate reel and sample records. The reel and
 * sample records each carry a PersistenceStatus, so every row states its own persistence state
 * alongside its data.
 */
using System;
using System.Collections.Generic;
using CYVIVO.Domain;
using CYVIVO.QMS.ApiModel;

namespace CYVIVO.IQC.IqcBills.ApiModel
{
    [Serializable]
    public class IqcInspBillInfoList : InfoList
    {
        public List<IqcInspBillInfo> InspBillList { get; set; }
    }

    [Serializable]
    public class IqcInspBillInfo : InspBillInfo
    {
        public List<IqcSampleInfo> SampleDetailList { get; set; }
    }

    [Serializable]
    public class IqcReelIDInfo
    {
        /// <summary>
        /// Id is nullable, so a reel can be sent without an id.
        /// </summary>
        public double? Id { get; set; }

        public string ReelID { get; set; }

        public decimal? Qty { get; set; }

        public bool? IsSerialNumber { get; set; }

        public PersistenceStatus PersistenceStatus { get; set; }
    }

    [Serializable]
    public class IqcSampleInfo
    {
        /// <summary>
        /// Id is nullable here as well, unlike IsBrokenInsp and InspectionResult, which always
        /// carry a value.
        /// </summary>
        public double? Id { get; set; }

        public string SN { get; set; }

        public string DetailIDs { get; set; }

        public string DetailNames { get; set; }

        public CYVIVO.Common.InspectionResult InspectionResult { get; set; }

        public bool IsBrokenInsp { get; set; }

        public PersistenceStatus PersistenceStatus { get; set; }
    }
}
