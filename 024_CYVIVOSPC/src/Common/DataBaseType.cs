/*
 * Lists the supported database kinds, numbered from one, each with a label.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.SPC.Common
{
    public enum DataBaseType
    {
        [Label("Oracle")]
        Oracle = 1,

        [Label("SqlServer")]
        SqlServer = 2,

        [Label("MySql")]
        MySql = 3,
    };
}
