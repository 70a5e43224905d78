using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
#if DEBUG_LEVEL_LOG
using UnityEngine;
#endif

public class Notifications
{
    private const string mFileName = "NotificationsInfo.xml";

    public struct sNotifications
    {
        public int    Idx;
        public long    DelayTime;
    }

    private static string mTitle         = Text.Get (850);
    private static string mPWMsg         = Text.Get (957);
    private static string mOXMsg         = Text.Get (38212);
    private static string mSharedAnimosityMsg = Text.Get (38471);
    private static string mGuildWarMsg  = Text.Get (38470);
    
    public static bool init = false;
    private static Dictionary< int ,sNotifications > mNotificationsList = new Dictionary< int ,sNotifications >();

    static public void Init ()
    {
        if( init == true ) return;
    
        LoadNotificationsData ();

        SetNotificationsTime ();

        init = true;
    }

    static private void LoadNotificationsData()
    {
        if( RMSGlobal.ChkSaveDataHaveAB( mFileName ) == true )
        {
            string jsonString = StringUtil.ToUnicodeString( RMSGlobal.LoadFile( mFileName ) );
            mNotificationsList = JsonConvert.DeserializeObject< Dictionary<int, sNotifications> >( jsonString );
       #if DEBUG_LEVEL_LOG
            if( mNotificationsList != null )
                D.Log( mNotificationsList.Count );
            else
                D.Log( "mNotificationsListCount = 0" );
       #endif
        }
    }
    
    static private void SaveNotificationsData()
    {
        string content = JsonConvert.SerializeObject( mNotificationsList, Newtonsoft.Json.Formatting.Indented );
        RMSGlobal.SaveFile( StringUtil.ToBytes( content ), mFileName, false, false );
    }

    static private void ClearAllNotifications()
    {
        if( mNotificationsList == null ) return;

        sNotifications[] notifications = mNotificationsList.Values.ToArray ();
        for( int i = 0; i < notifications.Length; i++ )
        {
            EtceteraAndroid.cancelNotification( notifications[i].Idx );
        }
        mNotificationsList.Clear ();
    }

    static private void AddNotifications( long secondsFromNow, string title, string subtitle )
    {
        sNotifications notification;
        notification = new sNotifications ();
        notification.Idx = EtceteraAndroid.scheduleNotification( secondsFromNow, title, subtitle, subtitle, string.Empty );
        notification.DelayTime = secondsFromNow;
        if( mNotificationsList != null )
        {
            if( !mNotificationsList.ContainsKey( notification.Idx ) )
                mNotificationsList.Add( notification.Idx, notification );
        }
        else
        {
            mNotificationsList = new Dictionary<int, sNotifications >();
            mNotificationsList.Add( notification.Idx, notification );
        }
    }

    static private void SetNotificationsTime ()
    {
        ClearAllNotifications ();

        List<int> eatCookieTimes = GetEatCookieTime( );
        List<int> oxTimes = GetOXGameTime( );
        List<int> sharedAnimosity  = GetSharedAnimosityTime( EActivity.PublicEnemy );
        List<int> guildWar         = GetSharedAnimosityTime( EActivity.ArathiBasin );

        for( int i = 0; i < eatCookieTimes.Count; ++i )
            AddNotifications( eatCookieTimes[i], mTitle, mPWMsg );

        for( int i = 0; i < oxTimes.Count; ++i )
            AddNotifications( oxTimes[i], mTitle, mOXMsg );

        for( int i = 0; i < sharedAnimosity.Count; ++i )
            AddNotifications( sharedAnimosity[i], mTitle, mSharedAnimosityMsg );

        for( int i = 0; i < guildWar.Count; ++i )
            AddNotifications( guildWar[i], mTitle, mGuildWarMsg );

        if( mNotificationsList.Count > 0 )
            SaveNotificationsData ();
    }

    static private List<int> GetOXGameTime()
    {
        int dayCount = 5;
        List<int> listTime = new List<int>();
        DateTime currDateTime = Singleton<Role>.Inst.serverDateTime;
        DateTime tempCurr = new DateTime( currDateTime.Year,  currDateTime.Month,  currDateTime.Day, 
                                          20, 30, currDateTime.Second, 0);
        for( int i=0; i<dayCount; ++i )
        {
            if( tempCurr > currDateTime )
                listTime.Add( (int)tempCurr.Subtract( currDateTime ).TotalSeconds );

            tempCurr = tempCurr.AddDays( 1 );
        }

        return listTime;
    }

    static private List<int> GetEatCookieTime ()
    {
        bool isPassLevel = false;
        foreach( var item in Singleton<Data>.Inst.functionUIData.Values )
        {
            if( item.kind == EUIFunction.EatCookie && Singleton<Role>.Inst.roleData.level >= item.conditionValue )
            {
                isPassLevel = true;
                break;
            }
        }

        if( !isPassLevel )
            return new List<int>();

        int dayCount = 5;
        List<int> listTime = new List<int>();
        DateTime currDateTime = Singleton<Role>.Inst.serverDateTime;
        List<DateTime> listDate = new List<DateTime>();
        for( int i=0; i<Singleton<Data>.Inst.eatCookieData.Length; ++i )
        {
            DateTime tempDateTime = new DateTime( currDateTime.Year, currDateTime.Month, currDateTime.Day, (int)Singleton<Data>.Inst.eatCookieData[i].startTime, 0, currDateTime.Second, 0);
            listDate.Add( tempDateTime );
        }

        for( int i=0; i<dayCount; ++i )
        {
            for( int j=0; j<listDate.Count; ++j )
            {
                if( listDate[j] > currDateTime )
                    listTime.Add( (int)listDate[j].Subtract( currDateTime ).TotalSeconds );
                
                listDate[j] = listDate[j].AddDays( 1 );
            }
        }
        
        return listTime;
    }

