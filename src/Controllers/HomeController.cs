/*
 * Serves the pages of a small social site from one MVC controller: sign-up and log-in, a user's
 * own posts, friend requests and lists, direct messages, likes, comments and profile or cover
 * pictures. Actions outside openActions run only when Session["user"] holds a LogIn, because
 * OnActionExecuting swaps in the Index view otherwise, and the actions read the user name from
 * that object. Writes go through the ISocial object or a SocialCornerEntities3 context created
 * inside each action. Friend rows store the requester in UserName and the receiver in Friend1,
 * with Status "no" while pending and "yes" once accepted.
 */
using EADprojectLanvetro.Models;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Web;
using System.Web.Helpers;
using System.Web.Mvc;

namespace EADprojectLanvetro.Controllers
{
    public class HomeController : Controller
    {
        /// <summary>
        /// Set by the constructor and used to save posts, likes and comments, change pictures, and
        /// look up a user by name with FirstPerson.
        /// </summary>
        private ISocial repo;
        public HomeController(ISocial obj)
        {
            repo = obj;
        }
        /// <summary>
        /// Allowed upload extensions, compared against the lower-cased extension so ".JPG" and
        /// ".jpg" both pass.
        /// </summary>
        private static readonly string[] imageTypes = { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".webp" };
        // A unique name for an uploaded image under /Images; null for no file or one that is no image.
        private static string ImageName(HttpPostedFileBase file)
        {
            // GetExtension of "photo.PNG" is ".PNG", lowered to ".png", which is listed;
            // "notes.txt" or a name with no extension gives a value outside the list and the
            // upload is refused.
            if (file == null || !imageTypes.Contains(System.IO.Path.GetExtension(file.FileName).ToLower()))
            {
                return null;
            }
            // The leading Guid keeps two uploads of "a.jpg" from overwriting each other on disk,
            // and GetFileName keeps only the name part of what the client sent, giving
            // "<guid>_a.jpg".
            return Guid.NewGuid() + "_" + System.IO.Path.GetFileName(file.FileName);
        }
        /// <summary>
        /// Actions reachable without a session; every other action is short-circuited by
        /// OnActionExecuting.
        /// </summary>
        private static readonly string[] openActions = { "Index", "About", "LearnMore", "SignUp", "LogIn", "Logout", "RegisterUser", "ValidateUserName", "AddPost", "UploadImg" };
        /// <summary>
        /// Runs before each action. Setting filterContext.Result stops the action and renders Index
        /// instead, so the gated actions can cast Session["user"] without a null check. The test
        /// uses only the action name, so a new action that must be public has to be added to
        /// openActions.
        /// </summary>
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            if (Session["user"] == null && !openActions.Contains(filterContext.ActionDescriptor.ActionName))
            {
                filterContext.Result = View("Index");
            }
        }
        [HttpPost]
        public ActionResult AddPost(Post newRecord)
        {
            // AddPost is listed in openActions, so this check, not the filter, is what keeps
            // anonymous users from posting.
            if(Session["user"] == null)
            {
                return View("Index");
            }
            LogIn login = new LogIn();
            login = (LogIn)Session["user"];
            // The upload comes from the form field named "file"; a missing or non-image file sends
            // the user back to SitePage and the post is not saved.
            var file = Request.Files["file"];
            var fileName = ImageName(file);
            if (fileName == null)
            {
                return RedirectToAction("SitePage");
            }
            // MapPath turns the site-relative "/Images/<name>" into a disk path for SaveAs, while
            // the post keeps the site-relative form that pages can use as a URL.
            string path = Server.MapPath("/Images/" + fileName);
            file.SaveAs(path);
            newRecord.Path = "/Images/" + fileName;
            string uName = login.UserName;
            // The author is taken from the session, not from the posted form.
            newRecord.UserName = uName;
            SocialCornerEntities3 db = new SocialCornerEntities3();
            repo.SavePost(newRecord);
            ViewBag.Comment = db.Comments.Select(x => x);
            // The page shows only the current user's posts, with all comments in ViewBag.Comment.
            return View("SitePage", db.Posts.Where(x=>x.UserName.Equals(uName)).Select(x=>x).ToList());
        }

