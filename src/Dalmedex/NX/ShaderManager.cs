/*
 * Loads the shader asset bundle once through ResourceManager and serves shaders by name from that
 * loader. ShaderEffectType and ShaderConfig hold the name strings callers pass to GetShader.
 * GetShader returns null until Init has been called.
 */
using Resource;
using System;
using UnityEngine;

namespace Dalmedex.NX
{
    public class ShaderEffectType
    {
        public const string AlphaChange = "nx_alpha_change";
        public const string BeAttack = "nx_character_beattack";
        public const string Character = "nx_character";
        public const string CharacterOcclusion = "nx_character_occlusion";
    }

    public class ShaderConfig
    {
        public const string UIGrayPath = "nx_ui_gray";
        public const string UIGrayVerticalPath = "nx_ui_gray_vertical";
        public const string UIRegionClipPath = "nx_ui_region_clip";
        public const string UIPanelClip = "nx_clip";
        public const string UIColorAdditivePath = "nx_color_additive";
        public const string UISplitAlpha = "nx_ui_split_alpha";
        public const string UICameraTexNormal = "nx_ui_texture";
    }

    public class ShaderManager
    {
        private static ShaderManager m_instance;
        private AssetBundleLoader m_shaderLoader;

        public static ShaderManager Instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new ShaderManager();
                }
                return m_instance;
            }
        }

        public void Init(Action call)
        {
            m_shaderLoader = new ABFileLoader("shader/shaderobj", true);
            // The field is overwritten with whatever LoadLoader returns, so GetShader uses that
            // returned loader. The callback ignores the loader argument and invokes call without a
            // null check, so call must be non-null.
            m_shaderLoader = ResourceManager.Instance.LoadLoader(m_shaderLoader, delegate (AssetBundleLoader info)
            {
                call();
            }, false);
        }

        public Shader GetShader(string name)
        {
            if (m_shaderLoader != null)
            {
                // LoadAsset<Shader> looks the shader up inside the shader bundle by its asset
                // name.
                return m_shaderLoader.LoadAsset<Shader>(name);
            }
            return null;
        }
    }
}
