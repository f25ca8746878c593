/*
 * Serializable shapes for a material requisition and for a result record. An
 * ErpMateriaRquisitionList header owns detail rows, and each detail row owns serial-number rows
 * and finer line rows. Every child repeats its parent's SCUX_SOURCE_NUM, and the lower rows also
 * repeat SCUX_SOURCE_LINE, so each row still carries its parent's keys outside the nesting.
 * RequestResult holds the status, numbers, flag and error text of a reply.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.EMS.WMS.EmsUploads
{
    //领料单
    [Serializable]
    public class ErpMateriaRquisitionList
    {
        public string SCUX_SOURCE_NUM { get; set; }
        public double TRANSACTION_TYPE_ID { get; set; }
        public int ORGANIZATION_ID { get; set; }
        public string STATUS { get; set; }
        public string DEPARTMENT_CODE { get; set; }
        public string TEAM_CODE { get; set; }
        /// <summary>
        /// PRODUCT_DATE and NEED_BY_DATE are non-nullable, so an unset value is DateTime.MinValue
        /// rather than null. The REQ_DATE to MANAGED_DATE fields below are nullable instead.
        /// </summary>
        public DateTime PRODUCT_DATE { get; set; }
        public DateTime NEED_BY_DATE { get; set; }
        public string SOURCE_SUBINV_CODE { get; set; }
        public string DESTINATION_SUBINV_CODE { get; set; }
        public string REQ_USER_CODE { get; set; }
        public string APPROVED_USER_CODE { get; set; }
        public string RECEIVED_USER_CODE { get; set; }
        public string MANAGED_USER_CODE { get; set; }
        public string MES_USER_CODE { get; set; }
        /// <summary>
        /// Nullable, so a missing id can be told apart from an id of zero.
        /// </summary>
        public double? DISPOSITION_ID { get; set; }
        public DateTime? REQ_DATE { get; set; }
        public DateTime? APPROVED_DATE { get; set; }
        public DateTime? RECEIVED_DATE { get; set; }
        public DateTime? MANAGED_DATE { get; set; }
        public string LOT_NUMBER { get; set; }
        public string PARENT_LOT_NUMBER { get; set; }
        public string SUSSEST_TEAM { get; set; }
        public string SOURCE_CODE { get; set; }
        public string REC_SOURCE { get; set; }
        /// <summary>
        /// No constructor creates this list, so it stays null until assigned, unlike the two lists
        /// on a detail.
        /// </summary>
        public List<MateriaRquisitionInfoDetail> MateriaRquisitionInfoDetailList { get; set; }
    }


    [Serializable]
    public class MateriaRquisitionInfoDetail
    {
        /// <summary>
        /// Both child lists are created up front, so callers can add seq and line rows to a new
        /// detail without a null check. Assigning null to either property afterwards still leaves
        /// it null.
        /// </summary>
        public MateriaRquisitionInfoDetail()
        {
            this.MateriaRquisitionInfoSeqList = new List<MateriaRquisitionInfoSeq>();
            this.LineList = new List<MaterialRequisitionInfoDetailLine>();
        }
        public string SCUX_SOURCE_NUM { get; set; }
        /// <summary>
        /// Together with SCUX_SOURCE_NUM, this identifies one detail row, and the seq and line rows
        /// copy the same pair.
        /// </summary>
        public double SCUX_SOURCE_LINE { get; set; }
        public string ITEM_NUMBER { get; set; }
        public string UOM { get; set; }
        public double REQ_QUANTITY { get; set; }
        public double ACTUAL_QUANTITY { get; set; }
        public double? SOURCE_LOTAR_ID { get; set; }
        public string COMMENT_TEXT { get; set; }
        public double? DESTINATION_LOTAR_ID { get; set; }
        public List<MateriaRquisitionInfoSeq> MateriaRquisitionInfoSeqList { get; set; }
        public List<MaterialRequisitionInfoDetailLine> LineList { get; set; }
    }

    [Serializable]
    public class MateriaRquisitionInfoSeq
    {
        public string SCUX_SOURCE_NUM { get; set; }
        public double SCUX_SOURCE_LINE { get; set; }
        public string SN_NUMBER_FM { get; set; }
    }

    public class MaterialRequisitionInfoDetailLine
    {
        public string SCUX_SOURCE_NUM { get; set; }
        public double SCUX_SOURCE_LINE { get; set; }
        /// <summary>
        /// Numbers a line within the detail that is identified by the source number and source line
        /// above.
        /// </summary>
        public double SCUX_DETAIL_NUM { get; set; }
        public double REQ_QUANTITY { get; set; }
        public double ACTUAL_QUANTITY { get; set; }
        public string MES_TASK { get; set; }
        public string SAW_FILE { get; set; }
    }


    [Serializable]
    public class RequestResult
    {
        /// <summary>
        /// Every reply field is a string, including the status and the flag, so callers compare
        /// text values.
        /// </summary>
        public string XV_RETURN_STATUS { get; set; }
        public string SOURCE_NUM { get; set; }
        public string TRX_NUMBER { get; set; }
        public string POST_INV_TRX_FLAG { get; set; }
        public string ERROR_MESSAGE { get; set; }
    }
}
