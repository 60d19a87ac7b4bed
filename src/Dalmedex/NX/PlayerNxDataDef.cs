/*
 * Keys read from the Lua "faceRoledata" table when ClientErrorManager fills in a report.
 */
using UnityEngine;

namespace Dalmedex.NX {
	public class PlayerNxDataDef
	{
		public const string intRoleId = "intRoleId";
		public const string strRoleName = "strRoleName";
		public const string strPlatform = "strPlatform";
		public const string intServerId = "intServerId";
	}
}
