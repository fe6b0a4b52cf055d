/*
 * Operations for storing likes, comments and posts, finding a user by name and saving user
 * changes.
 */
namespace EADprojectLanvetro.Models
{
    public interface ISocial
    {
        void AddLike(Liked like);
        void AddCmt(Comment comment);
        void SavePost(Post post);
        User FirstPerson(string userName);
        void ChPic(User user);
        void ChCover(User user);
    }
}
