/*
 * Bundles one collection request: the main barcode, the result (Pass by default), the process
 * state (Finish by default), optional packing data and the recorded defects. Clone gives each copy
 * its own barcode and defect list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.MES.WIP.Products;

namespace CYVIVO.MES.WIP
{
    /// <summary>
    /// 采集数据：主条码、采集结果、工序状态与登记的缺陷
    /// </summary>
    [Serializable]
    public class CollectData
    {
        /// <summary>
        /// 采集的主条码
        /// </summary>
        public CollectBarcode CollectBarcode { get; set; }

        /// <summary>
        /// 采集结果
        /// </summary>
        public ResultType Result { get; set; } = ResultType.Pass;

        /// <summary>
        /// 工序状态
        /// </summary>
        public WipProductProcessState State { get; set; } = WipProductProcessState.Finish;

        /// <summary>
        /// 包装采集的数据（包装工序）
        /// </summary>
        public PackingData PackingData { get; set; }

        /// <summary>
        /// Defects is created lazily; until it is first read, _defects may stay null, and Clone
        /// keeps that null.
        /// </summary>
        private List<DefectData> _defects;
        /// <summary>
        /// 缺陷
        /// </summary>
        public List<DefectData> Defects
        {
            get { return _defects ?? (_defects = new List<DefectData>()); }
            set { _defects = value; }
        }

        /// <summary>
        /// 复制一份（条码与缺陷列表各自复制），用于逐个条码采集
        /// </summary>
        public CollectData Clone()
        {
            // MemberwiseClone copies every field shallowly, so PackingData and its queue stay
            // shared between the original and the clone. Only the barcode and the defect list are
            // replaced below.
            var clone = (CollectData)this.MemberwiseClone();
            // The new barcode gets Code and Type only, so the clone's barcode starts with an empty
            // Context.
            if (this.CollectBarcode != null)
                clone.CollectBarcode = new CollectBarcode(this.CollectBarcode.Code, this.CollectBarcode.Type);
            // Each DefectData is copied field by field, so editing a defect on the clone leaves
            // the original's defects unchanged.
            clone._defects = _defects?.Select(d => new DefectData
            {
                DefectId = d.DefectId,
                DefectName = d.DefectName,
                CategoryId = d.CategoryId,
                CategoryName = d.CategoryName,
                Qty = d.Qty,
                Location = d.Location,
                Remark = d.Remark
            }).ToList();
            return clone;
        }
    }
}
