namespace CYVIVO.APS.CriticalEvents.Models
{
    /// <summary>
    /// 模型点对象。
    /// </summary>
    public struct ProcessPoint
    {
        /// <summary>
        /// 创建模型点。
        /// </summary>
        /// <param name="x">横坐标。</param>
        /// <param name="y">纵坐标。</param>
        public ProcessPoint(double x, double y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// 获取或设置横坐标。
        /// </summary>
        public double X { get; set; }
        /// <summary>
        /// 获取或设置纵坐标。
        /// </summary>
        public double Y { get; set; }

        /// <summary>
        /// 获取点对象的信息。
        /// </summary>
        /// <returns>点对象的信息。</returns>
        public override string ToString()
        {
            // Writes "X,Y". ProcessRuleModel.Deserialize splits on ',', so a culture that writes a
            // comma as the decimal separator would break the round trip.
            return "{0},{1}".FormatArgs(X, Y);
        }
    }
}
