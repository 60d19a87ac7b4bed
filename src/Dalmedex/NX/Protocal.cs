/*
 * Command numbers 101 to 104, set aside for connection events: connect, exception, disconnect and
 * connect timeout.
 */
using UnityEngine;
using System;

namespace Dalmedex.NX
{
    public class Protocal
    {
        public const ushort Connect = 101;
        public const ushort Exception = 102;
        public const ushort Disconnect = 103;
        public const ushort ConnectTimeOut = 104;
    }
}
