/*
 * Runs end-to-end tests over HTTP against the web program started in the same process on a free
 * loopback port, calling the Services routes and checking status codes and JSON bodies. xUnit
 * builds one ServiceFixture for the test class and shares its client with every test. The fixture
 * deletes the users database file, starts Program.Main on a background thread and polls
 * GetCountries until the server answers. Because all tests share one database, they find their own
 * users at the end of the full list or by id.
 */
using System;
using System.IO;
using System.Linq;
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
            // Goes from the test output directory up to src, so the database file and
            // Content/pictures resolve against the same folder the program uses.
            Directory.SetCurrentDirectory(Path.Combine(AppContext.BaseDirectory, "../../../../src"));
            File.Delete("cp_UsersDataBase.db");
            // Binding to port 0 makes the OS choose a free port, which is read and released for
            // the server to use.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // The host reads this variable at startup, so it must be set before Main runs.
            Environment.SetEnvironmentVariable("ASPNETCORE_URLS", "http://127.0.0.1:" + port);
            // Main blocks while serving; the background flag keeps the thread from holding the
            // test process open.
            new Thread(() => Program.Main(new string[0])) { IsBackground = true }.Start();
            Client = new HttpClient { BaseAddress = new Uri("http://127.0.0.1:" + port + "/api/Services/") };
            // Tries up to 101 times, 200 ms apart (about 20 s); once i reaches 100 the filter no
            // longer matches and the exception fails the fixture.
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

        private HttpStatusCode AddUser(string name, string country, string birthDate, byte[] picture)
        {
            var form = new MultipartFormDataContent
            {
                { new StringContent(name), "userName" },
                { new StringContent(country), "userBirthLocation" },
                { new StringContent(birthDate), "userBirthDate" }
            };
            if (picture != null)
            {
                // The picture is sent as an optional file part named "file", so a null picture
                // tests a user without one.
                form.Add(new ByteArrayContent(picture), "file", "picture.jpg");
            }
            return _client.PostAsync("AddUser", form).Result.StatusCode;
        }

        private JsonElement[] AllUsers()
        {
            return Get("GetUsers?currentLength=0&pageSize=1000").EnumerateArray().ToArray();
        }

        [Fact]
        public void AddedUsersAreListedAndPaged()
        {
            Assert.Equal(HttpStatusCode.OK, AddUser("Ann", "Spain", "02/01/1990", new byte[] { 1, 2, 255 }));
            Assert.Equal(HttpStatusCode.OK, AddUser("Bob", "Italy", "31/12/1985", null));
            // Opening each file with FileShare.None throws if any handle on it is still open,
            // which fails the test.
            foreach (string picture in Directory.GetFiles(Path.Combine("Content", "pictures")))
            {
                new FileStream(picture, FileMode.Open, FileAccess.Read, FileShare.None).Dispose();
            }

            JsonElement[] users = AllUsers();
            JsonElement ann = users[users.Length - 2], bob = users[users.Length - 1];
            Assert.True(ann.GetProperty("userId").GetInt32() < bob.GetProperty("userId").GetInt32());
            Assert.Equal("Ann", ann.GetProperty("userName").GetString());
            // "02/01/1990" is expected to be read day first, giving 2 January.
            Assert.Equal("1990-01-02T00:00:00", ann.GetProperty("userBirthDate").GetString());
            Assert.Equal("Spain", ann.GetProperty("userBirthLocation").GetString());
            // Bytes 01 02 FF make the bits 000000 010000 001011 111111, which encode as "AQL/".
            Assert.Equal("data:image/jpg;base64,AQL/", ann.GetProperty("userPictureSrc").GetString());
            Assert.Equal("Bob", bob.GetProperty("userName").GetString());
            Assert.Equal("1985-12-31T00:00:00", bob.GetProperty("userBirthDate").GetString());
            Assert.Equal("Italy", bob.GetProperty("userBirthLocation").GetString());
            Assert.Equal("data:image/jpg;base64,", bob.GetProperty("userPictureSrc").GetString());

            // With currentLength as the number of users skipped, skipping all but the last two and
            // taking one returns Ann.
            JsonElement page = Get("GetUsers?currentLength=" + (users.Length - 2) + "&pageSize=1");
            Assert.Equal(ann.GetProperty("userId").GetInt32(), Assert.Single(page.EnumerateArray()).GetProperty("userId").GetInt32());
        }

        [Fact]
        public void DeletedUserIsGone()
        {
            Assert.Equal(HttpStatusCode.OK, AddUser("Cid", "France", "01/01/2000", null));
            int id = AllUsers().Last().GetProperty("userId").GetInt32();

            Assert.Equal(HttpStatusCode.OK, _client.DeleteAsync("DeleteUser?id=" + id).Result.StatusCode);
            Assert.DoesNotContain(AllUsers(), u => u.GetProperty("userId").GetInt32() == id);
        }

        [Fact]
        public void FailedAddAndDeleteAnswer500AndChangeNothing()
        {
            Assert.Equal(HttpStatusCode.OK, AddUser("Dan", "France", "01/01/2000", null));
            int count = AllUsers().Length;

            // An unknown country, an empty birth date and a missing id must each answer 500 and
            // leave the user count unchanged.
            Assert.Equal(HttpStatusCode.InternalServerError, AddUser("Eve", "Nowhere", "01/01/2000", null));
            Assert.Equal(HttpStatusCode.InternalServerError, AddUser("Eve", "France", "", null));
            Assert.Equal(HttpStatusCode.InternalServerError, _client.DeleteAsync("DeleteUser?id=" + int.MaxValue).Result.StatusCode);
            Assert.Equal(count, AllUsers().Length);
        }
    }
}