        /// <summary>
        /// Answers a user-name check: the ValidateUserName view when FirstPerson finds someone with
        /// that name, blank_View when it finds nobody. RegisterUser uses the same null test to
        /// decide whether a name can be registered.
        /// </summary>
        public ActionResult ValidateUserName(string name)
        {
            var tmp = repo.FirstPerson(name);
            if (tmp != null)
            {
                return View("ValidateUserName");
            }
            return View("blank_View");
        }

        /// <summary>
        /// Saves an uploaded picture and points the session user's img at it. First throws when no
        /// User row matches the session name, so a logged-in name needs a User row as well as a
        /// LogIn row.
        /// </summary>
        public ActionResult ChangePic()
        {
            User u = new User();
            LogIn login = new LogIn();
            login = (LogIn)Session["user"];
            var file = Request.Files["file"];
            var fileName = ImageName(file);
            if (fileName == null)
            {
                return RedirectToAction("SitePage");
            }
            string path = Server.MapPath("/Images/" + fileName);
            file.SaveAs(path);
           
            SocialCornerEntities3 db = new SocialCornerEntities3();
            u = db.Users.Where(x => x.UserName.Equals(login.UserName)).First();
            u.img = path;
            u.img = "/Images/" + fileName;
            string uName = login.UserName;
            u.UserName = uName;
            
            // ChPic receives the user loaded by this context, with img set to the site-relative
            // path.
            repo.ChPic(u);
            return RedirectToAction("SitePage");
        }
        /// <summary>
        /// Same flow as ChangePic, writing cover instead of img and handing the user to ChCover.
        /// </summary>
        public ActionResult ChangeCover()
        {
            User u = new User();
            LogIn login = new LogIn();
            login = (LogIn)Session["user"];
            var file = Request.Files["file"];
            var fileName = ImageName(file);
            if (fileName == null)
            {
                return RedirectToAction("SitePage");
            }
            string path = Server.MapPath("/Images/" + fileName);
            file.SaveAs(path);

            SocialCornerEntities3 db = new SocialCornerEntities3();
            u = db.Users.Where(x => x.UserName.Equals(login.UserName)).First();
            u.cover = path;
            u.cover = "/Images/" + fileName;
            repo.ChCover(u);
            return RedirectToAction("SitePage");
        }


        public ActionResult Index()
        {
            return View();
        }
        public ActionResult About()
        {
            return View();
        }
        /// <summary>
        /// Lists users the current user has no Friend row with in either direction, pending or
        /// accepted, as candidates for a request. It starts from every other user (l2) and removes
        /// each one found on the other side of a row. Example: with rows (me, ann, "no") and (bob,
        /// me, "yes"), ann and bob are removed and only users with no row remain.
        /// </summary>
        public ActionResult Others()
        {
            SocialCornerEntities3 db = new SocialCornerEntities3();
            LogIn login = new LogIn();
            login = (LogIn)Session["user"];
            List<Friend> f;
            List<User> l = new List<User>();
            List<User> l2 = new List<User>();
            f = db.Friends.Select(x => x).ToList();
            l2 = db.Users.Where(x => x.UserName != login.UserName).Select(x => x).ToList();
            
            for(int i = 0; i < f.Count; i++)
            {
                string uName = null;
                if(f[i].UserName == login.UserName || f[i].Friend1 == login.UserName)
                {
                    if (f[i].UserName.Equals(login.UserName))
                    {
                        uName = f[i].Friend1;
                    }
                    
                    if (f[i].Friend1.Equals(login.UserName))
                    {
                        uName = f[i].UserName;
                    }
                }
                if(uName != null)
                {
                    User tmp = new User();
                    // Both lists are loaded by the same context, so this lookup returns the same
                    // tracked instance that l2 holds, which is what lets Remove match it.
                    tmp = db.Users.Where(x => x.UserName.Equals(uName)).FirstOrDefault();
                    l.Add(tmp);
                    l2.Remove(tmp);
                   
                }
               
                uName = null;
                
            }  
          
            // With no Friend rows at all nothing was removed, so this returns the same set of
            // users l2 holds.
            if(f.Count == 0)
            {
                return View("Others", db.Users.Where(x=>x.UserName != login.UserName).Select(x=>x).ToList());
            }
            return View("Others", l2);
        }

