/*
 * Registers MVC with Web API conventions and serves requests through endpoint routing to the
 * controllers' mapped routes.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;

namespace UserManagementWebApplication
{
    public class Startup
    {
        public void ConfigureServices(IServiceCollection services)
        {
            services.AddMvc().AddWebApiConventions();
        }

        public void Configure(IApplicationBuilder app)
        {
            // Endpoint selection in UseRouting must run before UseEndpoints can dispatch to a
            // controller.
            app.UseRouting();
            app.UseEndpoints(endpoints => endpoints.MapControllers());
        }
    }
}
