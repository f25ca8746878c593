namespace CYVIVO.EventMessages.QMS.MoveCollectCheckLawnDetails
{
    /// <summary>
    /// 草丝检验标识实体
    /// </summary>
    public class DefalitCheckLawnDetailInterface : ICheckLawnDetailInterface
    {
        /// <summary>
        /// 是否过了保质期
        /// </summary>
        /// <param name="labelSn">标签中的Sn</param>
        /// <returns></returns>
        public bool IsPastValidation(string labelSn)
        {
            // Treats every label as within its validity period.
            return false;
        }
    }
}
