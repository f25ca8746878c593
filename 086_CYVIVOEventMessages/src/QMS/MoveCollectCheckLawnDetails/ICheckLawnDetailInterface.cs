/*
 * Declares one boolean check on a label serial number string.
 */
using CYVIVO.Services;

namespace CYVIVO.EventMessages.QMS.MoveCollectCheckLawnDetails
{
    [Service(FallbackType = typeof(DefalitCheckLawnDetailInterface))]
    public interface ICheckLawnDetailInterface
    {
        bool IsPastValidation(string labelSn);
    }
}
