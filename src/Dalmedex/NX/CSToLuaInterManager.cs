/*
 * Static helpers called from Lua scripts. They cover component lookup and creation by short type
 * name, reparenting and child lookup for NGUI objects, and button and event-delegate binding. They
 * also provide MD5 hashing and arithmetic on 64-bit values done in C#. The name table maps the
 * strings Lua passes to the Component types used by the string overloads.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Dalmedex.NX
{
    public class CSToLuaInterManager
    {

        /// <summary>
        /// Only listed names resolve. An unlisted name makes the string overloads throw
        /// KeyNotFoundException from the dictionary indexer.
        /// </summary>
        static Dictionary<string, Type> m_dicComponentType = new Dictionary<string, Type>
        {
            //====debug=====tool=====
            {"UIRoot",typeof(UIRoot)},
            {"Camera",typeof(Camera)},
            {"UICamera",typeof(UICamera)},

            //==common==common== 
            {"UILabel",typeof(UILabel)},
            {"UISprite",typeof(UISprite)},
            {"UIButton",typeof(UIButton)},
            {"UIButtonScale",typeof(UIButtonScale)},
            {"UIPanel",typeof(UIPanel)},
            {"UITexture",typeof(UITexture)},
            {"UIScrollView",typeof(UIScrollView)},
            {"UITable",typeof(UITable)},
            {"UIInput",typeof(UIInput)},
            {"NxScrollPage",typeof(NxScrollPage)},
            
            {"UITweener",typeof(UITweener)},
            {"TweenPosition",typeof(TweenPosition)},
            {"TweenRotation",typeof(TweenRotation)},
            {"TweenScale",typeof(TweenScale)},
            {"TweenColor",typeof(TweenColor)},
            {"TweenHeight",typeof(TweenHeight)},
            {"TweenFill",typeof(TweenFill)},
            
            {"UIEventListener",typeof(UIEventListener)},

            {"NxScrollPageEvent",typeof(NxScrollPageEvent)},
            
            
            {"UIButtonColor",typeof(UIButtonColor)},
            {"UIToggle",typeof(UIToggle)},
            {"UIWidget",typeof(UIWidget)},
            {"BoxCollider2D",typeof(BoxCollider2D)},


            //==大厅==大厅== 
            {"UIPopupList",typeof(UIPopupList)},


            //=====战斗==游戏== 
            {"UIGrid",typeof(UIGrid)},
            {"NxEffectReset",typeof(NxEffectReset)},
            
            {"TweenAlpha",typeof(TweenAlpha)},
            {"SceneScrollScript",typeof(SceneScrollScript)},

            {"UISlider",typeof(UISlider)},
            {"TweenLabelNum",typeof(TweenLabelNum)},
            {"TweenWidth",typeof(TweenWidth)},
            {"SpriteRenderer",typeof(SpriteRenderer)},

            {"NxTweener",typeof(NxTweener)},
            {"Animator",typeof(Animator)},
            {"NxTweenPosition",typeof(NxTweenPosition)},
            {"NxTweenApha",typeof(NxTweenApha)},
            {"NxTweenScale",typeof(NxTweenScale)},
            {"NxTweenPhysics",typeof(NxTweenPhysics)},
            {"TweenLabelShow",typeof(TweenLabelShow)},
            {"TweenBezier",typeof(TweenBezier)},
            {"NxSortBehavior",typeof(NxSortBehavior)},
            {"LineRenderer",typeof(LineRenderer)},
            {"SynchroEffect",typeof(SynchroEffect)},
            
            {"UIViewport",typeof(UIViewport)},
            {"SkeletonAnimation", typeof(Spine.Unity.SkeletonAnimation)}

        };


        /// <summary>
        /// Logs the first value as an error, then each extra argument as index:value. For example,
        /// PrintType("a", 1, 2) logs "===a", then "0:1" and "1:2".
        /// </summary>
        public static void PrintType(object obj, params object[] param)
        {
            Debug.LogError("===" + obj);
            for (int i = 0; i < param.Length; i++)
            {
                Debug.Log(i + ":" + param[i]);
            }
        }

        /// <summary>
        /// Hashes the UTF-8 bytes of the string and returns the 16-byte digest as 32 lowercase hex
        /// digits. "x2" pads each byte, so 0x0A becomes "0a".
        /// </summary>
        public static string GetMD5(string str)
        {

            MD5 md5 = MD5.Create();
            byte[] result = md5.ComputeHash(Encoding.UTF8.GetBytes(str));
            StringBuilder sb = new StringBuilder();
            //遍历字节数组，变成字符串
            for (int i = 0; i < result.Length; i++)
            {
                //把不同的类型，统一变成16进制的字符串
                sb.Append(result[i].ToString("x2"));
            }
            return sb.ToString();
        }


        #region==long运算改造==

        /// <summary>
        /// Forwards a measured delay to NetWorkPing.
        /// </summary>
        public static void UpdatePingValue(float fltDelayTime)
        {
            NetWorkPing.AddPingValue(fltDelayTime);
        }


        /// <summary>
        /// The operands stay 64-bit integers throughout. Results go back as long or bool, except
        /// for the two division helpers.
        /// </summary>
        public static long LongSub(long a, long b)
        {
            return a - b;
        }
        public static long LongAdd(long a, long b)
        {
            return a + b;
        }
        /// <summary>
        /// Divides as doubles and narrows the result to float, so 7/2 gives 3.5. A zero divisor
        /// gives infinity or NaN instead of an exception.
        /// </summary>
        public static float LongDiv(long a, long b)
        {
            return (float)((double)a / (double)b);
        }

        /// <summary>
        /// Floors toward negative infinity, so -7/2 gives -4, not the -3 that integer division
        /// gives.
        /// </summary>
        public static float LongDivFloor(long a, long b)
        {
            return (float)Math.Floor((double)a / (double)b);
        }

        /// <summary>
        /// Returns whether a is greater than b, not the larger value.
        /// </summary>
        public static bool LongMax(long a, long b)
        {
            return a > b;
        }

        public static bool LongEquip(long a, long b)
        {
            return a == b;
        }

        /// <summary>
        /// True when a is at most b.
        /// </summary>
        public static bool LongNoMax(long a, long b)
        {
            return a <= b;
        }

        /// <summary>
        /// The product is computed as a double and truncated toward zero, so 1.5 × 3 = 4.5 gives 4
        /// and -4.5 gives -4. Long values beyond 2^53 can lose precision in the double.
        /// </summary>
        public static long LongMul(double flt, long lg)
        {
            return (long)(flt * lg);
        }


        #endregion

        public static void OnIntoGame()
        {
            // Looks up the proxy registered as "Lua" on the facade and forwards the game-entry
            // call.
            AppFacde.Instance.RetrieveProxy<LuaProxy>("Lua").OnIntoGame();
        }
        #region ==按钮绑定事件==
        public static void AddButtonClick(GameObject obj, EventDelegate.Callback func)
        {
            // If NxUICommonTools finds no UIButton, nothing is bound. Each call appends another
            // handler, so binding twice runs func twice per click.
            UIButton btn = NxUICommonTools.GetChild<UIButton>(obj, null);
            if (null != btn)
            {
                btn.onClick.Add(new EventDelegate(func));
            }
        }

        public static void AddButtonClick(UIButton obj, EventDelegate.Callback func)
        {
            if (null != obj)
            {
                obj.onClick.Add(new EventDelegate(func));
            }
        }

        /// <summary>
        /// A null callback clears the whole list, removing every delegate in it, not just one.
        /// Otherwise func is added, as one-shot by default.
        /// </summary>
        public static void SetEventDelegate(List<EventDelegate> list, EventDelegate.Callback func, bool isOneShot = true)
        {
            if (null == func)
            {
                list.Clear();
            }
            else
            {
                EventDelegate.Add(list, func, isOneShot);
            }
        }
        #endregion

        #region==游戏物体接口==
        public static void SetGameObjectParent(GameObject obj, GameObject parent, bool bReset = true)
        {
            // Does nothing when the parent is null or is already the parent, so the layer and the
            // transform reset are not reapplied in that case.
            if (null == parent || obj.transform.parent == parent.transform)
            {
                return;
            }
            obj.transform.parent = parent.transform;
            NxUICommonTools.SetGameObjectLayer(obj, parent.layer);
            if (bReset)
            {
                obj.transform.localScale = Vector3.one;
                obj.transform.localPosition = Vector3.zero;
            }
            // Tells the NGUI components under obj that their parent has changed.
            NGUITools.MarkParentAsChanged(obj);
        }

        public static void SetGameObjectLayer(GameObject obj, int layer)
        {
            NGUITools.SetLayer(obj, layer);
        }

        public static GameObject GetChild(Transform tr, string path)
        {
            // Transform.Find takes a path relative to tr, such as "Panel/Button", and returns null
            // when no child matches.
            var trChild = tr.Find(path);
            return null != trChild ? trChild.gameObject : null;
        }
        public static GameObject GetChild(GameObject obj, string path)
        {
            var trChild = obj.transform.Find(path);
            return null != trChild ? trChild.gameObject : null;
        }

        /// <summary>
        /// The string overloads resolve the type through the name table. A null obj returns null,
        /// but an unknown name still throws.
        /// </summary>
        public static Component AddComponent(GameObject obj, string name)
        {
            if (null != obj)
            {
                return obj.AddComponent(m_dicComponentType[name]);
            }
            return null;
        }
        public static Component AddComponent(GameObject obj, Type type)
        {
            if (null != obj)
            {
                return obj.AddComponent(type);
            }
            return null;
        }

        public static Component GetComponent(GameObject obj, string name)
        {
            if (null != obj)
            {
                return obj.GetComponent(m_dicComponentType[name]);
            }
            return null;
        }
        /// <summary>
        /// Returns null for a null obj, which lets GetChildComponent pass a missing child straight
        /// through.
        /// </summary>
        public static Component GetComponent(GameObject obj, Type type)
        {
            if (null != obj)
            {
                return obj.GetComponent(type);
            }
            return null;
        }

        /// <summary>
        /// Returns the existing component or adds one. Unlike AddComponent and GetComponent, this
        /// does not check obj for null.
        /// </summary>
        public static Component TryGetComponent(GameObject obj, string name)
        {
            var component = obj.GetComponent(m_dicComponentType[name]);
            if (null == component)
            {
                component = obj.AddComponent(m_dicComponentType[name]);
            }
            return component;
        }

        public static Component TryGetComponent(GameObject obj, Type type)
        {
            var component = obj.GetComponent(type);
            if (null == component)
            {
                component = obj.AddComponent(type);
            }
            return component;
        }

        public static Component GetChildComponent(GameObject obj, string path, string name)
        {
            // A missing child passes null to GetComponent, which then returns null.
            var child = NxUICommonTools.GetChild(obj, path);
            return GetComponent(child, name);
        }
        public static Component GetChildComponent(GameObject obj, string path, Type type)
        {
            var child = NxUICommonTools.GetChild(obj, path);
            return GetComponent(child, type);
        }
        #endregion
        //公告专用
        public static void RevertPosition(UIScrollView scroll)
        {
            // Acts only on an active scroll view. It recomputes the content bounds, then sets the
            // drag amount to the offset of the content pivot. The first call leaves the scroll
            // bars alone and the second one updates them.
            if (NGUITools.GetActive(scroll))
            {
                scroll.InvalidateBounds();
                Vector2 po = NGUIMath.GetPivotOffset(scroll.contentPivot);
                scroll.SetDragAmount(po.x, po.y, false);
                scroll.SetDragAmount(po.x, po.y, true);
            }


        }
    }
}
