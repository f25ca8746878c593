/*
 * Runs an order's queued operations; Module registers DefaultUploadExecutor for it.
 */
using CYVIVO.Domain;

namespace CYVIVO.ERPInterface.K3.Common.KindeeTrancefer
{
    public interface IUploadExecutor
    {
        void ExecuteUpload<T>(BaseOrder<T> order) where T : Entity, new();
    }
}
