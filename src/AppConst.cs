/*
 * Holds build switches and path helpers that find Lua scripts and the app's writable data folder
 * for the current platform. The script lookups try a game-script folder first and then fall back
 * to a system-script folder. DataPath picks a root folder by checking the platform in a fixed
 * order.
 */
using UnityEngine;

public class AppConst
{
    public const bool DebugMode = false;                       //调试模式-用于内部测试
    public const bool LuaByteMode = false;                       //Lua字节码模式-默认关闭 
    public const bool LuaBundleMode = true;                     //Lua代码AssetBundle模式
    public const string LuaTempDir = "LuaFramework/LuaBytes/";             //临时目录.

    public const string ExtName = ".assetbundle";
    public const string AppName = "LuaFramework";              //应用程序名称

    /// <summary>
    /// Returns the path under Assets/LuaFramework/Lua when that file exists. Otherwise it returns
    /// the SystemLua path without checking that it exists, so the caller may get a path to a
    /// missing file.
    /// </summary>
    public static string LuaScriptPath(string fileName)
    {
        string path = string.Format("{0}/LuaFramework/Lua/{1}", Application.dataPath, fileName);
        if (System.IO.File.Exists(path))
        {
            return path;
        }
        path = string.Format("{0}/LuaFramework/SystemLua/{1}", Application.dataPath, fileName);
        return path;
    }

    /// <summary>
    /// Same lookup as LuaScriptPath, but under StreamingAssets/Window/LuaBytes.
    /// </summary>
    public static string LuaWinScriptPath(string fileName)
    {
        string path = string.Format("{0}/Window/LuaBytes/Lua/{1}", Application.streamingAssetsPath, fileName);
        if (System.IO.File.Exists(path))
        {
            return path;
        }
        path = string.Format("{0}/Window/LuaBytes/SystemLua/{1}", Application.streamingAssetsPath, fileName);
        return path;
    }

    /// <summary>
    ///程序数据保存目录  
    /// </summary>
    public static string DataPath
    {
        get
        {
            string appName = AppName.ToLower();
            // Mobile is tested first, so a mobile platform returns here before reaching any of the
            // platform checks below.
            if (Application.isMobilePlatform)
            {
                return Application.persistentDataPath + "/" + appName + "/";
            }
            if (Application.platform == RuntimePlatform.WindowsPlayer)
            {
                return Application.streamingAssetsPath + "/";
            }
            if (Application.platform == RuntimePlatform.OSXEditor)
            {
                // Cuts dataPath after its last slash to reach the project folder above Assets. For
                // example, "/work/Proj/Assets" gives "/work/Proj/luaframework/".
                int n = Application.dataPath.LastIndexOf('/');
                return Application.dataPath.Substring(0, n + 1) + appName + "/";
            }
            return "c:/" + appName + "/"; ;
        }
    }

    /// <summary>
    /// Both roots are computed once, when the class is first initialized.
    /// </summary>
    public static string ToLuaRoot = Application.dataPath + "/Scripts/Utilty/ToLua";    //表现层ToLua目录
    public static string LuaScriptRoot = Application.dataPath + "/LuaFramework";     //lua源码
}
