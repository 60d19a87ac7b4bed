/*
 * Deserializes protobuf messages away from the caller's thread. UnSerialize queues the bytes,
 * target type and callback under a lock and starts one background thread if none is running.
 * DoWork takes the requests present when it begins, deserializes each with protobuf-net's default
 * RuntimeTypeModel and calls each callback itself, then removes that batch. The callbacks
 * therefore do not run on the thread that called UnSerialize.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using ProtoBuf;
using ProtoBuf.Meta;
using UnityEngine;

namespace Dalmedex.NX
{
    public class UnSerialProto
    {
        private class UnSerialData
        {
            public byte[] data;
            public Type type;
            public OnUnSerializeBack callback;

            public UnSerialData(byte[] data, Type type, OnUnSerializeBack callback)
            {
                this.data = data;
                this.type = type;
                this.callback = callback;
            }
        }

        public static UnSerialProto Instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new UnSerialProto();
                }
                return m_instance;
            }
        }

        public delegate void OnUnSerializeBack(object data);

        public void UnSerialize(byte[] bytes, Type type, OnUnSerializeBack onBack)
        {
            lock (m_listRequest)
            {
                m_listRequest.Add(new UnSerialData(bytes, type, onBack));
            }
            if (m_thread == null)
            {
                m_workerObject = new ThreadWorker(DoWork);
                m_thread = new Thread(m_workerObject.DoWord);
                m_thread.Start();
            }
        }

        /// <summary>
        /// Abort is skipped when the worker itself calls this, as DoWork does on an empty queue.
        /// Clearing m_thread lets the next UnSerialize start a fresh thread.
        /// </summary>
        public void StopUnSerialize()
        {
            if (m_thread != null)
            {
                m_workerObject.RequestStop();
                if (m_thread != Thread.CurrentThread) m_thread.Abort();
                m_thread = null;
            }
        }

        /// <summary>
        /// Handles the requests queued when it starts; the stop on an empty queue is decided under
        /// the lock, so UnSerialize either adds before it or sees m_thread cleared and starts a new
        /// worker.
        /// </summary>
        void DoWork()
        {
            int count;
            lock (m_listRequest)
            {
                count = m_listRequest.Count;
                if (count == 0)
                {
                    StopUnSerialize();
                }
            }
            for (int i = 0; i < count; ++i)
            {
                UnSerialData data;
                lock (m_listRequest)
                {
                    // Indexing under the lock is needed because UnSerialize may append at the same
                    // time; entries below count stay in place until the final RemoveRange.
                    data = m_listRequest[i];
                }
                using (MemoryStream stream = new MemoryStream(data.data))
                {
                    object temp = null;
                    // A parse failure is swallowed, so the callback still runs and receives null.
                    try
                    {
                        temp = RuntimeTypeModel.Default.Deserialize(stream, null, data.type);
                    }
                    catch(Exception) { }
                    data.callback(temp);
                }
            }
            lock (m_listRequest)
            {
                // Only the handled batch is removed. A request added while it ran sits after index
                // count and moves to the front for the next pass.
                m_listRequest.RemoveRange(0, count);
            }
        }

        private Thread m_thread;
        private ThreadWorker m_workerObject;
        private List<UnSerialData> m_listRequest = new List<UnSerialData>();

        private static UnSerialProto m_instance;
    }
}
