/*
 * Entity Framework Core context backed by SQL Server that maps Country and CpUsers to their tables
 * and columns. Controllers create a new instance per action, and OnConfiguring supplies the
 * connection each time, so no options need to be passed in.
 */
using Microsoft.EntityFrameworkCore;

namespace UserManagementWebApplication.Models.DataBase
{
    public class cp_UsersDataBaseContext : DbContext
    {
        public virtual DbSet<Country> Country { get; set; }
        public virtual DbSet<CpUsers> CpUsers { get; set; }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
#warning To protect potentially sensitive information in your connection string, you should move it out of source code. See http://go.microsoft.com/fwlink/?LinkId=723263 for guidance on storing connection strings.
            // Integrated Security makes the connection authenticate as the account the process
            // runs under.
            optionsBuilder.UseSqlServer(@"Data Source=dbserver.example;Initial Catalog=cp_UsersDataBase;Integrated Security=True");
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<Country>(entity =>
            {
                // Id is the key by convention; only its column name and type are set here.
                entity.Property(e => e.Id)
                    .HasColumnName("id")
                    .HasColumnType("varchar(250)");
            });

            modelBuilder.Entity<CpUsers>(entity =>
            {
                entity.HasKey(e => e.UserId)
                    .HasName("PK__cp_users__CB9A1CFFA1951CB7");

                entity.ToTable("cp_users");

                entity.Property(e => e.UserId).HasColumnName("userId");

                entity.Property(e => e.UserBirthDate)
                    .HasColumnName("userBirthDate")
                    .HasColumnType("datetime");

                entity.Property(e => e.UserBirthLocation)
                    .HasColumnName("userBirthLocation")
                    .HasColumnType("varchar(250)");

                entity.Property(e => e.UserName)
                    .HasColumnName("userName")
                    .HasColumnType("varchar(250)");

                entity.Property(e => e.UserPicture)
                    .HasColumnName("userPicture")
                    .HasColumnType("varchar(max)");

                // Links each user's birth location to a country id; a null location is allowed
                // because the column is a nullable string, but any other value must exist in
                // Country.
                entity.HasOne(d => d.UserBirthLocationNavigation)
                    .WithMany(p => p.CpUsers)
                    .HasForeignKey(d => d.UserBirthLocation)
                    .HasConstraintName("FK__cp_users__userBi__1273C1CD");
            });
        }
    }
}
