using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The user's settings, kept in PlayerPrefs under "Setting.&lt;name&gt;". Each setter stores its
/// value at once; the hot key list is changed in place, so its callers call Save. Load reads the
/// stored values back at start-up and applies them.
/// </summary>
public class Setting : Singleton<Setting>
{
    const string KEY = "Setting.";
    const int MAX_HOTKEY = 3;

    /// <summary>
    /// Saved logins, the most recently used last; each keeps the servers it entered, the latest
    /// first.
    /// </summary>
    public List<AccountData> accounts = new List<AccountData>();

    /// <summary>
    /// Function ids (FunctionUIData keys) on the main screen's three hot key buttons.
    /// </summary>
    public List<byte> hotKeys = new List<byte>();

    bool mMusicEnable = true;
    bool mSoundEnable = true;
    bool mEffectEnable = true;
    bool mShowPlayerName = true;
    bool mShowPlayerGuild = true;
    bool mShowPlayerTitle = true;
    bool mHotKeyEnable = true;
    bool mShowCompareInfoEnable = true;
    bool mStoreShowEffectEnable = true;
    bool mWorldChennelCheck = true;
    bool mWarriorSimpleSort = false;
    bool mAutoBattle = true;
    bool mAutoQuality = true;
    bool mAcceptedContract = false;
    bool mMovieFlag = false;
    bool mTakeTeachFlag = false;
    EQuality mQuality = EQuality.High;

    public bool musicEnable
    {
        get { return mMusicEnable; }
        set { mMusicEnable = value; SaveBool("musicEnable", value); Audio.SwitchMusic(!value); }
    }

    public bool soundEnable
    {
        get { return mSoundEnable; }
        set { mSoundEnable = value; SaveBool("soundEnable", value); Audio.SwitchSound(!value); }
    }

    public bool effectEnable
    {
        get { return mEffectEnable; }
        set { mEffectEnable = value; SaveBool("effectEnable", value); }
    }

    public bool showPlayerName
    {
        get { return mShowPlayerName; }
        set { mShowPlayerName = value; SaveBool("showPlayerName", value); UpdateHUD(); }
    }

    public bool showPlayerGuild
    {
        get { return mShowPlayerGuild; }
        set { mShowPlayerGuild = value; SaveBool("showPlayerGuild", value); UpdateHUD(); }
    }

    public bool showPlayerTitle
    {
        get { return mShowPlayerTitle; }
        set { mShowPlayerTitle = value; SaveBool("showPlayerTitle", value); UpdateHUD(); }
    }

    public bool hotKeyEnable
    {
        get { return mHotKeyEnable; }
        set { mHotKeyEnable = value; SaveBool("hotKeyEnable", value); }
    }

    public bool showCompareInfoEnable
    {
        get { return mShowCompareInfoEnable; }
        set { mShowCompareInfoEnable = value; SaveBool("showCompareInfoEnable", value); }
    }

    public bool storeShowEffectEnable
    {
        get { return mStoreShowEffectEnable; }
        set { mStoreShowEffectEnable = value; SaveBool("storeShowEffectEnable", value); }
    }

    /// <summary>
    /// Whether sending to the world channel asks for confirmation first.
    /// </summary>
    public bool worldChennelCheck
    {
        get { return mWorldChennelCheck; }
        set { mWorldChennelCheck = value; SaveBool("worldChennelCheck", value); }
    }

    public bool warriorSimpleSort
    {
        get { return mWarriorSimpleSort; }
        set { mWarriorSimpleSort = value; SaveBool("warriorSimpleSort", value); }
    }

    public bool autoBattle
    {
        get { return mAutoBattle; }
        set { mAutoBattle = value; SaveBool("autoBattle", value); }
    }

    /// <summary>
    /// While set, Load picks the quality from the device's level.
    /// </summary>
    public bool autoQuality
    {
        get { return mAutoQuality; }
        set { mAutoQuality = value; SaveBool("autoQuality", value); }
    }

    public EQuality quality
    {
        get { return mQuality; }
        set
        {
            mQuality = value;
            PlayerPrefs.SetInt(KEY + "quality", (int)value);
            PlayerPrefs.Save();
            Effect.UpdateQuality(value);
            if (Singleton<Stage>.IsExist)
            {
                Singleton<Stage>.Inst.UpdateQuality(value);
            }
        }
    }

    /// <summary>
    /// Set once the user has accepted the contract; until then the contract shows before login.
    /// </summary>
    public bool acceptedContract
    {
        get { return mAcceptedContract; }
        set { mAcceptedContract = value; SaveBool("acceptedContract", value); }
    }

    /// <summary>
    /// Set once the story movie has been seen, after which it can be skipped.
    /// </summary>
    public bool movieFlag
    {
        get { return mMovieFlag; }
        set { mMovieFlag = value; SaveBool("movieFlag", value); }
    }

    /// <summary>
    /// Set when the server reports the tutorial taken; creating a role then asks whether to take
    /// it again.
    /// </summary>
    public bool takeTeachFlag
    {
        get { return mTakeTeachFlag; }
        set { mTakeTeachFlag = value; SaveBool("takeTeachFlag", value); }
    }

