namespace CYVIVO.ObjectModel.Attrs
{
    /// <summary>
    /// 标记可在版本间比较的指标属性；IsBigBetter 为 true 表示值越大越好，false 表示越小越好
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class KPICompareAttribute : System.Attribute
    {
        public KPICompareAttribute(bool isBigBetter)
        {
            this.IsBigBetter = isBigBetter;
        }

        /// <summary>
        /// 值越大越好
        /// </summary>
        public bool IsBigBetter { get; }
    }
}
