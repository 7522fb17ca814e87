/*
 * Serves a JSON API under api/Services that lists country ids, pages through users, adds a user
 * from a multipart form and deletes a user by id. Each action opens its own database context, so
 * requests share no tracked entities. Uploaded pictures are saved under the content root, and
 * their absolute path is stored on the user row; GetUsers reads those files back and returns them
 * inline.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using UserManagementWebApplication.Models.DataBase;
using System.Linq;
using System.Net.Http;
using System.Net;
using System;
using System.IO;
using Microsoft.AspNetCore.Http;
using UserManagementWebApplication.Models.Tools;
using System.Globalization;
using UserManagementWebApplication.Models.Messages;
using Microsoft.AspNetCore.Hosting;

namespace UserManagementWebApplication.Controllers
{
    [Route("api/Services")]
    public class ServicesController : Controller
    {
        private readonly IHostingEnvironment _hostingEnvironment;

        public ServicesController(IHostingEnvironment hostingEnvironment)
        {
            _hostingEnvironment = hostingEnvironment;
        }
        [Route("GetCountries")]
        [HttpGet]
        public IEnumerable<string> GetCountries()
        {
            using cp_UsersDataBaseContext dbContext = new cp_UsersDataBaseContext();
            return dbContext.Country.Select(p => p.Id.ToString()).ToList();
        }

        [Route("GetUsers")]
        [HttpGet]
        public IEnumerable<UserMessage> GetUsers(int currentLength, int pageSize)
        {
            cp_UsersDataBaseContext dbContext = new cp_UsersDataBaseContext();
            // Ordering by userId before Skip and Take keeps pages stable; for example,
            // currentLength 20 with pageSize 10 returns the 21st to 30th users.
            List<UserMessage> usersList = dbContext.CpUsers
                .Select(p => new UserMessage
                {
                    userId = p.UserId,
                    userBirthDate = p.UserBirthDate,
                    userPictureSrc = Models.Tools.Tools.convertImageToBase64(p.UserPicture),
                    userBirthLocation = p.UserBirthLocation,
                    userName = p.UserName
                })
                .OrderBy(p => p.userId)
                .Skip(currentLength)
                .Take(pageSize)
                .ToList();
            return usersList;
        }

        [Route("AddUser")]
        [HttpPost]
        public HttpResponseMessage AddUser()
        {
            try
            {
                String filePath = "";
                // Only the first uploaded file is saved; without one, filePath stays empty.
                if (Request.Form.Files.Count > 0)
                {
                    String basePath = _hostingEnvironment.ContentRootPath;
                    IFormFile file = Request.Form.Files[0];                    
                    // A random name keeps uploads apart while keeping the original extension, so
                    // photo.png is saved under a random name ending in .png.
                    String fullName = Path.Combine("Content", "pictures", Path.GetRandomFileName() + Path.GetExtension(file.FileName));
                    filePath = Path.Combine(basePath, fullName);
                    using FileStream fs = new FileStream(filePath, FileMode.Create);
                    file.CopyTo(fs);
                    fs.Flush();
                    GC.Collect();
                }
                using cp_UsersDataBaseContext dbContext = new cp_UsersDataBaseContext();
                CpUsers newUser = new CpUsers
                {
                    UserName = Request.Form["userName"],
                    UserBirthLocation = Request.Form["userBirthLocation"],
                    UserBirthDate = DateTime.ParseExact(Request.Form["userBirthDate"], "dd/MM/yyyy", CultureInfo.InvariantCulture),
                    UserPicture = filePath,
                };
                // SaveChanges also fails, giving 500, if userBirthLocation is not an existing
                // Country id, since the model maps it as a foreign key.
                dbContext.CpUsers.Add(newUser);
                dbContext.SaveChanges();
            }
            catch (Exception e)
            {
                return new HttpResponseMessage(HttpStatusCode.InternalServerError);
            }
            return new HttpResponseMessage(HttpStatusCode.OK);
        }

        [Route("DeleteUser")]
        [HttpDelete]
        public HttpResponseMessage DeleteUser(int id)
        {
            try
            {
                cp_UsersDataBaseContext dbContext = new cp_UsersDataBaseContext();
                // Attaching a stub that holds only the key and marking it Deleted makes
                // SaveChanges delete by id without loading the row; if no row has that id, EF Core
                // raises a concurrency error and the action returns 500.
                CpUsers user = new CpUsers { UserId = id };
                dbContext.CpUsers.Attach(user);
                dbContext.Entry(user).State = Microsoft.EntityFrameworkCore.EntityState.Deleted;
                dbContext.SaveChanges();
            }
            catch (Exception e)
            {
                return new HttpResponseMessage(HttpStatusCode.InternalServerError);
            }

            return new HttpResponseMessage(HttpStatusCode.OK);
        }
    }
}
