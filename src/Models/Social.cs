/*
 * Implements ISocial over SocialCornerEntities3: every method opens a new context, and each write
 * attaches the passed object as Added or Modified and saves it at once.
 */
using System.Data.Entity;
using System.Linq;

namespace EADprojectLanvetro.Models
{
    public class Social : ISocial
    {
        public void AddLike(Liked like)
        {
            Save(like, EntityState.Added);
        }

        public void AddCmt(Comment comment)
        {
            Save(comment, EntityState.Added);
        }

        public void SavePost(Post post)
        {
            Save(post, EntityState.Added);
        }

        public User FirstPerson(string userName)
        {
            SocialCornerEntities3 db = new SocialCornerEntities3();
            // Gives null when no user has that name.
            return db.Users.FirstOrDefault(x => x.UserName.Equals(userName));
        }

        public void ChPic(User user)
        {
            Save(user, EntityState.Modified);
        }

        public void ChCover(User user)
        {
            Save(user, EntityState.Modified);
        }

        /// <summary>
        /// Modified marks every column as changed, so ChPic and ChCover write all of the passed
        /// user's properties over the stored row, nulls included.
        /// </summary>
        private void Save(object entity, EntityState state)
        {
            SocialCornerEntities3 db = new SocialCornerEntities3();
            db.Entry(entity).State = state;
            db.SaveChanges();
        }
    }
}
