/*
 * Serializable id, code and name record for an enterprise.
 */
using System;

namespace CYVIVO.WMS.Receipt.Interfaces.Datas
{
    [Serializable]
    public class EnterpriseInfoModel
    {
        public double Id { get; set; }

        public string Code { get; set; }

        public string Name { get; set; }
    }
}
