/*
 * Lists inventory organizations, which have one labelled member with value 1.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.ERPInterface.Common.Datas
{
    public enum InvOrgEnum
    {
        [Label("Woodpecker")] Woodpecker = 1,
    }
}