        /// <summary>
        /// Shows incoming requests: rows where the current user is the receiver (Friend1) and
        /// Status is "no", mapped to the requesting users. First throws if a requester has no User
        /// row.
        /// </summary>
        public ActionResult Requests()
        {

            LogIn login = new LogIn();
            login = (LogIn)Session["user"];


            List<User> reqs = new List<User>();
            SocialCornerEntities3 db = new SocialCornerEntities3();


            List<Friend> l4 = new List<Friend>();
            var someFriends = db.Friends.Where(x => x.Friend1.Equals(login.UserName) && x.Status.Equals("no"));
            l4 = someFriends.Select(x => x).ToList();
            for (int i = 0; i < l4.Count; i++)
            {
                string uName = l4[i].UserName;
                User u = new User();
                u  = db.Users.First(x => x.UserName.Equals(uName));
                reqs.Add(u);
            }
            ViewBag.Comment = db.Comments.Select(x => x.UserName);
            return View("Requests", reqs);

        }
        /// <summary>
        /// Lists accepted friends in either direction. Only the first space-separated word of
        /// Status is compared, so "yes" counts and "no" rows are skipped.
        /// </summary>
        public ActionResult Friends()
        {
            SocialCornerEntities3 db = new SocialCornerEntities3();
            LogIn login = new LogIn();
            login = (LogIn)Session["user"];
            List<Friend> f = new List<Friend>();
            f = db.Friends.Select(x => x).ToList();
            List<User> l = new List<User>();
            List<User> l2 = new List<User>();
            l2 = db.Users.Where(x => x.UserName != login.UserName).Select(x => x).ToList();

            for (int i = 0; i < f.Count; i++)
            {
                string[] parts = f[i].Status.Split(' ');
                string uName = null;
                if (f[i].UserName.Equals(login.UserName) || f[i].Friend1.Equals(login.UserName))
                {
                    if (parts[0].Equals("yes"))
                    {
                        // The current user may be either side of the row; the friend is whichever
                        // name is not theirs.
                        if (f[i].UserName.Equals(login.UserName))
                        {
                            uName = f[i].Friend1;
                        }
                        else
                        {
                            uName = f[i].UserName;
                        }
                    }
                }
                if (uName != null)
                {
                    User tmp = new User();
                    tmp = db.Users.Where(x => x.UserName.Equals(uName)).FirstOrDefault();
                    l.Add(tmp);
                    l2.Remove(tmp);
                }


            }
            return View("Friends", l);

        }
        /// <summary>
        /// Sends a direct message: the receiver name comes from Request["id"] and the text from
        /// Request["cat"]. One Msg row is kept per sender and receiver pair, so a second message to
        /// the same person replaces the stored text rather than adding a row. The plain string
        /// "Send" is the response body.
        /// </summary>
        public string Message()
        {
            SocialCornerEntities3 db = new SocialCornerEntities3();
            string reciever = Request["id"];
            string msg = Request["cat"];
            Msg m = new Msg();
            LogIn login = new LogIn();
            login = (LogIn)Session["user"];
            m = db.Msgs.Where(x => x.Sender.Equals(login.UserName) && x.Reciever.Equals(reciever)).FirstOrDefault();
            if (m != null)
            {
                m.Message = msg;
                // Marking the entry Modified makes SaveChanges write the new text to the existing
                // row.
                db.Entry(m).State = System.Data.Entity.EntityState.Modified;
                db.SaveChanges();
                Friends();
                return "Send";
            }

            Msg mess = new Msg();
            mess.Message = msg;
            mess.Reciever = reciever;
            mess.Sender = login.UserName;
            db.Msgs.Add(mess);
            db.SaveChanges();

            Friends();
            return "Send";
        }
        /// <summary>
        /// Shows messages addressed to the current user. The model is a list of sender users in the
        /// same order as ViewBag.Msg, so the view pairs model item i with message i; a sender with
        /// no User row leaves null at that index.
        /// </summary>
        public ActionResult ShowMsgs()
        {
            SocialCornerEntities3 db = new SocialCornerEntities3();
            List<Msg> m = new List<Msg>();
            LogIn login = new LogIn();
            login = (LogIn)Session["user"];
            m = db.Msgs.Where(x => x.Reciever.Equals(login.UserName)).Select(x => x).ToList();

            List<User> u = new List<User>();
            for (int i = 0; i < m.Count; i++)
            {
                User uu = new User();
                string sender = m[i].Sender;
                uu = db.Users.Where(x => x.UserName.Equals(sender)).FirstOrDefault();
                u.Add(uu);
            }
            ViewBag.Msg = m;
            return View("ShowMsgs", u);

        }
        /// <summary>
        /// Checks the posted password against the hash stored in the LogIns row with
        /// Crypto.VerifyHashedPassword, testing a null password as an empty string. An unknown name
        /// and a wrong password both lead to SignUp.
        /// </summary>
        public ActionResult LogIn(LogIn logIn)
        {

            SocialCornerEntities3 db = new SocialCornerEntities3();
            LogIn login = db.LogIns.Where(x => x.UserName.Equals(logIn.UserName)).FirstOrDefault();
            if (login != null && Crypto.VerifyHashedPassword(login.Password, logIn.Password ?? ""))
            {
                // Role is compared by its first space-separated word: "admin" goes to the Admin
                // controller's AllPosts, anything else to SitePage.
                string[] parts = login.Role.Split(' ');

                   
                    // The posted LogIn object is what goes into the session; later actions read
                    // only its UserName.
                    Session["user"] = logIn;

                    if (parts[0].Equals("admin"))
                    {
                        return RedirectToAction("AllPosts", "Admin");
                    }
                    return RedirectToAction("SitePage");
                
            }
            else
            {
                return RedirectToAction("SignUp");
            }
        }
        public ActionResult SignUp()
        {
            return View();
        }

