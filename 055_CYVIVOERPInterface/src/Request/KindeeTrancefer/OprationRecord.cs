/*
 * Operations in the order DoUpload recorded them; each finder returns the first match by
 * OperationType or CloudType, or null. Since CloudType aliases share values, searching for Edit
 * also matches Save.
 */
using System.Collections.Generic;
using CYVIVO.Domain;
using CYVIVO.ERPInterface.K3.Common.KindeeTrancefer;

namespace CYVIVO.ERPInterface.Request.KindeeTrancefer
{
    public class OprationRecord<T> : List<Operation<T>> where T : Entity, new()
    {
        public Operation<T> FindByType(string operationType)
        {
            return this.Find(t => t.OperationType == operationType);
        }

        public Operation<T> FindByCloudType(K3.Enums.CloudType cloudType)
        {
            return this.Find(t => t.CloudType == cloudType);
        }
    }
}
