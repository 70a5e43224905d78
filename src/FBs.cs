/*
 * Wraps the Facebook SDK's static FB API in a singleton that initialises the SDK, logs in and out,
 * posts feed stories, fetches invitable friends and sends app requests. Each request opens the
 * FacebookSDK waiting UI, and its SDK callback closes that UI before passing a bool to the
 * caller's delegate. Caller delegates are stored in multicast fields: each call adds with +=, and
 * the field is set to null after it fires, so every caller that joined while a request was pending
 * is notified once. Feed logs in first when needed and holds its arguments in a FeedData until
 * login finishes. AppRequest turns invited ids into names through the dictionary that
 * GetIvitableFriends fills, so that fetch must run first for names to come back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook;

/// <summary>
/// Holds one invitable friend's display name and picture URL. DoGetIvitableFriends builds these and
/// keys them by friend id, and AppRequestCallback reads name.
/// </summary>
public class FBFriendInfo
{
    public string name = string.Empty;
    public string pictureUrl = string.Empty;

    public FBFriendInfo(string name, string pictureUrl)
    {
        this.name = name;
        this.pictureUrl = pictureUrl;
    }
}

public class FBs : Singleton<FBs>
{
    /// <summary>
    /// Result delegate for login and feed: true means logged in after Login, or a feed post whose
    /// SDK result had an empty Error.
    /// </summary>
    public delegate void FBCallback(bool result);

    /// <summary>
    /// Pending login listeners: Login adds to it and LoginCallback fires and clears it, so several
    /// Login calls made before the reply all get that one response.
    /// </summary>
    FBCallback loginCallback;
    /// <summary>
    /// Pending feed listeners, added on every Feed call whether or not a login is needed first;
    /// cleared by FeedCallback, or by FeedLoginCallback when the login fails.
    /// </summary>
    FBCallback feedCallback;
    /// <summary>
    /// Reports the invite result together with the names of invited friends that were found in
    /// invitableFriends; the names array is null when the request failed.
    /// </summary>
    public delegate void FBInviteCallback(bool result, string[] invitedNames);
    FBInviteCallback inviteCallback;

    public string AppId { get { return FB.AppId; } }
    public string UserId { get { return FB.UserId; } }
    public string AccessToken { get { return FB.AccessToken; } }
    public bool IsLoggedIn { get { return FB.IsLoggedIn; } }

    public void FBInit()
    {
        FB.Init(FBInitCallback);
    }

    /// <summary>
    /// Runs once FB.Init completes; ActivateApp is skipped when the URL-escaped operating system
    /// string contains either of the two checked substrings.
    /// </summary>
    void FBInitCallback()
    {
        //facebook sdk 5.2.2 에서 Unity 버전이 올라가면 onApplicationFocus, OnApplicationFocus2 두개 중 한곳에 FB.ActivateApp() 불러오는 부분에서 크래쉬가 발생함. 
        if (WWW.EscapeURL(SystemInfo.operatingSystem).Contains("4.0.3") || WWW.EscapeURL(SystemInfo.operatingSystem).Contains("4.0.4"))
            return;
        FB.ActivateApp();
    }

    public void Logout()
    {
        if (FB.IsLoggedIn == false)
            return;
        FB.Logout();
    }

    /// <summary>
    /// Starts an SDK login only when not logged in; otherwise it reports the current state at once
    /// and shows no waiting UI.
    /// </summary>
    public void Login(FBCallback callback = null)
    {
        if (FB.IsLoggedIn == false)
        {
            // The callback is added before the request so that LoginCallback can deliver it; a
            // null callback adds nothing.
            loginCallback += callback;

            UIs.OpenUI<UIWaiting>(UIWaiting.EWaiting.FacebookSDK);
            FacebookDelegate fbCallback = new FacebookDelegate(LoginCallback);
            FB.Login(string.Empty, fbCallback);
        }
        else
        {
            if (callback != null)
                callback(FB.IsLoggedIn);
        }
    }

    /// <summary>
    /// Reports FB.IsLoggedIn rather than anything in the FBResult, so a cancelled or failed login
    /// reads as false.
    /// </summary>
    void LoginCallback(FBResult result)
    {
        UIs.CloseUI<UIWaiting>(UIWaiting.EWaiting.FacebookSDK);
        if (loginCallback != null)
        {
            loginCallback(FB.IsLoggedIn);
            loginCallback = null;
        }
    }

    /// <summary>
    /// Posts a feed story, logging in first when needed; the callback gets true only when the SDK
    /// result has an empty Error.
    /// </summary>
    public void Feed(
        string toId = "",
        string link = "",
        string linkName = "",
        string linkCaption = "",
        string linkDescription = "",
        string picture = "",
        string mediaSource = "",
        string actionName = "",
        string actionLink = "",
        string reference = "",
        FBCallback callback = null)
    {
        feedCallback += callback;

        if (FB.IsLoggedIn)
        {
            UIs.OpenUI<UIWaiting>(UIWaiting.EWaiting.FacebookSDK);
            FB.Feed(toId, link, linkName, linkCaption, linkDescription, picture,
                mediaSource, actionName, actionLink, reference, null, FeedCallback);
        }
        else
        {
            // The arguments are parked in feedData with FeedCallback as the SDK delegate, so
            // FeedLoginCallback can replay the same post after login.
            feedData = new FeedData(toId, link, linkName, linkCaption, linkDescription, picture,
                mediaSource, actionName, actionLink, reference, FeedCallback);

            UIs.OpenUI<UIWaiting>(UIWaiting.EWaiting.FacebookSDK);
            FacebookDelegate fbCallback = new FacebookDelegate(FeedLoginCallback);
            FB.Login(string.Empty, fbCallback);
        }
    }

    /// <summary>
    /// Holds a copy of the Feed arguments while a login runs; callback is the SDK delegate later
    /// passed to FB.Feed.
    /// </summary>
    public class FeedData
    {
        public string toId = string.Empty;
        public string link = string.Empty;
        public string linkName = string.Empty;
        public string linkCaption = string.Empty;
        public string linkDescription = string.Empty;
        public string picture = string.Empty;
        public string mediaSource = string.Empty;
        public string actionName = string.Empty;
        public string actionLink = string.Empty;
        public string reference = string.Empty;
        public FacebookDelegate callback;

        public FeedData(
            string toId = "",
            string link = "",
            string linkName = "",
            string linkCaption = "",
            string linkDescription = "",
            string picture = "",
            string mediaSource = "",
            string actionName = "",
            string actionLink = "",
            string reference = "",
            FacebookDelegate callback = null)
        {
            this.toId = toId;
            this.link = link;
            this.linkName = linkName;
            this.linkCaption = linkCaption;
            this.linkDescription = linkDescription;
            this.picture = picture;
            this.mediaSource = mediaSource;
            this.actionName = actionName;
            this.actionLink = actionLink;
            this.reference = reference;
            this.callback = callback;
        }
    }

    public Dictionary<string, FBFriendInfo> invitableFriends;
    FeedData feedData;

    /// <summary>
    /// If login failed, feed listeners get false; if it succeeded, the waiting UI is reopened and
    /// the saved post is replayed, and its FeedCallback then closes the UI and reports.
    /// </summary>
    void FeedLoginCallback(FBResult result)
    {
        UIs.CloseUI<UIWaiting>(UIWaiting.EWaiting.FacebookSDK);
        if (FB.IsLoggedIn == false)
        {
            if (feedCallback != null)
            {
                feedCallback(false);
                feedCallback = null;
            }
        }
        else
        {
            if (feedData != null)
            {
                UIs.OpenUI<UIWaiting>(UIWaiting.EWaiting.FacebookSDK);
                FB.Feed(feedData.toId, feedData.link, feedData.linkName, feedData.linkCaption, feedData.linkDescription, feedData.picture,
                    feedData.mediaSource, feedData.actionName, feedData.actionLink, feedData.reference, null, feedData.callback);
            }
        }
    }

    /// <summary>
    /// Success depends only on Error being null or empty; the result text is not inspected.
    /// </summary>
    void FeedCallback(FBResult result)
    {
        UIs.CloseUI<UIWaiting>(UIWaiting.EWaiting.FacebookSDK);
        if (feedCallback != null)
        {
            feedCallback(string.IsNullOrEmpty(result.Error));
            feedCallback = null;
        }
    }

    /// <summary>
    /// Clears the previous list first, so invitableFriends stays null if the response carries no
    /// text.
    /// </summary>
    public void GetIvitableFriends(FBCallback callback)
    {
        invitableFriends = null;
        UIs.OpenUI<UIWaiting>(UIWaiting.EWaiting.FacebookSDK);
        CoroutineMgr.StartCoroutineEx(DoGetIvitableFriends(callback));
    }

    System.Collections.IEnumerator DoGetIvitableFriends(FBCallback callback)
    {
        // Calls the Graph endpoint directly with the current access token in the query string, so
        // a login must have happened first for a token to be available.
        WWW www = new WWW("https://graph.facebook.com/v2.0/me/invitable_friends?access_token=" + FB.AccessToken);
        yield return www;
        if (string.IsNullOrEmpty(www.text) == false)
        {
            Dictionary<string, object> dict = Facebook.MiniJSON.Json.Deserialize(www.text) as Dictionary<string, object>;
            List<object> friends = new List<object>();
            Dictionary<string, object> friendDict = new Dictionary<string, object>();
            // Expects a top-level data list in which each entry is a friend object with name, id
            // and picture.data.url.
            friends = (List<object>)dict["data"];
            invitableFriends = new Dictionary<string, FBFriendInfo>();
            for (int i = 0; i < friends.Count; i++)
            {
                string name = string.Empty;
                string userId = string.Empty;
                string pictureUrl = string.Empty;
                friendDict = (Dictionary<string, object>)friends[i];
                foreach (KeyValuePair<string, object> myFriend in friendDict)
                {
                    switch (myFriend.Key)
                    {
                        case "name":
                            name = myFriend.Value.ToString();
                            break;
                        case "id":
                            userId = myFriend.Value.ToString();
                            break;
                        case "picture":
                            Dictionary<string, object> tdict = (Dictionary<string, object>)myFriend.Value;
                            Dictionary<string, object> picDict = (Dictionary<string, object>)tdict["data"];
                            foreach (KeyValuePair<string, object> myPic in picDict)
                            {
                                switch (myPic.Key)
                                {
                                    case "url":
                                        pictureUrl = myPic.Value.ToString();
                                        break;
                                    case "is_silhouette":
                                        break;
                                }
                            }
                            break;
                    }
                }
                // Keyed by id: for a duplicate id the first entry is kept, and an entry with no id
                // is stored under the empty string.
                if (invitableFriends.ContainsKey(userId) == false)
                    invitableFriends.Add(userId, new FBFriendInfo(name, pictureUrl));
            }
        }
        UIs.CloseUI<UIWaiting>(UIWaiting.EWaiting.FacebookSDK);
        // Success means only that the response had text; an empty data list still gives true, with
        // an empty dictionary.
        if (callback != null)
            callback(string.IsNullOrEmpty(www.text) == false);
    }

    //https://developers.facebook.com/docs/games/invitablefriends
    //https://developers.facebook.com/docs/games/invitablefriends/v2.0
    public void AppRequest(string message, string[] to, FBInviteCallback callback)
    {
        // Sends the request only when logged in; otherwise it reports false with null names at
        // once and opens no waiting UI.
        if (FB.IsLoggedIn)
        {
            inviteCallback += callback;
            UIs.OpenUI<UIWaiting>(UIWaiting.EWaiting.FacebookSDK);
            FacebookDelegate fbCallback = new FacebookDelegate(AppRequestCallback);
            FB.AppRequest(message, to, null, null, null, string.Empty, string.Empty, fbCallback);
        }
        else
        {
            if (callback != null)
                callback(false, null);
        }
    }

    public void AppRequestCallback(FBResult result)
    {
        UIs.CloseUI<UIWaiting>(UIWaiting.EWaiting.FacebookSDK);

        // Counts as success only when Error is null and the raw text contains neither "error" nor
        // "cancelled". For example, a reply whose text contains "cancelled" gives false and a null
        // name array.
        bool resultBool = result.Error == null && (result.Text.Contains("error") == false && result.Text.Contains("cancelled") == false);
        List<string> nameList = null;
        if (resultBool == true)
        {
            Dictionary<string, object> dict = Facebook.MiniJSON.Json.Deserialize(result.Text.ToString()) as Dictionary<string, object>;
            List<object> invitedList = new List<object>();
            // Takes the "to" list of recipient ids. If that key is absent, invitedList stays empty
            // and the caller gets an empty name array.
            foreach (KeyValuePair<string, object> item in dict)
            {
                if (item.Key.Equals("to"))
                {
                    invitedList = (List<object>)item.Value;
                    break;
                }
            }
            nameList = new List<string>();
            for (int i = 0; i < invitedList.Count; i++)
            {
                // Ids missing from invitableFriends are skipped, so the name array can be shorter
                // than the list of invited ids.
                if (invitableFriends.ContainsKey((string)invitedList[i]))
                    nameList.Add(invitableFriends[(string)invitedList[i]].name);
            }
        }

        if (inviteCallback != null)
        {
            inviteCallback(resultBool, nameList != null ? nameList.ToArray() : null);
            inviteCallback = null;
        }
    }
}