        /// <summary>
        /// Creates a pending request from the current user to the name in Request["Friend"], then
        /// renders Others with the same filtering as the Others action, so the requested user drops
        /// off the list.
        /// </summary>
        public ActionResult FriendRequest()//for others page
        {
            string fname = Request["Friend"];
            Friend fr = new Friend();
            fr.Friend1 = fname;
            var login = new LogIn();
            login = (LogIn)Session["user"];
            fr.UserName = login.UserName;
            fr.Status = "no";
            SocialCornerEntities3 db = new SocialCornerEntities3();
            // The check covers both directions: if ann already asked bob, bob asking ann adds
            // nothing and the existing row stays pending for bob to accept.
            if (!db.Friends.Any(x => (x.UserName == fr.UserName && x.Friend1 == fname) || (x.UserName == fname && x.Friend1 == fr.UserName)))
            {
                db.Friends.Add(fr);
                db.SaveChanges();
            }


            ViewBag.Comment = db.Comments.Select(x => x);

            List<Friend> f = new List<Friend>();
            f = db.Friends.Select(x => x).ToList();
            List<User> l = new List<User>();
            List<User> l2 = new List<User>();
            l2 = db.Users.Where(x => x.UserName != login.UserName).Select(x => x).ToList();

            for (int i = 0; i < f.Count; i++)
            {
                string uName = null;
                if (f[i].UserName == login.UserName || f[i].Friend1 == login.UserName)
                {
                    if (f[i].UserName.Equals(login.UserName))
                    {
                        uName = f[i].Friend1;
                    }

                    if (f[i].Friend1.Equals(login.UserName))
                    {
                        uName = f[i].UserName;
                    }
                }
                if (uName != null)
                {
                    User tmp = new User();
                    tmp = db.Users.Where(x => x.UserName.Equals(uName)).FirstOrDefault();
                    l.Add(tmp);
                    l2.Remove(tmp);
                }

                uName = null;
            }

            if (f.Count == 0)
            {
                return View("Others", db.Users.Where(x => x.UserName != login.UserName).Select(x => x).ToList());
            }
            return View("Others", l2);
        }
        /// <summary>
        /// Accepts a pending request sent by the user named in Request["Friend"]. Only a row with
        /// the current user as receiver and Status "no" is changed, so a user can accept only
        /// requests addressed to them; with no such row the user's SitePage is shown.
        /// </summary>
        public ActionResult AcceptRequest()
        {

            string fname = Request["Friend"];

            var login = new LogIn();
            login = (LogIn)Session["user"];

            SocialCornerEntities3 db = new SocialCornerEntities3();
            Friend pending = db.Friends.Where(x => x.Friend1.Equals(login.UserName) && x.UserName.Equals(fname) && x.Status.Equals("no")).FirstOrDefault();
            if (pending == null)
            {
                ViewBag.Comment = db.Comments.Select(x => x);
                return View("SitePage", db.Posts.Where(x => x.UserName.Equals(login.UserName)).Select(x => x).ToList());
            }
            pending.Status = "yes";
            db.Entry(pending).State = System.Data.Entity.EntityState.Modified;

            List<User> reqs = new List<User>();
            // Saving before the pending list is reloaded keeps the accepted requester out of the
            // refreshed Requests page.
            db.SaveChanges();

            List<Friend> l4 = new List<Friend>();
            var someFriends = db.Friends.Where(x => x.Friend1.Equals(login.UserName) && x.Status.Equals("no"));
            l4 = someFriends.Select(x => x).ToList();
            for (int i = 0; i < l4.Count; i++)
            {
                string uName = l4[i].UserName;
                User u = new User();
                u = db.Users.First(x => x.UserName.Equals(uName));
                reqs.Add(u);
            }
            ViewBag.Comment = db.Comments.Select(x => x.UserName);
            return View("Requests", reqs);
        }

