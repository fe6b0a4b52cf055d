/*
 * Serves an admin area for a social site: listing, liking and commenting on posts, and deleting
 * posts or whole members along with their data. Every action first passes through
 * OnActionExecuting, which redirects to Home unless the session user is an admin. Most actions
 * open their own SocialCornerEntities3 context, while likes and comments go through the injected
 * ISocial. Deletions remove dependent rows before the parent rows, saving after each removal.
 */
using EADprojectLanvetro.Models;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace EADprojectLanvetro.Controllers
{
    public class AdminController : Controller
    {
        /// <summary>
        /// Injected through the constructor; used here only for AddLike and AddCmt.
        /// </summary>
        private ISocial repo;
        public AdminController(ISocial obj)
        {
            repo = obj;
        }
        /// <summary>
        /// Role is re-read from the database rather than taken from the session copy, so a changed
        /// role applies on the next request. Setting filterContext.Result stops the action from
        /// running. For example, Role "admin x" splits to "admin" and is allowed, while "user
        /// admin" is redirected. A missing session user leaves log null and is also redirected.
        /// </summary>
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            LogIn user = (LogIn)Session["user"];
            LogIn log = user == null ? null : new SocialCornerEntities3().LogIns.FirstOrDefault(x => x.UserName.Equals(user.UserName));
            if (log == null || !log.Role.Split(' ')[0].Equals("admin"))
            {
                filterContext.Result = RedirectToAction("Index", "Home");
            }
        }
        // GET: Admin

        public ActionResult SitePage()
        {
           
            return View();
        }
        public ActionResult AllPosts()
        {
            SocialCornerEntities3 db = new SocialCornerEntities3();
            return View("ApproveRequest",db.Posts.Select(x => x).ToList());
        }
        /// <summary>
        /// The post id is parsed from Request["id"]. int.Parse throws if that value is absent or
        /// not a number. Comments with that PostId are removed before the post itself, and a
        /// missing post only skips the post removal.
        /// </summary>
        public ActionResult DelPost(int id)
        {
            Post post = new Post();
            SocialCornerEntities3 db = new SocialCornerEntities3();
            string PId = Request["id"];
            int PID = int.Parse(PId);
            List<Comment> li1= db.Comments.Where(x => x.PostId == PID).Select(x => x).ToList();
            foreach (var item in li1)
            {
                db.Comments.Remove(item);
                db.SaveChanges();
            }
            post = db.Posts.FirstOrDefault(x => x.PostId == PID);
            if(post!=null){
                db.Posts.Remove(post);
                db.SaveChanges();
            }

            return View("ApproveRequest",db.Posts.Select(x => x).ToList());
        }
        public ActionResult ViewMember()
        {
            SocialCornerEntities3 db = new SocialCornerEntities3();
            return View("DeleteMember", db.Users.Select(x => x).ToList());
        }
        /// <summary>
        /// The member is found by user name from Request["id"]. For each of their posts, that
        /// post's comments are removed, then the post. Next go friend rows where the member is on
        /// either side, and messages they sent or received. The User and LogIn rows are removed
        /// last, and each is skipped if it is not found.
        /// </summary>
        public ActionResult DelMember()
        {
            User use = new User();
            SocialCornerEntities3 db = new SocialCornerEntities3();
            string UName = Request["id"];

            use = db.Users.FirstOrDefault(x => x.UserName.Equals(UName));
            LogIn log = new LogIn();
            log = db.LogIns.FirstOrDefault(x => x.UserName.Equals(UName));
            List<Post> po = new List<Post>();
            po = db.Posts.Where(x => x.UserName.Equals(UName)).Select(x => x).ToList();
            for(int i = 0; i < po.Count; i++){
                int id = po[i].PostId;
                List<Comment> com = db.Comments.Where(x => x.PostId == id).Select(x => x).ToList();
                foreach(var ite in com){
                    db.Comments.Remove(ite);
                    db.SaveChanges();
                }
                db.Posts.Remove(po[i]);
                db.SaveChanges();
            }
            List<Friend> li = new List<Friend>();
            li=db.Friends.Where(x => x.UserName.Equals(UName) || x.Friend1.Equals(UName)).Select(x => x).ToList(); 
            if(li!=null){
                for( int i =0;i<li.Count; i++ ){
                    db.Friends.Remove(li[i]);
                    db.SaveChanges();
                }
            }
            List<Msg> msg = new List<Msg>();
            msg=db.Msgs.Where(x=> x.Reciever.Equals(UName)|| x.Sender.Equals(UName)).Select(x => x).ToList();
            if(msg!=null){
                for(int i=0; i<msg.Count; i++){
                    db.Msgs.Remove(msg[i]);
                    db.SaveChanges();
                }
            }
            if(use!=null){
                db.Users.Remove(use);
                db.SaveChanges();
            }
            if(log!=null){
                db.LogIns.Remove(log);
                db.SaveChanges();
            }
            
            
             

            return View("DeleteMember", db.Users.Select(x => x).ToList());
        }
        /// <summary>
        /// OnActionExecuting already guaranteed a session user, so log is not null here. A Liked
        /// row is added only if this user has none for this post, so repeating the request leaves
        /// one like. Either branch returns the full post list.
        /// </summary>
        public ActionResult LikePost()
        {                 
            SocialCornerEntities3 db = new SocialCornerEntities3();
            string PId = Request["id"];
            int PID = int.Parse(PId);
            Liked lik = new Liked();
            LogIn log = new LogIn();
            log = (LogIn)Session["user"];
            
            lik = db.Likeds.FirstOrDefault(x => x.PostId == PID && x.UserName.Equals(log.UserName));
            if (lik == null)
            {
                Liked li = new Liked();
                li.PostId = PID;
                li.Like = "ok";
                li.UserName = log.UserName;
                repo.AddLike(li);
                 return View("ApproveRequest",db.Posts.Select(x => x).ToList());
            }
            

            
            return View("ApproveRequest",db.Posts.Select(x => x).ToList());
        }
        /// <summary>
        /// A missing post gives 404. ViewBag.Comment holds an unexecuted query of the post's
        /// comments, which runs when the view enumerates it.
        /// </summary>
        public ActionResult UploadImg(int id)
        {
            SocialCornerEntities3 db = new SocialCornerEntities3();
            Post po = new Post();
            po = db.Posts.FirstOrDefault(x => x.PostId == id);
            if (po == null)
            {
                return HttpNotFound();
            }
            ViewBag.Comment = db.Comments.Where( x => x.PostId==id ).Select(x => x);
            return View("UploadImg",po);
        }
        /// <summary>
        /// The comment text comes from the "cat" field and the post id from "id". Entity validation
        /// failures are only traced, one line per failing property, so the redirect still happens.
        /// Other exceptions, such as a parse failure, propagate.
        /// </summary>
        public ActionResult AddComment()
        {
            Comment com = new Comment();
            try
            {
                com.Text = Request["cat"];
                string PId = Request["id"];
                com.PostId = int.Parse(PId);
                repo.AddCmt(com);
                
            }
            catch (System.Data.Entity.Validation.DbEntityValidationException dbEx)
            {
                foreach (var validationErrors in dbEx.EntityValidationErrors)
                {
                    foreach (var validationError in validationErrors.ValidationErrors)
                    {
                        Trace.TraceInformation("Class: {0}, Property: {1}, Error: {2}",
                            validationErrors.Entry.Entity.GetType().FullName,
                            validationError.PropertyName,
                            validationError.ErrorMessage);
                    }
                }
            }
            UploadImg(com.PostId);
           
            return RedirectToAction("AllPosts");
        }
        
        
        
        /// <summary>
        /// Clearing the session user makes every later admin request fail the role check in
        /// OnActionExecuting.
        /// </summary>
        public ActionResult Logout()
        {
            Session["user"] = null;
            return RedirectToAction("Index","Home");
        }
    }
}
