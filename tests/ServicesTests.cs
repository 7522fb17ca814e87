using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;
using Xunit;

namespace UserManagementWebApplication.Tests
{
    // Starts the program as the README's start command does: from src/, on 127.0.0.1.
    public class ServiceFixture
    {
        public HttpClient Client { get; }

        public ServiceFixture()
        {
            Directory.SetCurrentDirectory(Path.Combine(AppContext.BaseDirectory, "../../../../src"));
            File.Delete("cp_UsersDataBase.db");
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Environment.SetEnvironmentVariable("ASPNETCORE_URLS", "http://127.0.0.1:" + port);
            new Thread(() => Program.Main(new string[0])) { IsBackground = true }.Start();
            Client = new HttpClient { BaseAddress = new Uri("http://127.0.0.1:" + port + "/api/Services/") };
            for (int i = 0; ; i++)
            {
                try { Client.GetAsync("GetCountries").Result.EnsureSuccessStatusCode(); return; }
                catch (Exception) when (i < 100) { Thread.Sleep(200); }
            }
        }
    }

    public class ServicesTests : IClassFixture<ServiceFixture>
    {
        private readonly HttpClient _client;

        public ServicesTests(ServiceFixture fixture)
        {
            _client = fixture.Client;
        }

        private JsonElement Get(string uri)
        {
            HttpResponseMessage response = _client.GetAsync(uri).Result;
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return JsonDocument.Parse(response.Content.ReadAsStringAsync().Result).RootElement;
        }

        [Fact]
        public void GetCountriesReturnsTheStandInCountries()
        {
            JsonElement countries = Get("GetCountries");
            Assert.Equal(5, countries.GetArrayLength());
            Assert.Equal("France", countries[0].GetString());
        }
    }
}
