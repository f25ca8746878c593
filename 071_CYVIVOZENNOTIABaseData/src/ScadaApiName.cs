/*
 * Holds an API name constant whose value equals its own identifier.
 */
namespace CYVIVO.ZENNOTIA.BaseData
{
    public class ScadaApiName
    {
        public const string LatestMaterialInput = "LatestMaterialInput";
    }
}
