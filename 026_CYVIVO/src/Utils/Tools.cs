/*
 * Calls an action until it returns without throwing or maxRetries attempts have failed.
 */
using System;
using System.Threading;
namespace CYVIVO.Utils
{
    public class Tools
    {
        public static void Retry(Action operation, int maxRetries = 3, int delayMilliseconds = 500)
        {
            int attempt = 0;
            while (attempt < maxRetries)
            {
                try
                {
                    operation(); 
                    return;
                }
                catch (Exception)
                {
                    attempt++;
                    // With the defaults, three failures cost two 500 ms waits, then the method
                    // returns without rethrowing; if maxRetries is zero or less, operation never
                    // runs.
                    if (attempt < maxRetries)
                    {
                        Thread.Sleep(delayMilliseconds);
                    }
                }
            }
        }
    }
} 
