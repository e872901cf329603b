/*
 * Writes log lines to a text file in release builds and routes them to DebugX in debug builds. The
 * path is worked out lazily on first use. SetLogPath fills the shared static paths that Log and
 * ErSystem's on-screen message both read. LogToPC forwards errors, exceptions and failed asserts
 * to Log. In release builds with an ErSystem registered, it also passes them to SaveError for a
 * screenshot.
 */
using System.IO;
using UnityEngine;

public static class DebugX
{
    public static void Log(string msg)
    {
    }

    public static void LogError(string msg, Object context)
    {
    }
}

public static class Log_Controller
{
    public static string s_LogPath = string.Empty;
    public static string t_Path = string.Empty;
    /// <summary>
    /// This counter is prefixed to debug messages with no separator: the fifth call with "msg"
    /// produces "5msg".
    /// </summary>
    public static long m_lineNum = 0;

    /// <summary>
    /// 로그 파일 경로 설정
    /// </summary>
    public static void SetLogPath()
    {
        string order = "/Log";
        string filename = "RatLog.txt";

        // Android writes under persistentDataPath and other platforms under dataPath. The Log
        // folder is created if it is missing, so later file opens find it.
        if (Application.platform == RuntimePlatform.Android)
        {
            t_Path = Application.persistentDataPath + order;
            s_LogPath = Application.persistentDataPath + order + "/" + filename;
        }
        else
        {
            t_Path = Application.dataPath + order;
            s_LogPath = Application.dataPath + order + "/" + filename;
        }

        if (!Directory.Exists(t_Path))
        {//경로에[Log] 폴더가 없으면
            DirectoryInfo di = Directory.CreateDirectory(t_Path);
        }
    }

    /// <summary>
    /// Has the shape of Unity's log callback. Warnings and plain logs are ignored.
    /// </summary>
    public static void LogToPC(string logString, string stackTrace, LogType type)
    {
        if (type == LogType.Exception || type == LogType.Error || type == LogType.Assert)
        {
            string msg = stackTrace + " : " + logString;

            if (Func.Instance._ErSystem != null)
            {
                if (!Debug.isDebugBuild)
                {
                    Func.Instance._ErSystem.SaveError(msg);
                }
            }

            Log_Controller.Log("LogToPC - " + msg);
        }
    }

    public static void ErLog(string _logmsg)
    {
        Log(_logmsg);
    }

    public static void DebugLog(string _logmsg)
    {
        DebugX.Log((++m_lineNum) + _logmsg);
    }

    /// <summary>
    /// Both branches set the path lazily, so Log works before anyone calls SetLogPath.
    /// </summary>
    public static void Log(string _logmsg)
    {
        if (Debug.isDebugBuild)
        {
            if (s_LogPath == string.Empty)
            {
                SetLogPath();
            }
            DebugX.Log((++m_lineNum) + _logmsg);
        }
        else
        {
            if (s_LogPath == string.Empty)
            {
                SetLogPath();
            }

            FileStream tFs = null;
            if (!File.Exists(s_LogPath))
            {
                tFs = new FileStream(s_LogPath, FileMode.Create, FileAccess.Write);
            }
            else
            {
                tFs = new FileStream(s_LogPath, FileMode.Append);
            }

            // The length is the current file size. Example: at 1,048,100 bytes the stream is
            // closed and reopened with Create, which empties the file before this line is written.
            if (tFs.Length > 1048000)//1000 KB가 넘어갈때 //파일 사이즈 넘어가면 초기화
            { //로그 수 제한하지 않고 용량 기준으로 파일사이즈 넘어가면 로그 덮어쓰기
                tFs.Close();
                tFs = new FileStream(s_LogPath, FileMode.Create, FileAccess.Write);
            }

            StreamWriter tSw = new StreamWriter(tFs);

            // Each line has the form "hh:mm:ss -- message" on a 12-hour clock.
            string sTimeData = System.DateTime.Now.ToString("hh:mm:ss") + " -- " + _logmsg;
            tSw.WriteLine(sTimeData);

            tSw.Close();
            tFs.Close();
        }
    }
}
