/*
 * Turns request logging on or off for each request type.
 */
namespace CYVIVO.Log
{
    public class RequestLogOptions
    {
        public bool Api { get; set; } = true;
        public bool Other { get; set; }
    }
}
