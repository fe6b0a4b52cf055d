/*
 * Entity Framework code-first model of the site's database: a context whose connection string
 * comes from config, and one class per table. Rows refer to users by name strings and to posts by
 * PostId, with no navigation properties, so links rest only on matching values.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;

namespace EADprojectLanvetro.Models
{
    // The site's database (tables: App_Data/schema.sql; connection string: Web.config).
    public class SocialCornerEntities3 : DbContext
    {
        /// <summary>
        /// The name= form makes EF require that connection string in config and throw if it is
        /// absent, instead of picking a database by convention.
        /// </summary>
        public SocialCornerEntities3() : base("name=SocialCornerEntities3")
        {
        }

        public DbSet<Post> Posts { get; set; }
        public DbSet<Comment> Comments { get; set; }
        public DbSet<User> Users { get; set; }
        public DbSet<LogIn> LogIns { get; set; }
        public DbSet<Friend> Friends { get; set; }
        public DbSet<Msg> Msgs { get; set; }
        public DbSet<Liked> Likeds { get; set; }
    }

    public class Post
    {
        public int PostId { get; set; }
        public string UserName { get; set; }
        public string Path { get; set; }
    }

    public class Comment
    {
        public int CommentId { get; set; }
        public int PostId { get; set; }
        public string UserName { get; set; }
        public string Text { get; set; }
    }

    public class User
    {
        /// <summary>
        /// UserName fits neither Id nor UserId, so it needs [Key]; the other keys (Id, PostId,
        /// CommentId) come from EF's naming convention and, being ints, are database-generated.
        /// </summary>
        [Key]
        public string UserName { get; set; }
        public string Password { get; set; }
        public string Status { get; set; }
        public string img { get; set; }
        public string cover { get; set; }
    }

    public class LogIn
    {
        [Key]
        public string UserName { get; set; }
        public string Password { get; set; }
        public string Role { get; set; }
    }

    public class Friend
    {
        public int Id { get; set; }
        public string UserName { get; set; }
        /// <summary>
        /// Maps to the Friend column, since C# bars a member from having its enclosing class's
        /// name.
        /// </summary>
        [Column("Friend")]
        public string Friend1 { get; set; }
        public string Status { get; set; }
    }

    public class Msg
    {
        public int Id { get; set; }
        public string Sender { get; set; }
        public string Reciever { get; set; }
        public string Message { get; set; }
    }

    public class Liked
    {
        public int Id { get; set; }
        public int PostId { get; set; }
        public string UserName { get; set; }
        public string Like { get; set; }
    }
}
