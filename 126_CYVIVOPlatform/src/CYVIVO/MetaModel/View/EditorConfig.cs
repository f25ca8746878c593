using System;

namespace CYVIVO.MetaModel.View
{
    /// <summary>
    /// 属性编辑器的设置（桌面客户端的各编辑器有各自的派生类）；与编辑器名称一起保存在属性的视图元数据中，
    /// 094 的界面元数据以 JSON 保存它
    /// </summary>
    [Serializable]
    public class EditorConfig
    {
    }
}
