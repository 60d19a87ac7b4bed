/*
 * Sends HTTP GET and POST requests through Unity's WWW class, running each as a coroutine hosted
 * on the ResourceManager instance. When a request completes, the callback gets true and the
 * response text, or false and null on error. The WWW object is disposed before the callback runs,
 * and a null callback is allowed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Dalmedex.NX
{
   public class HttpMgr
   {
      public static void Get(string url, HttpCallback callBack)
      {
         Resource.ResourceManager.Instance.StartCoroutine(YiledGet(url, callBack));
      }

      public static void Post(string url, string strJson, HttpCallback callBack)
      {
         Resource.ResourceManager.Instance.StartCoroutine(YieldPost(url, strJson, callBack));
      }

      private static IEnumerator YiledGet(string url, HttpCallback callBack)
      {
         WWW w = new WWW(url);
         yield return w;

         if (w.error != null)
         {
            Debug.LogError("post error is" + w.error);
            w.Dispose();
            if (callBack != null) callBack(false, null);
         }
         else
         {
            string result = w.text;
            w.Dispose();
            if (callBack != null) callBack(true, result);
         }
      }

      private static IEnumerator YieldPost(string url, string strJson, HttpCallback callBack)
      {
           // The JSON string is sent as UTF-8 bytes; giving WWW a body makes it issue a POST.
           WWW w = new WWW(url, System.Text.Encoding.UTF8.GetBytes(strJson));

         yield return w;

         if (w.error != null)
         {
            Debug.LogError("post error is" + w.error);
            w.Dispose();
            if (callBack != null) callBack(false, null);
         }
         else
         {
            string result = w.text;
            w.Dispose();
            if (callBack != null) callBack(true, result);
         }
      }
   }
}
