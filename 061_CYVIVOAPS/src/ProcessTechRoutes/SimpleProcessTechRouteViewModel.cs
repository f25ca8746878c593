using System;

namespace CYVIVO.APS.ProcessTechRoutes
{
    /// <summary>
    /// 简单工艺路线视图
    /// </summary>
    [Serializable]
    public class SimpleProcessTechRouteViewModel
    {
        /// <summary>
		/// Id
		/// </summary>
        public double Id {get; set;}

        /// <summary>
		/// 编码
		/// </summary>
        public string Code {get; set;}

        /// <summary>
		/// 名称
		/// </summary>
        public string Name {get; set;}
    }
}
