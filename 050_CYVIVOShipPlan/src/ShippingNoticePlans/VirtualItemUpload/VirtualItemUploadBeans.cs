/*
 * Gives the JSON returned by the ERP upload calls a shape that Newtonsoft can deserialize into:
 * ErpResponse wraps Result, which holds ResponseStatus and the returned rows. The upload steps
 * read IsSuccess and the first SuccessEntitys entry, taking its Id and FEntity entry ids, while
 * UploadContext joins each Error's Message into its error text.
 */
using CYVIVO.Domain;

namespace CYVIVO.ShipPlan.ShippingNoticePlans.VirtualItemUpload
{
    public class ErpResponse
    {
        public Result Result { get; set; }
    }

    public class Result
    {
        public Responsestatus ResponseStatus { get; set; }
        /// <summary>
        /// 上传时要求回传的字段（NeedReturnFields），每个单据一行
        /// </summary>
        public System.Collections.Generic.List<NeedReturnRow> NeedReturnData { get; set; }
    }

    /// <summary>
    /// 回传的一行：MOM 单据 Id 与 ERP 单据 FID
    /// </summary>
    public class NeedReturnRow
    {
        public double F_evtatro_MOMSJID { get; set; }
        public string FID { get; set; }
    }

    public class Responsestatus
    {
        public int ErrorCode { get; set; }
        public bool IsSuccess { get; set; }
        public Error[] Errors { get; set; }
        public SuccessEntity[] SuccessEntitys { get; set; }
        public object[] SuccessMessages { get; set; }
        public int MsgCode { get; set; }
    }

    public class Error
    {
        public object FieldName { get; set; }
        public string Message { get; set; }
        public int DIndex { get; set; }
    }

    public class SuccessEntity
    {
        public string Id { get; set; }
        public string Number { get; set; }
        public int DIndex { get; set; }
        public Entryids EntryIds { get; set; }
    }

    public class Entryids
    {
        /// <summary>
        /// These are the entry ids of the created document; the steps join them with commas and
        /// store them as UploadEntryId.
        /// </summary>
        public string[] FEntity { get; set; }
    }
}
