/*
 * Domain module whose Initialize does nothing. ConfigureExtension adds the Elsa middleware to the
 * ASP.NET Core pipeline and, only in Development, places the developer exception page and Swagger
 * UI ahead of it.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Swashbuckle.AspNetCore.SwaggerUI;
using Elsa;
using CYVIVO.Modules;
using CYVIVO.Domain;

namespace CYVIVO.AspNetCore.WorkFlow
{
    public class Module : DomainModule
    {
        public override void Initialize(IApp app)
        {

        }

        public void ConfigureExtension(IApplicationBuilder app, IWebHostEnvironment env, IConfiguration configuration)
        {
            if (env.IsDevelopment())
            {
                app.UseDeveloperExceptionPage();
                app.UseSwagger();
                app.UseSwaggerUI(c =>
                {
                    c.SwaggerEndpoint("/swagger/v1/swagger.json", "Elsa");
                });
            }

            // UseElsaFeatures runs in every environment, after the development-only middleware.
            app.UseElsaFeatures();
        }
    }
}
