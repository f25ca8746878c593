/*
 * Minimal workshop record that carries only an id, a code and a name.
 */
namespace CYVIVO.QMS.ApiModel
{
    using System;

    [Serializable]
    public class WorkShopInfo
	{
        public double Id { get; set; }

        public string Code { get; set; }

        public string Name { get; set; }
    }
}
