/*
 * Process-wide update and build parameters kept as static fields, with setters that turn tag
 * strings into NetworkType and VersionType values. NetworkType and VersionType are marked NoToLua,
 * and the int getters expose them as numbers.
 */
using System.Collections.Generic;
using LuaInterface;
using UnityEngine;

namespace Resource
{
	public class UpdateParmsData
	{
		/// <summary>
		/// 版本字符串对应类型
		/// </summary>
		[NoToLuaAttribute]
		public static Dictionary<string, VersionType> dicVersionType = new Dictionary<string, VersionType>
		{
			{ "release_ftp", VersionType.ReleaseFTP },
			{ "release_cdn", VersionType.ReleaseCDN },
			{ "copyright", VersionType.CopyRight },
			{ "stable", VersionType.Stable },
			{ "debug", VersionType.Debug },
		};

		public static bool isFirstEnterGame = false;

		public static bool isUpdate = false;

		public static bool isUseSDK = false;

		/// <summary>
		/// 白名单客户端（ios审核期间，白名单需要更多的功能）
		/// </summary>
		public static bool isInWhiteList = false;

		public static string buildTime = string.Empty;

		public static string strAppVersion = string.Empty;

		public static string strResVersion = string.Empty;

		public static string strCodeVersion = string.Empty;

		public static string strChanneld = string.Empty;

		public static string strGameChanneld = string.Empty;

		public static string strGameId = string.Empty;

		[NoToLuaAttribute]
		public static NetworkType networkType = NetworkType.LAN;

		[NoToLuaAttribute]
		public static VersionType versionType = VersionType.Debug;

		/// <summary>
		/// Joins the three version parts with dots, so "1", "2" and "3" give "1.2.3"; unset parts
		/// leave empty segments, as in "..".
		/// </summary>
		public static string version
		{
			get { return string.Format("{0}.{1}.{2}", strAppVersion, strResVersion, strCodeVersion); }
		}

        public static bool isPreServer
        {
            // True only when the stored value is exactly 1; a missing key reads as 0.
            get { return 1 == PlayerPrefs.GetInt("isPreServer", 0); }
        }

		public static void SetNetworkType(string tag)
		{
			// Only the exact lowercase "wan" selects WAN; any other tag, including null, gives
			// LAN.
			networkType = "wan" == tag ? NetworkType.WAN : NetworkType.LAN;
		}

		public static int GetNetworkType()
		{
			return (int)networkType;
		}

		public static void SetVersionType(string tag)
		{
			// The lookup is case-sensitive, so "Debug" is unknown and an unknown tag falls back to
			// Debug. A null tag makes ContainsKey throw ArgumentNullException.
			if (dicVersionType.ContainsKey(tag))
			{
				versionType = dicVersionType[tag];
			}
			else
			{
				versionType = VersionType.Debug;
			}
		}

		public static int GetVersionType()
		{
			return (int)versionType;
		}
	}
}
