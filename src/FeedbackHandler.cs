/*
 * Sends player feedback as one HTTP GET whose query string carries the escaped text, the platform,
 * the device identifier and the play count. It blocks until the request finishes and returns true
 * only when no error is reported.
 */
using UnityEngine;
using System;

public class FeedbackHandler
{
    public static bool SendFeedback( string text )
    {
        // build the uri
        string tmpSendTo = "http://www.feedback.example/API_SetFeedback.aspx?GameName=TrafficRace3D2_" + Application.platform.ToString() + 
                    "&Name=na&Email=na&Feedback=" + WWW.EscapeURL(text) +
                    "&PlayerUniqueId=" + SystemInfo.deviceUniqueIdentifier +
                    "&NumberOfTimesPlayed=" + GameGlobals.numberOfTimesPlayed + "" +
                    "&FreeVersion=" + 1 +
                    "&HackingThis=IsNotVeryHardSoWhyTry";

        WWW www = new WWW(tmpSendTo);

        // Waits on the calling thread until the request is done, so the error check below sees a
        // finished result.
        WaitForResponse(www);

        if (String.IsNullOrEmpty(www.error))
        {
            Utils.DebugLog("HTTP feedback Sent");
            return true;
        }
        else
        {
            Utils.DebugLog("HTTP feedback error: " + www.error);
            Utils.DebugLog("URL: " + tmpSendTo);
            
            return false;
        }
    }


    private static void WaitForResponse( WWW www )
    {
        do { } while (!www.isDone);
    }
}
