/*
 * Shape of each user returned by GetUsers, with the picture given as an inline data URI instead of
 * a file path.
 */
using System;

namespace UserManagementWebApplication.Models.Messages
{
    public class UserMessage
    {
        public int userId { get; set; }
        public string userName { get; set; }
        public DateTime? userBirthDate { get; set; }
        public string userBirthLocation { get; set; }
        public string userPictureSrc { get; set; }
        public Object userPictureFile { get; set; }
    }
}
