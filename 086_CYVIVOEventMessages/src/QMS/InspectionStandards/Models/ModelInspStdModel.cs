/*
 * Result row of GetIsModelInspStdExist: a model and a flag saying whether a standard exists.
 */
using System;

namespace CYVIVO.EventMessages.QMS.InspectionStandards.Models
{
    [Serializable]
    public class ModelInspStdModel
    {
        /// <summary>
        /// 型号
        /// </summary>
        public string Model { get; set; }

        /// <summary>
        /// 是否存在
        /// </summary>
        public bool IsExist { get; set; }
    }
}
