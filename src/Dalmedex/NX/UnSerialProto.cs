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

        public void StopUnSerialize()
        {
            if (m_thread != null)
            {
                m_workerObject.RequestStop();
                m_thread.Abort();
                m_thread = null;
            }
        }

        void DoWork()
        {
            if (m_listRequest.Count == 0)
            {
                StopUnSerialize();
            }
            for (int i = 0; i < m_listRequest.Count; ++i)
            {
                UnSerialData data = m_listRequest[i];
                using (MemoryStream stream = new MemoryStream(data.data))
                {
                    object temp = null;
                    try
                    {
                        temp = RuntimeTypeModel.Default.Deserialize(stream, null, data.type);
                    }
                    catch(Exception) { }
                    data.callback(temp);
                }
            }
            m_listRequest.Clear();
        }

        private Thread m_thread;
        private ThreadWorker m_workerObject;
        private List<UnSerialData> m_listRequest = new List<UnSerialData>();

        private static UnSerialProto m_instance;
    }
}
