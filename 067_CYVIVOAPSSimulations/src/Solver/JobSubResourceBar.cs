namespace CYVIVO.APS.Simulations.Solver
{
    /// <summary>
    /// 子資源條碼資訊
    /// </summary>
    public class JobSubResourceBar
    {
        /// <summary>
        /// 子資源類型編號
        /// </summary>
        public double SubResourceTypeId { get; set; }

        /// <summary>
        /// 子資源編號
        /// </summary>
        public double SubResourceId { get; set; }

        /// <summary>
        /// 子資源條碼編號
        /// </summary>
        public double SubResourceBarId { get; set; }

        /// <summary>
        /// 指定使用之子資源編號
        /// </summary>
        public double Priority { get; set; }
    }
}
