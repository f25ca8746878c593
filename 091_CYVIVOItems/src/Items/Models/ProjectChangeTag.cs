/*
 * Project change state: None (0), Changing (1) or Normal (2).
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.Items.Items.Models
{
    public enum ProjectChangeTag
    {
        [Label("空")]
        None = 0,
        [Label("变更")]
        Changing = 1,
        [Label("正常")]
        Normal = 2,
    }
}