    static private List<int> GetSharedAnimosityTime( EActivity kind )
    {
        List<int> listTimes = new List<int>();
        DateTime currDateTime = Singleton<Role>.Inst.serverDateTime;
        foreach( var item in Singleton<Data>.Inst.activityData.Values )
        {
            if( item.activityKind != kind )
                continue;
            
            if( item.startYear == 0 && item.startMonth == 0 && item.startDay == 0 )
            {
                int time = 0;
                if( item.weekFlag.sunday && TryGetSharedAnimosityTime(out time, DayOfWeek.Sunday, item ) )
                    listTimes.Add(time);
                if( item.weekFlag.monday && TryGetSharedAnimosityTime(out time, DayOfWeek.Monday, item ) )
                    listTimes.Add(time);
                if( item.weekFlag.tuesday && TryGetSharedAnimosityTime(out time, DayOfWeek.Tuesday, item ) )
                    listTimes.Add(time);
                if( item.weekFlag.wednesday && TryGetSharedAnimosityTime(out time, DayOfWeek.Wednesday, item ) )
                    listTimes.Add(time);
                if( item.weekFlag.thursday && TryGetSharedAnimosityTime(out time, DayOfWeek.Thursday, item ) )
                    listTimes.Add(time);
                if( item.weekFlag.friday && TryGetSharedAnimosityTime(out time, DayOfWeek.Friday, item ) )
                    listTimes.Add(time);
                if( item.weekFlag.saturday && TryGetSharedAnimosityTime(out time, DayOfWeek.Saturday, item ) )
                    listTimes.Add(time);
            }
            else
            {
                if( currDateTime < item.startDate || currDateTime > item.endDate )
                    continue;
                
                int time = 0;
                if( item.weekFlag.sunday && TryGetSharedAnimosityTime(out time, DayOfWeek.Sunday, item ) )
                    listTimes.Add(time);
                if( item.weekFlag.monday && TryGetSharedAnimosityTime(out time, DayOfWeek.Monday, item ) )
                    listTimes.Add(time);
                if( item.weekFlag.tuesday && TryGetSharedAnimosityTime(out time, DayOfWeek.Tuesday, item ) )
                    listTimes.Add(time);
                if( item.weekFlag.wednesday && TryGetSharedAnimosityTime(out time, DayOfWeek.Wednesday, item ) )
                    listTimes.Add(time);
                if( item.weekFlag.thursday && TryGetSharedAnimosityTime(out time, DayOfWeek.Thursday, item ) )
                    listTimes.Add(time);
                if( item.weekFlag.friday && TryGetSharedAnimosityTime(out time, DayOfWeek.Friday, item ) )
                    listTimes.Add(time);
                if( item.weekFlag.saturday && TryGetSharedAnimosityTime(out time, DayOfWeek.Saturday, item ) )
                    listTimes.Add(time);
            }
        }

        return listTimes;
    }

    static private bool TryGetSharedAnimosityTime(out int times, DayOfWeek dayOfWeek, ActivityData activityData )
    {
        bool success = false;
        DateTime currDateTime = Singleton<Role>.Inst.serverDateTime;
        times = 0;
        
        if( currDateTime.DayOfWeek == dayOfWeek )
        {
            DateTime tempDateTime = new DateTime(currDateTime.Year, currDateTime.Month, currDateTime.Day,
                                                 activityData.startHour, activityData.startMinute, currDateTime.Second, 0);
            if( tempDateTime.Subtract( currDateTime.AddMinutes( 3 ) ).TotalSeconds > 0 )
                success = true;
            
            times = (int)tempDateTime.Subtract( currDateTime.AddMinutes( 3 ) ).TotalSeconds;
        }
        else if( currDateTime.DayOfWeek > dayOfWeek )
        {
            int diffCount = (int)dayOfWeek - (int)currDateTime.DayOfWeek + 7;
            
            DateTime tempDateTime = new DateTime(currDateTime.Year, currDateTime.Month, currDateTime.Day,
                                                 activityData.startHour, activityData.startMinute, currDateTime.Second, 0);
            tempDateTime = tempDateTime.AddDays( diffCount );
            
            if( tempDateTime.Subtract( currDateTime.AddMinutes( 3 ) ).TotalSeconds > 0 )
                success = true;
            
            times = (int)tempDateTime.Subtract( currDateTime.AddMinutes( 3 ) ).TotalSeconds;
        }
        else if( currDateTime.DayOfWeek < dayOfWeek )
        {
            int diffCount = (int)dayOfWeek - (int)currDateTime.DayOfWeek;
            
            DateTime tempDateTime = new DateTime(currDateTime.Year, currDateTime.Month, currDateTime.Day,
                                                 activityData.startHour, activityData.startMinute, currDateTime.Second, 0);
            tempDateTime = tempDateTime.AddDays( diffCount );
            
            if( tempDateTime.Subtract( currDateTime.AddMinutes( 3 ) ).TotalSeconds > 0 )
                success = true;
            
            times = (int)tempDateTime.Subtract( currDateTime.AddMinutes( 3 ) ).TotalSeconds;
        }

        return success;
    }
}
