using CYVIVO.ObjectModel;

namespace CYVIVO.Common.Import
{
    /// <summary>
    ///   导入消息类型：读取、保存的成功与失败。
    /// </summary>
    public enum ImportMessageType
    {
        /// <summary>
        ///   读取成功。
        /// </summary>
        [Label("读取成功")] LoadSucess = 0,
        /// <summary>
        ///   读取失败。
        /// </summary>
        [Label("读取失败")] LoadFail = 1,
        /// <summary>
        ///   保存成功。
        /// </summary>
        [Label("保存成功")] SaveSucess = 2,
        /// <summary>
        ///   保存失败。
        /// </summary>
        [Label("保存失败")] SaveFail = 3,

        /// <summary>同 LoadSucess（读取成功的提示）</summary>
        Information = LoadSucess,
        /// <summary>同 LoadFail（读取出错）</summary>
        Error = LoadFail,
        /// <summary>同 SaveSucess</summary>
        Succeed = SaveSucess,
        /// <summary>同 SaveFail</summary>
        Failed = SaveFail,
    }
}