        //----------------UserAccount----------------
        public ActionResult UserHome()//home for user
        {
            // Builds the home feed: all of the current user's posts, then one post from each
            // accepted friend, whichever row FirstOrDefault returns with no ordering. A friend
            // with three posts contributes one; a friend with none contributes nothing.
            SocialCornerEntities3 db = new SocialCornerEntities3();
            var login = new LogIn();
            login = (LogIn)Session["user"];
            List<Friend> f = new List<Friend>();
            f = db.Friends.Select(x => x).ToList();
            List<Post> l = new List<Post>();
            List<Post> p = new List<Post>();
            p = db.Posts.Where(x => x.UserName == login.UserName).Select(x => x).ToList();
            for (int i = 0; i < f.Count; i++)
            {
                string uName = null;
                if ((f[i].UserName.Equals(login.UserName) || f[i].Friend1.Equals(login.UserName)) && f[i].Status.Equals("yes"))
                {
                    if (f[i].UserName.Equals(login.UserName))
                    {
                        uName = f[i].Friend1;
                        
                    }
                    else
                    {
                        uName = f[i].UserName;
                    }
                }
                if (uName != null)
                {
                    Post tmp = new Post();
                    tmp = db.Posts.Where(x => x.UserName.Equals(uName)).FirstOrDefault();
                    if (tmp != null)
                    {
                        p.Add(tmp);
                    }
                }

            }

            ViewBag.comment = db.Comments.Select(x => x).ToList();
            return View("UserHome", p);
        }

        /// <summary>
        /// Clearing the session makes every action outside openActions fall back to Index on the
        /// next request.
        /// </summary>
        public ActionResult Logout()
        {
            Session["user"] = null;
            return View("Index");
        }



        /// <summary>
        /// Registers only when the model is valid and FirstPerson finds no user with that name. The
        /// password is hashed once with Crypto.HashPassword and the same hash goes into both the
        /// User and the LogIn row, which LogIn later verifies; new accounts get role "user" and
        /// status "Ok". A caller already in session is sent to SitePage without registering.
        /// </summary>
        public ActionResult RegisterUser(User u)
        {
            if (ModelState.IsValid && repo.FirstPerson(u.UserName) == null)
            {
                if (Session["user"] == null)
                {
                    SocialCornerEntities3 db = new SocialCornerEntities3();
                    u.Status = "Ok";
                    u.Password = Crypto.HashPassword(u.Password ?? "");
                    LogIn l = new LogIn();
                    l.Password = u.Password;
                    l.UserName = u.UserName;
                    l.Role = "user";
                    db.Users.Add(u);
                    db.LogIns.Add(l);
                    db.SaveChanges();

                    // Both rows are added to the same context and written by one SaveChanges call.
                    return View("Index");
                }
                return View("SitePage");
            }
            return View("SignUp");
        }
        public ActionResult LearnMore()
        {
            return View();
        }
        /// <summary>
        /// The model is the current user's own posts; ViewBag.All carries every post and
        /// ViewBag.comment every comment for the rest of the page.
        /// </summary>
        public ActionResult SitePage()
        {
            SocialCornerEntities3 db = new SocialCornerEntities3();

            var login = (LogIn)Session["user"];
            ViewBag.All = db.Posts.Select(x => x).ToList();
            ViewBag.comment = db.Comments.ToList();
            return View("SitePage", db.Posts.Where(x => x.UserName.Equals(login.UserName)).Select(x => x).ToList());
        }
        /// <summary>
        /// Renders SitePage with only the session user's posts and without the ViewBag data that
        /// SitePage sets.
        /// </summary>
        public ActionResult UserPost()//user post containing his friends post
        {
            SocialCornerEntities3 db = new SocialCornerEntities3();
            var login = (LogIn)Session["user"];
            return View("SitePage", db.Posts.Where(x => x.UserName.Equals(login.UserName)).Select(x => x).ToList());
        }
        
