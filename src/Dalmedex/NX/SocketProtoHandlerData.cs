/*
 * Holds, for one command number, an optional parameter object and a list of Lua handlers that
 * starts empty; GameNetWork keys these by command, and RemoveLuaProto removes handlers from the
 * list.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Dalmedex.NX
{
    public class SocketProtoHandlerData
    {
        public ushort m_cmd;
        public object m_parms;
        public List<OnLuaSocketMessage> m_onLuaMessage;

        public SocketProtoHandlerData(ushort cmd, object parms = null)
        {
            m_cmd = cmd;
            m_parms = parms;
            m_onLuaMessage = new List<OnLuaSocketMessage>();
        }

    }
}
