/*
 * Maps an icon category flag to a resource path template and loads textures into NGUI UITexture
 * widgets through ResourceManager. GetIconPath turns a bare name into a category folder path.
 * GetIconTexture records the requested path on the widget's NxAutoTexture before starting the
 * load. When the load finishes, the callback compares that component's strName with the requested
 * path, and if they differ it unloads the result instead of showing it. An empty path releases
 * whatever the widget's NxAutoTexture holds. The instance is created lazily on first access to
 * Instance.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dalmedex.NX
{
    public class IconModelPool
    {
        public Dictionary<int, List<string>> dicIconLiveAcross = new Dictionary<int, List<string>>();

        [LuaInterface.NoToLuaAttribute]
        public const int ROOT = 0;
        [LuaInterface.NoToLuaAttribute]
        public const int GOODS = 1;
        [LuaInterface.NoToLuaAttribute]
        public const int HEAD_ROLE = 2;
        [LuaInterface.NoToLuaAttribute]
        public const int HEAD_MON = 3;
        public const int CLOTH = 4;
        public const int MENKE = 5;
        [LuaInterface.NoToLuaAttribute]
        public const int WINDOW = 6;
        private static IconModelPool mInstance = null;

        public static IconModelPool Instance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = new IconModelPool();
                }
                return mInstance;
            }
        }

        /// <summary>
        /// Each category flag maps to a format template. For example, GetIconPath(GOODS, "sword")
        /// gives "Icon/Goods/sword", and ROOT's "{0}" returns the name unchanged.
        /// </summary>
        static Dictionary<int, string> dicIconStr = new Dictionary<int, string>()
        {
            { GOODS, "Icon/Goods/{0}" },
            { HEAD_ROLE, "Icon/RoleHead/{0}" },
            { HEAD_MON, "Icon/HeadMon/{0}" },						// 怪物
            { WINDOW, "Icon/Windows/{0}" },
            { CLOTH, "Icon/Cloth/{0}" },					//衣服
            { MENKE, "Icon/Menke/{0}" },						//门客
            { ROOT, "{0}" }
        };

        public static string GetIconPath(int intFlag, string path)
        {
            // A flag missing from the table, or a null or empty path, returns path as given. For
            // example, GetIconPath(99, "a") returns "a".
            if (dicIconStr.ContainsKey(intFlag) && !string.IsNullOrEmpty(path))
            {
                path = string.Format(dicIconStr[intFlag], path);
            }
            return path;
        }
       

        public void UnloadAsset(string path)
        {
            Resource.ResourceManager.Instance.Unload(path, true, false);
        }

        /// <summary>
        /// 获取图片
        /// </summary>
        /// <param name="path">路径</param>
        /// <param name="call">会在获取完成之后马上调用回调方法</param>
        public void GetIconTexture(string path, UITexture uitexture, TextureLoadedCall call = null, bool makePerfect = false)
        {
            if (null == uitexture)
            {
                // A null widget only logs, so call is never invoked for it.
                Debug.LogError("uitexture is null:" + path);
                return;
            }

            if (!string.IsNullOrEmpty(path))
            {
                NxAutoTexture autoTex = uitexture.GetComponent<NxAutoTexture>();
                if (null != autoTex)
                {
                    // The same path is already shown with a texture, so call runs at once with
                    // that texture and no load starts.
                    if (path == autoTex.strName && null != uitexture.mainTexture)
                    {
                        if (call != null) call(uitexture.mainTexture);
                        return;
                    }
                    else if (path == autoTex.strName)
                    {
                        // The same path is recorded but has no texture yet, so this returns
                        // without a second load and without invoking call.
                        return;
                    }
                }

                // The path is bound to the widget before the load, so the stale check in the
                // callback has something to compare against.
                autoTex = NxAutoTexture.Get(uitexture, path, true);
                Resource.ResourceManager.Instance.Load(path, delegate (Object obj, object parms)
                {
                    // A newer request for a different path replaced strName while this load was
                    // pending, so this asset is unloaded and the widget is left untouched.
                    if (autoTex.strName != path)
                    {
                        UnloadAsset(path);
                        return;
                    }

                    uitexture.mainTexture = (Texture)obj;
                    if (makePerfect)
                    {
                        // MakePixelPerfect resizes the widget to the new texture's native size.
                        uitexture.MakePixelPerfect();
                    }
                    if (call != null)
                    {
                        call((Texture)obj);
                    }
                }, uitexture, true
                );
            }
            else
            {
                NxAutoTexture autoTex = uitexture.GetComponent<NxAutoTexture>();
                if (null != autoTex)
                {
                    // With an empty path, the component's resource is released, but mainTexture is
                    // not reassigned here.
                    autoTex.ReleaseRes();
                }
            }
        }

        [LuaInterface.NoToLuaAttribute]
        public void DestroyAll(int intIconId = -1)
        {

        }
    }
}
