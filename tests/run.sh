#!/usr/bin/env bash
# Builds the site, serves a copy of it on a fresh database (run.sh: nginx + fastcgi-mono-server4 on
# 127.0.0.1:8080), drives each job over HTTP with curl as a browser would, checks the pages and the
# database, stops the servers it started and prints "N passed, N failed".
set -u
cd "$(dirname "$0")/.."
dotnet build src -nologo -v q || exit 1
tmp=$(mktemp -d)
cp -r src "$tmp/site"
rm -f "$tmp/site/App_Data/SocialCorner.db" "$tmp/site/Images/"*
setsid ./run.sh "$tmp/site" > "$tmp/run.log" 2>&1 &
pid=$!
trap 'kill -- -$pid 2>/dev/null; sleep 1; rm -rf "$tmp"' EXIT
B=http://127.0.0.1:8080
for i in $(seq 60); do curl -s -o /dev/null "$B/" && break; sleep 1; done
passed=0 failed=0

# as USER [curl arguments] PATH: the page that USER (a cookie jar) gets; the redirect, if any, in $where
as() { local jar="$tmp/$1.jar"; shift; page=$(curl -s -c "$jar" -b "$jar" -w '\n>%{redirect_url}' "${@:1:$#-1}" "$B${@: -1}"); where=${page##*$'\n>'}; page=${page%$'\n>'*}; }
sql() { sqlite3 "$tmp/site/App_Data/SocialCorner.db" "$1"; }
rows() { sql "select (select count(*) from Users where UserName = '$1') || (select count(*) from LogIns where UserName = '$1') || (select count(*) from Posts where UserName = '$1') || (select count(*) from Friends where '$1' in (UserName, Friend)) || (select count(*) from Msgs where '$1' in (Sender, Reciever))"; }
path() { sql "select Path from Posts where PostId = $1"; }
has() { grep -qF -- "$1" <<< "$page"; }
check() { local name=$1; shift; if "$@"; then passed=$((passed + 1)); else failed=$((failed + 1)); echo "FAIL: $name"; fi; }
printf 'GIF89a first' > "$tmp/a.gif"; printf 'GIF89a second' > "$tmp/b.gif"

# public pages
as guest /; check "landing page has the log-in form" has 'action="/Home/LogIn"'
as guest /Home/About; check "About" has '<h2>About</h2>'
as guest /Home/LearnMore; check "LearnMore" has '<h2>Learn more</h2>'

# sign up, and the name check
as guest /Home/SignUp; check "SignUp form" has 'action="/Home/RegisterUser"'
as guest -d UserName=ann -d Password=pw /Home/RegisterUser
check "RegisterUser makes User and LogIn rows" [ "$(sql "select u.Status, l.Role from Users u join LogIns l using (UserName) where UserName = 'ann'")" = "Ok|user" ]
check "no password is stored as typed" [ "$(sql "select count(*) from Users, LogIns where 'pw' in (Users.Password, LogIns.Password)")" = 0 ]
as guest -d UserName=ann -d Password=other /Home/RegisterUser; check "a taken name leads back to SignUp" has 'action="/Home/RegisterUser"'
as guest /Home/ValidateUserName?name=ann; check "a taken name is reported" has 'This name is taken'
as guest /Home/ValidateUserName?name=nobody; check "a free name is not" [ -z "${page//[[:space:]]/}" ]
as guest -d UserName=bob -d Password=pw2 /Home/RegisterUser
as guest -d UserName=root -d Password=rpw /Home/RegisterUser

# log in and out
as ann -d UserName=ann -d Password=wrong /Home/LogIn; check "a wrong password leads to SignUp" [ "$where" = "$B/Home/SignUp" ]
as ann -d UserName=ann -d Password=pw /Home/LogIn; check "a user goes to SitePage" [ "$where" = "$B/Home/SitePage" ]
as bob -d UserName=bob -d Password=pw2 /Home/LogIn
sql "update LogIns set Role = 'admin' where UserName = 'root'"
as root -d UserName=root -d Password=rpw /Home/LogIn; check "Role admin goes to Admin/AllPosts" [ "$where" = "$B/Admin/AllPosts" ]
as guest -d UserName=bob -d Password=pw2 /Home/LogIn; as guest /Home/Logout
check "Logout ends the session" eval 'has "action=\"/Home/LogIn\"" && ! has Logout'

# own page and new posts
as ann /Home/SitePage; check "SitePage" has '<h2>My page</h2>'
as guest -F file=@"$tmp/a.gif" /Home/AddPost; check "AddPost with no session shows the landing page" has 'action="/Home/LogIn"'
as ann -F x=1 /Home/AddPost; check "AddPost with no file goes back to SitePage" [ "$where" = "$B/Home/SitePage" ]
as ann -F file=@"$tmp/a.gif" /Home/AddPost
ann_post=$(sql "select PostId from Posts where UserName = 'ann'"); ann_path=$(path $ann_post)
check "AddPost saves the image and the post" eval 'cmp -s "$tmp/a.gif" "$tmp/site$ann_path" && has "src=\"$ann_path\""'
as bob -F file=@"$tmp/b.gif;filename=a.gif" /Home/AddPost
bob_post=$(sql "select PostId from Posts where UserName = 'bob'"); bob_path=$(path $bob_post)
check "an image of the same name keeps the other" eval 'curl -s "$B$ann_path" | cmp -s - "$tmp/a.gif"'
as ann -F file=@"$tmp/a.gif;filename=a.aspx" /Home/AddPost
check "a file that is no image is not saved" [ "$(sql "select count(*) from Posts")$(ls "$tmp/site/Images" | grep -c aspx)" = 20 ]
as ann /Home/UserPost; check "the own page shows own posts only" eval 'has "$ann_path" && ! has "$bob_path"'

# picture and cover
as guest -F file=@"$tmp/a.gif" /Home/ChangePic; check "ChangePic with no session shows the landing page" has 'action="/Home/LogIn"'
as ann -F file=@"$tmp/b.gif" /Home/ChangePic; as ann -F file=@"$tmp/a.gif" /Home/ChangeCover
check "ChangePic and ChangeCover" eval '[[ "$(sql "select img || cover from Users where UserName = '"'ann'"'")" == /Images/*b.gif/Images/*a.gif ]]'
check "the picture is served" eval 'curl -s "$B$(sql "select img from Users where UserName = '"'ann'"'")" | cmp -s - "$tmp/b.gif"'

# like
as ann /Home/LikePost?id=$bob_post; as ann /Home/LikePost?id=$bob_post
check "a like is kept once" [ "$(sql "select count(*), \"Like\" from Likeds where UserName = 'ann' and PostId = $bob_post")" = "1|ok" ]

# one post and its comments
as ann -d id=$ann_post -d cat=first /Home/AddComment; check "AddComment goes back to SitePage" [ "$where" = "$B/Home/SitePage" ]
as bob /Home/UploadImg/$ann_post; check "UploadImg shows the post and its comments" eval 'has "$ann_path" && has "ann: first"'
as bob -d id=$ann_post -d cat=second /Home/AddComment
as ann /Home/SitePage; check "SitePage shows each post's comments" has 'bob: second'

# delete own post
as ann /Home/DelPost?id=$bob_post; check "nobody deletes another user's post" [ "$(sql "select count(*) from Posts where PostId = $bob_post")" = 1 ]
as bob -F file=@"$tmp/b.gif" /Home/AddPost; doomed=$(sql "select max(PostId) from Posts")
as ann -d id=$doomed -d cat=gone /Home/AddComment
as bob /Home/DelPost?id=$doomed
check "DelPost removes the post and its comments" [ "$(sql "select count(*) from Posts where PostId = $doomed")$(sql "select count(*) from Comments where PostId = $doomed")" = 00 ]

# people, requests, friends
as ann /Home/Others; check "Others lists who is not a friend" eval 'has "value=\"bob\"" && ! has "value=\"ann\""'
as ann -d Friend=bob /Home/FriendRequest
check "FriendRequest" eval '[ "$(sql "select Status from Friends where UserName = '"'ann'"' and Friend = '"'bob'"'")" = no ] && ! has "value=\"bob\""'
as ann /Home/UserHome; check "a pending request shows no posts in UserHome" eval '! has "$bob_path"'
as bob /Home/Requests; check "Requests lists ann" has 'value="ann"'
as bob -d Friend=ann /Home/AcceptRequest
check "AcceptRequest" eval '[ "$(sql "select Status from Friends")" = yes ] && ! has "value=\"ann\""'
as bob /Home/Requests; check "an accepted request leaves Requests" eval '! has "value=\"ann\""'
as bob /Home/Friends; check "Friends lists ann" has 'value="ann"'

# messages
as bob -d id=ann -d cat=hello /Home/Message; check "Message answers Send" [ "$page" = Send ]
as bob -d id=ann -d cat=again /Home/Message
check "a second message replaces the first" [ "$(sql "select Sender, Reciever, Message from Msgs")" = "bob|ann|again" ]
as ann /Home/ShowMsgs; check "ShowMsgs" has 'bob: again'

# home feed
as ann /Home/UserHome; check "UserHome shows own and friends' posts" eval 'has "$ann_path" && has "$bob_path"'

# admin
as guest /Admin/LikePost?id=$ann_post; check "admin LikePost with no session leads to the landing page" [ "$where" = "$B/" ]
as guest /Admin/DelMember?id=bob; as bob /Admin/DelPost?id=$ann_post
check "only an admin deletes posts and members" [ "$(rows bob)$(path $ann_post)" = "11111$ann_path" ]
as root /Admin/AllPosts; check "AllPosts lists every post" eval 'has "DelPost?id=$ann_post" && has "DelPost?id=$bob_post"'
as root /Admin/LikePost?id=$ann_post; check "admin LikePost" [ "$(sql "select count(*) from Likeds where UserName = 'root'")" = 1 ]
as root -d id=$ann_post -d cat=checked /Admin/AddComment; check "admin AddComment" [ "$(sql "select count(*) from Comments where Text = 'checked' and UserName is null")" = 1 ]
as root /Admin/UploadImg/$ann_post; check "admin UploadImg" eval 'has "checked" && has "action=\"/Admin/AddComment\""'
as root /Admin/SitePage; check "admin SitePage" has 'href="/Admin/ViewMember"'
as root /Admin/ViewMember; check "ViewMember" has 'DelMember?id=bob'
as root /Admin/DelMember?id=bob
check "DelMember leaves no row of bob" [ "$(rows bob)$(sql "select count(*) from Comments where PostId = $bob_post")" = 000000 ]
check "DelMember leaves ann's rows" [ "$(rows ann)" = 11100 ]
as root /Admin/DelPost?id=$ann_post
check "admin DelPost removes the post and its comments" [ "$(sql "select count(*) from Posts")$(sql "select count(*) from Comments")" = 00 ]
as root /Admin/Logout; check "admin Logout" [ "$where" = "$B/" ]

echo "$passed passed, $failed failed"
[ "$failed" = 0 ]
