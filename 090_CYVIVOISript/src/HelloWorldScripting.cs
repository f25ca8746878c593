/*
 * Declares a pluggable HTTP request handler service whose fallback implementation answers every
 * request with a greeting.
 */
using Microsoft.AspNetCore.Http;
using System;
using System.Security.Cryptography;

namespace CYVIVO.ISript
{
    [Services.Service(FallbackType = typeof(HelloWorldScripting))]
    public interface IHttpApiScripting
    {
        RequestDelegate ProcessUrlRequest { get; }
    }

    public class HelloWorldScripting : IHttpApiScripting
    {
        public RequestDelegate ProcessUrlRequest { get; } = async context =>
        {
            // A request to /docs/a gets the body "Hello /docs/a", because the path keeps its
            // leading slash.
            await context.Response.WriteAsync($"Hello {context.Request.Path}");
        };
    }
}
