/*
 * Kinds of fixture claim submission, each with a Chinese display label, with values spaced by ten
 * from Special (0) to Restore (40).
 */
using Newtonsoft.Json;
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.Fixtures.ApiModels
{
    /// <summary>
    /// 工装申领提交类型
    /// </summary>
    public enum SubmitType
    {
        [Label("特殊")]
        Special = 0,
        [Label("领用")]
        Receive = 10,
        [Label("提取")]
        Extractor = 20,
        [Label("退区")]
        Return = 30,
        [Label("归还")]
        Restore = 40,
    }
}
