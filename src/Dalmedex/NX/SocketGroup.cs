/*
 * Group names used to tag sockets; GameNetWork tags its socket with Game.
 */
namespace Dalmedex.NX
{
    public class SocketGroup
    {
        public const string Game = "game";
        public const string Chat = "chat";
    }
}
