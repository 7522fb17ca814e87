/*
 * Starts the web app on Kestrel behind IIS, with the current directory as content root, which is
 * where AddUser saves pictures.
 */
using System.IO;
using Microsoft.AspNetCore.Hosting;


namespace UserManagementWebApplication
{
    public class Program
    {
        public static void Main(string[] args)
        {
            var host = new WebHostBuilder()
                .UseKestrel()
                .UseContentRoot(Directory.GetCurrentDirectory())
                .UseIISIntegration()
                .UseStartup<Startup>()
                .Build();

            host.Run();
        }
    }
}
