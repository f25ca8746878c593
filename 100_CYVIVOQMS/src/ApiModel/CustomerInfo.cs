/*
 * Minimal customer record that carries only an id, a code and a name.
 */
namespace CYVIVO.QMS.ApiModel
{
    using System;

    [Serializable]
    public class CustomerInfo
    {
        public double Id { get; set; }

        public string Code { get; set; }

        public string Name { get; set; }
    }
}
