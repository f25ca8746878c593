namespace CYVIVO.Warehouses
{
    public class OnhandOutput 
    {
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode { get; set; }

        /// <summary>
        /// 品名
        /// </summary>
        public string ItemName { get; set; }

        /// <summary>
        /// 物料英文名称
        /// </summary>
        public string EnName { get; set; }

        /// <summary>
        /// 规格
        /// </summary>
        public string Volume
        {
            // Null when any of the three dimensions is missing, so callers never see a partial
            // size text.
            get
            {
                if (Length == null || Width == null || Height == null)
                {
                    return null;
                }
                else
                {
                    // Decimals keep their scale when concatenated, e.g. 1.50, 2 and 3.0 give
                    // "1.50*2*3.0".
                    return Length + "*" + Width + "*" + Height;
                }
            }
        }

        /// <summary>
        /// Write-only from outside; the dimensions are exposed only through the combined Volume
        /// text.
        /// </summary>
        public decimal? Length { private get; set; }

        public decimal? Width { private get; set; }

        public decimal? Height { private get; set; }

        /// <summary>
        /// 重量
        /// </summary>
        public decimal? Weight { get; set; }

        /// <summary>
        /// 规格型号
        /// </summary>
        public string ItemSpecificationModel { get; set; }

        /// <summary>
        /// 库位编码
        /// </summary>
        public string LocationCode { get; set; }

        /// <summary>
        /// 库位名字
        /// </summary>
        public string LocationName { get; set; }

        /// <summary>
        /// 在库数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 可用量
        /// </summary>
        public decimal AvailableQty { get; set; }
    }
}
