/*
 * Holds an OA reply: a success flag, a file_url string and a message.
 */
namespace CYVIVO.WMS.Shipment.Interfaces.Data
{
    public class OaResponse
    {
        public bool success { get; set; }

        public string file_url { get; set; }
        //当success为false时，返回错误报告地址

        public string message { get; set; }
    }
}
