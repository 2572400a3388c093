using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public static class Tracking
{
    private static bool _doDebugLogs = true;
    
    #region EVENTS AND KEYS

    private static readonly string EVENT_SECTION_STARTED        = "SectionStarted";
    private static readonly string EVENT_SECTION_COMPLETED      = "SectionEnded";
    private static readonly string EVENT_GAME_COMPLETE          = "GameComplete";
    private static readonly string EVENT_ENDING_HAPPENED        = "EndingHappened";
    private static readonly string EVENT_NAMED_CAR              = "CarNamed";
    private static readonly string EVENT_NAMED_SQUIRREL         = "SquirrelNamed";
    private static readonly string EVENT_GAME_QUIT              = "QuitGame";
    
    private static readonly string KEY_SECTION_NAME             = "SectionName";
    private static readonly string KEY_ENDING_TYPE              = "EndingType";
    private static readonly string KEY_MOOD                     = "Mood";
    private static readonly string KEY_CAR_NAME                 = "CarName";
    private static readonly string KEY_SQUIRREL_NAME            = "SquirrelName";
    private static readonly string KEY_GOOD_ENDING              = "GoodEnding";
    private static readonly string KEY_MID_ENDING_LEAVE         = "MidEndingLeave";
    private static readonly string KEY_MID_ENDING_STAY          = "MidEndingStay";
    private static readonly string KEY_BAD_ENDING               = "BadEnding";
    private static readonly string KEY_NUM_COMPLETES            = "NumCompletes";
    
    #endregion EVENTS AND KEYS
    
    #region PLAYER TRACKING
    
    public static void TrackGameFinished (int numCompletes)
    {
	TrackEvent (EVENT_GAME_COMPLETE, KEY_NUM_COMPLETES, numCompletes);
    }
    
    public static void TrackSectionStarted (string section)
    {
	TrackEvent (EVENT_SECTION_STARTED, KEY_SECTION_NAME, section);
    }
    
    public static void TrackSectionEnded (string section)
    {
	TrackEvent (EVENT_SECTION_COMPLETED, KEY_SECTION_NAME, section);
    }
    
    public static void TrackNamedCar (string name)
    {
	TrackEvent (EVENT_NAMED_CAR, KEY_CAR_NAME, name);
    }
    
    public static void TrackNamedSquirrel (string name)
    {
	TrackEvent (EVENT_NAMED_SQUIRREL, KEY_SQUIRREL_NAME, name);
    }
    
    public static void TrackGameQuit (string currentSection)
    {
	TrackEvent (EVENT_GAME_QUIT, KEY_SECTION_NAME, currentSection);
    }
    
    public static void TrackEndingHappened (Ending ending, int mood)
    {
	string endingString = KEY_GOOD_ENDING;
	switch (ending)
	{
	    case Ending.MidLeave:
		endingString = KEY_MID_ENDING_LEAVE;
		break;
	    case Ending.MidStay:
		endingString = KEY_MID_ENDING_STAY;
		break;
	    case Ending.Bad:
		endingString = KEY_BAD_ENDING;
		break;
	}
	TrackDoubleEvent (EVENT_ENDING_HAPPENED, KEY_ENDING_TYPE, endingString, KEY_MOOD, mood);
    }

    #endregion PLAYER TRACKING

    #region SENDING DATA
    private static void TrackEvent (string eventName, string dataKey, object eventData)
    {
        if (_doDebugLogs)
        {
	    Debug.Log ("<color=lightblue>Tracking: "+eventName + " - " + dataKey + ":" + eventData+" </color>");
        }

        #if !UNITY_EDITOR && !DISABLE_TRACKING
	    Analytics.CustomEvent (eventName, new Dictionary<string, object>{{dataKey, eventData}});
        #endif
    }

    private static void TrackDoubleEvent (string eventName, string dataKey1, object eventData1, string dataKey2, object eventData2)
    {
        if (_doDebugLogs)
            Debug.Log ("<color=lightblue>Tracking: "+eventName + " - " + dataKey1 + ":" + eventData1 +" \n "+ dataKey2 + ":" + eventData2+" </color>");

        #if !UNITY_EDITOR && !DISABLE_TRACKING
	    Analytics.CustomEvent (eventName, new Dictionary<string, object>{{dataKey1, eventData1}, {dataKey2, eventData2}});
        #endif
    }

    private static void TrackTripleEvent (string eventName,
					  string dataKey1, object eventData1,
					  string dataKey2, object eventData2,
					  string dataKey3, object eventData3)
    {
        if (_doDebugLogs)
            Debug.Log ("<color=lightblue>Tracking: "+eventName + " - " + dataKey1 + ":" + eventData1 +" \n "+ dataKey2 + ":" + eventData2 +" \n "+ dataKey3 + ":" + eventData3+" </color>");

        #if !UNITY_EDITOR && !DISABLE_TRACKING
	    Analytics.CustomEvent (eventName, new Dictionary<string, object>
	    {
		{dataKey1, eventData1},
		{dataKey2, eventData2},
		{dataKey3, eventData3}
	    });
        #endif
    }

    #endregion SENDING DATA
}
