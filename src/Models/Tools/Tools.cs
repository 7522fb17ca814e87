/*
 * Turns a stored picture path into a data URI string for embedding in responses.
 */
using System;
using System.IO;

namespace UserManagementWebApplication.Models.Tools
{
    public class Tools
    {
        public static string convertImageToBase64(string imagePath)
        {
            byte[] fileData = null;
            try
            {
                // A null or missing path, or any error while reading, falls through to the bare
                // prefix with no data.
                if (imagePath != null && File.Exists(imagePath))
                {
                    using (FileStream fs = File.Open(imagePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        // preallocate byte array with capacity of length of file
                        int resultLength = Convert.ToInt32(fs.Length);
                        fileData = new byte[resultLength];
                        fs.Read(fileData, 0, resultLength);
                        fs.Flush();
                    }
                    // The prefix names jpg for every file, whatever its format.
                    return "data:image/jpg;base64," + Convert.ToBase64String(fileData);
                }
            }
            catch (Exception e)
            {
                // Return empty data
            }
            return "data:image/jpg;base64,";
        }
    }
}
