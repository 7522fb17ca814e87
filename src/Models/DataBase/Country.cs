/*
 * Entity for the country table, whose string ids serve as the allowed birth locations of users.
 */
using System.Collections.Generic;

namespace UserManagementWebApplication.Models.DataBase
{
    public class Country
    {
        public Country()
        {
            CpUsers = new HashSet<CpUsers>();
        }

        public string Id { get; set; }

        public virtual ICollection<CpUsers> CpUsers { get; set; }
    }
}
