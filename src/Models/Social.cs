using System.Data.Entity;
using System.Linq;

namespace EADprojectLanvetro.Models
{
    public class Social : ISocial
    {
        public void AddLike(Liked like)
        {
            SocialCornerEntities3 db = new SocialCornerEntities3();
            db.Likeds.Add(like);
            db.SaveChanges();
        }

        public void AddCmt(Comment comment)
        {
            SocialCornerEntities3 db = new SocialCornerEntities3();
            db.Comments.Add(comment);
            db.SaveChanges();
        }

        public void SavePost(Post post)
        {
            SocialCornerEntities3 db = new SocialCornerEntities3();
            db.Posts.Add(post);
            db.SaveChanges();
        }

        public User FirstPerson(string userName)
        {
            SocialCornerEntities3 db = new SocialCornerEntities3();
            return db.Users.FirstOrDefault(x => x.UserName.Equals(userName));
        }

        public void ChPic(User user)
        {
            Update(user);
        }

        public void ChCover(User user)
        {
            Update(user);
        }

        private void Update(User user)
        {
            SocialCornerEntities3 db = new SocialCornerEntities3();
            db.Entry(user).State = EntityState.Modified;
            db.SaveChanges();
        }
    }
}
