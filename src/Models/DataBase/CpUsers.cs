/*
 * Entity for a row of cp_users; UserPicture holds a saved file's path and UserBirthLocation holds
 * a Country id.
 */
using System;

namespace UserManagementWebApplication.Models.DataBase
{
    public class CpUsers
    {
        public int UserId { get; set; }
        public string UserName { get; set; }
        public DateTime? UserBirthDate { get; set; }
        public string UserBirthLocation { get; set; }
        public string UserPicture { get; set; }

        public virtual Country UserBirthLocationNavigation { get; set; }
    }
}
