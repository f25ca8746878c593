/*
 * Mutable value type that holds a route point's X and Y in pixels. ToString writes the two values
 * through the format "{0},{1}".
 */
namespace CYVIVO.APS.ProcessTechRoutes
{
    /// <summary>
    /// 路线点结构体
    /// </summary>
    public struct ProcessPoint
    {
        public ProcessPoint(double x, double y)
        {
            X = x;
            Y = y;
        }
        /// <summary>
        /// 点的水平坐标，以像素为单位。
        /// </summary>
        public double X { get; set; }

        /// <summary>
        /// 路线点的垂直坐标，以像素为单位。
        /// </summary>
        public double Y { get; set; }

        public override string ToString()
        {
            return "{0},{1}".FormatArgs(X, Y);
        }
    }

}
