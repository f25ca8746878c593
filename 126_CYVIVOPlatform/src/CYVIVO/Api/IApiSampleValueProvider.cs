namespace CYVIVO.Api
{
    /// <summary>
    /// API 返回值的示例值提供者
    /// </summary>
    public interface IApiSampleValueProvider
    {
        /// <summary>示例值</summary>
        object GetValue();
    }
}
