/*
 * Extends the ERP upload parameter with two field-name lists: two fields to return after upload
 * and six fields to update. Both lists are preset, and callers can replace either one.
 */
using System.Collections.Generic;

namespace CYVIVO.WMS.Receipt.Pickup.Models
{
    /// <summary>
    /// 送货计划上传ERP参数
    /// </summary>
    public class PickupPlanUploadParam<T> : CYVIVO.EventMessages.ErpUpdaLoad.Data.UpLoadParam<T>
    {
        /// <summary>
        /// 需要返回的字段
        /// </summary>
        public List<string> NeedReturnFields { get; set; } = new List<string>() { "F_evtatro_MOMSJID" ,"FID" };

        /// <summary>
        /// 需要更新的字段
        /// </summary>
        public List<string> NeedUpDateFields
        {
            get; set;
        } = new List<string>()
        {
            "F_evtatro_shsl","F_evtatro_shrq","F_evtatro_dhrq","F_evtatro_wlbm","F_evtatro_yssl","F_evtatro_MOMSJID"
        };

        /// <summary>
        /// The Data argument is passed straight to the UpLoadParam base constructor.
        /// </summary>
        public PickupPlanUploadParam(T Data) : base(Data)
        {
        }
    }

    
}