    public IEnumerator Load()
    {
        mMusicEnable = LoadBool("musicEnable", mMusicEnable);
        mSoundEnable = LoadBool("soundEnable", mSoundEnable);
        mEffectEnable = LoadBool("effectEnable", mEffectEnable);
        mShowPlayerName = LoadBool("showPlayerName", mShowPlayerName);
        mShowPlayerGuild = LoadBool("showPlayerGuild", mShowPlayerGuild);
        mShowPlayerTitle = LoadBool("showPlayerTitle", mShowPlayerTitle);
        mHotKeyEnable = LoadBool("hotKeyEnable", mHotKeyEnable);
        mShowCompareInfoEnable = LoadBool("showCompareInfoEnable", mShowCompareInfoEnable);
        mStoreShowEffectEnable = LoadBool("storeShowEffectEnable", mStoreShowEffectEnable);
        mWorldChennelCheck = LoadBool("worldChennelCheck", mWorldChennelCheck);
        mWarriorSimpleSort = LoadBool("warriorSimpleSort", mWarriorSimpleSort);
        mAutoBattle = LoadBool("autoBattle", mAutoBattle);
        mAutoQuality = LoadBool("autoQuality", mAutoQuality);
        mAcceptedContract = LoadBool("acceptedContract", mAcceptedContract);
        mMovieFlag = LoadBool("movieFlag", mMovieFlag);
        mTakeTeachFlag = LoadBool("takeTeachFlag", mTakeTeachFlag);
        mQuality = (EQuality)PlayerPrefs.GetInt(KEY + "quality", (int)mQuality);

        accounts.Clear();
        string accountsJson = PlayerPrefs.GetString(KEY + "accounts", string.Empty);
        if (!string.IsNullOrEmpty(accountsJson))
        {
            try
            {
                List<AccountData> saved = JsonConvert.DeserializeObject<List<AccountData>>(accountsJson);
                if (saved != null)
                {
                    accounts.AddRange(saved);
                }
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
                PlayerPrefs.DeleteKey(KEY + "accounts");
            }
        }

        hotKeys.Clear();
        foreach (string key in PlayerPrefs.GetString(KEY + "hotKeys", string.Empty).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
        {
            byte functionId;
            if (byte.TryParse(key, out functionId))
            {
                hotKeys.Add(functionId);
            }
        }

        // The device level needs the device's figures, read once per start.
        if (mAutoQuality)
        {
            switch (Singleton<DeviceInfo>.Inst.GetDeviecLevel())
            {
                case DeviceInfo.Level.HIGH: quality = EQuality.High; break;
                case DeviceInfo.Level.MIDDLE: quality = EQuality.Medium; break;
                default: quality = EQuality.Low; break;
            }
        }
        else
        {
            quality = mQuality;
        }

        Audio.SwitchMusic(!mMusicEnable);
        Audio.SwitchSound(!mSoundEnable);
        yield break;
    }

    /// <summary>
    /// Stores the hot keys and the accounts, which their callers change in place.
    /// </summary>
    public void Save()
    {
        PlayerPrefs.SetString(KEY + "hotKeys", string.Join(",", hotKeys.ConvertAll(k => k.ToString()).ToArray()));
        PlayerPrefs.SetString(KEY + "accounts", JsonConvert.SerializeObject(accounts));
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Keeps only the hot keys of functions that can sit on a hot key and that the role may use,
    /// at most three.
    /// </summary>
    public void CheckHotKey()
    {
        int count = hotKeys.Count;
        hotKeys.RemoveAll(functionId =>
            Singleton<Data>.Inst.functionUIData == null
            || !Singleton<Data>.Inst.functionUIData.ContainsKey(functionId)
            || !Singleton<Data>.Inst.functionUIData[functionId].isHotkey
            || Singleton<Role>.Inst.functionRestricted.Contains(functionId));
        if (hotKeys.Count > MAX_HOTKEY)
        {
            hotKeys.RemoveRange(MAX_HOTKEY, hotKeys.Count - MAX_HOTKEY);
        }
        if (hotKeys.Count != count)
        {
            Save();
        }
    }

    /// <summary>
    /// Records a successful login: the account moves to the end of the list with its new password
    /// and login kind, and the server it entered goes to the front of its server list.
    /// </summary>
    public void SaveAccount(string account, string password)
    {
        AccountData data = accounts.Find(a => a.account == account);
        if (data == null)
        {
            data = new AccountData();
            data.account = account;
        }
        accounts.Remove(data);
        accounts.Add(data);

        data.password = password;
        data.kind = Singleton<Role>.Inst.accountKind;
        ushort serverId = Singleton<Role>.Inst.loginServerId;
        if (serverId != 0)
        {
            data.serverList.Remove(serverId);
            data.serverList.Insert(0, serverId);
        }
        Save();
    }

    public void RemoveAccount(string account)
    {
        if (accounts.RemoveAll(a => a.account == account) > 0)
        {
            Save();
        }
    }

    /// <summary>
    /// The game runs in landscape; this turns the screen back to it after a plug-in's own screen
    /// (such as a share dialog) has changed it.
    /// </summary>
    public void ReSetScreenOrientation()
    {
        Screen.autorotateToPortrait = false;
        Screen.autorotateToPortraitUpsideDown = false;
        Screen.autorotateToLandscapeLeft = true;
        Screen.autorotateToLandscapeRight = true;
        Screen.orientation = ScreenOrientation.AutoRotation;
    }

    void SaveBool(string name, bool value)
    {
        PlayerPrefs.SetInt(KEY + name, value ? 1 : 0);
        PlayerPrefs.Save();
    }

    bool LoadBool(string name, bool defaultValue)
    {
        return PlayerPrefs.GetInt(KEY + name, defaultValue ? 1 : 0) != 0;
    }

    /// <summary>
    /// Shows or hides the other roles' names, guilds and titles at once.
    /// </summary>
    void UpdateHUD()
    {
        if (!Singleton<Stage>.IsExist)
        {
            return;
        }
        foreach (RoleController role in Singleton<Stage>.Inst.roles.Values)
        {
            if (role && role.hudController)
            {
                role.hudController.UpdateName(false);
                role.hudController.UpdateGuild(false);
                role.hudController.UpdateTitle(true);
            }
        }
    }
}
