namespace CYVIVO.Mda
{
    /// <summary>
    /// 元数据更新过程的日志输出
    /// </summary>
    /// <param name="message">日志内容</param>
    /// <param name="isError">是否为错误</param>
    public delegate void UpdateLogger(string message, bool isError);
}
