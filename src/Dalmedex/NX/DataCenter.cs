/*
 * Holds a lazily created generic singleton and a worker that calls a delegate over and over until
 * it is stopped. Singleton<T>.Instance builds T on first read with no locking, and Exists reports
 * whether that has happened without creating it.
 */
using System;

namespace Dalmedex.NX
{
   public class Singleton<T> where T : new()
   {
      private static T m_instance;
      public static T Instance
      {
         get
         {
            if (null == m_instance)
               m_instance = new T();

            return m_instance;
         }
      }

      public static bool Exists
      {
         get
         {
            return (m_instance != null);
         }
      }
   }
}

namespace Dalmedex.NX
{
   public class ThreadWorker
   {
      private volatile bool m_shouldStop;
      private Action m_done;

      public ThreadWorker(Action done)
      {
         m_done = done;
      }

      /// <summary>
      /// Calls the delegate back to back with no wait until RequestStop sets the volatile flag from
      /// another thread; the flag is checked only between calls.
      /// </summary>
      public void DoWord()
      {
         while (!m_shouldStop)
         {
            m_done();
         }
      }

      public void RequestStop()
      {
         m_shouldStop = true;
      }
   }
}