        /// <summary>
        /// Records at most one like per user and post: a Liked row is added through AddLike only
        /// when none exists for that PostId and user name. Int32.Parse throws on a missing or
        /// non-numeric Request["id"]. Both paths render the same page.
        /// </summary>
        public ActionResult LikePost()
        {
            SocialCornerEntities3 db = new SocialCornerEntities3();
            string id = Request["id"];
            int newId = Int32.Parse(id);
            Liked ll = new Liked();
            var login = new LogIn();
            login = (LogIn)Session["user"];
            ll = db.Likeds.Where(x => x.PostId == newId && x.UserName.Equals(login.UserName)).FirstOrDefault();
            if (ll == null)
            {
                Liked liked = new Liked();
                liked.PostId = newId;
                liked.Like = "ok";
                liked.UserName = login.UserName;
                repo.AddLike(liked);
                ViewBag.Comment = db.Comments.Select(x => x);
                return View("SitePage", db.Posts.Where(x => x.UserName.Equals(login.UserName)).Select(x => x).ToList());
                
            }
            ViewBag.Comment = db.Comments.Select(x => x);
          
            return View("SitePage", db.Posts.Where(x => x.UserName.Equals(login.UserName)).Select(x => x).ToList());
        }
        /// <summary>
        /// Public page for a single post with its comments; an unknown id gives 404.
        /// </summary>
        public ActionResult UploadImg(int id)
        {

            SocialCornerEntities3 db = new SocialCornerEntities3();
            Post p = new Post();
            p = db.Posts.FirstOrDefault(x => x.PostId == id);
            if (p == null)
            {
                return HttpNotFound();
            }
            ViewBag.Comment = db.Comments.Where(x => x.PostId == id).Select(x => x);
            return View("UploadImg", p);
        }
        /// <summary>
        /// Deletes a post only when it belongs to the session user, taking the post number from
        /// Request["id"]; otherwise the page is shown unchanged.
        /// </summary>
        public ActionResult DelPost(int id)
        {
            LogIn login = new LogIn();
            login = (LogIn)Session["user"];
            Post p = new Post();
            SocialCornerEntities3 db = new SocialCornerEntities3();
            string reqId = Request["id"];
            int newId = Int32.Parse(reqId);
            p = db.Posts.Where(x => x.PostId == newId && x.UserName.Equals(login.UserName)).FirstOrDefault();
            ViewBag.Comment = db.Comments.Select(x => x);
            if (p == null)
            {
                return View("SitePage", db.Posts.Where(x => x.UserName.Equals(login.UserName)).Select(x => x).ToList());
            }
            //----Comments
            var List = db.Comments.Where(x => x.PostId == newId).Select(x=>x).ToList();
            // Comments pointing at the post are removed first, so none remain with the PostId of a
            // deleted post.
            foreach (Comment c in List)
            {
                db.Comments.Remove(c);
                db.SaveChanges();
            }
            //----Post
            db.Posts.Remove(p);
            db.SaveChanges();
            return View("SitePage", db.Posts.Where(x => x.UserName.Equals(login.UserName)).Select(x => x).ToList());

        }
        /// <summary>
        /// Adds a comment with text from Request["cat"] to the post numbered Request["id"], written
        /// by the session user. Entity validation failures are written to the trace log and
        /// swallowed, so the user still lands on SitePage; other exceptions, such as a non-numeric
        /// id, are not caught.
        /// </summary>
        public ActionResult AddComment()
        {
            Comment c = new Comment();
            try
            {
                c.Text = Request["cat"];
                string reqid = Request["id"];
                LogIn login = new LogIn();
                login = (LogIn)Session["user"];
                c.PostId = Int32.Parse(reqid);
                c.UserName = login.UserName;
                repo.AddCmt(c);
            }
            catch (System.Data.Entity.Validation.DbEntityValidationException e)
            {
                foreach (var eve in e.EntityValidationErrors)
                {

                    foreach (var ve in eve.ValidationErrors)
                    {
                        Trace.TraceInformation(
                            "Class: {0}, Property: {1}, Error: {2}",
                            eve.Entry.Entity.GetType().FullName,
                            ve.PropertyName,
                            ve.ErrorMessage);
                    }
                }
            }
            UploadImg(c.PostId);
            return RedirectToAction("SitePage");
        }

    }
}
