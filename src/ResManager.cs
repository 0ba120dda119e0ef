using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads textures from the streaming assets (or Resources) and keeps them by url, so a page can
/// preload its art and ask for it again with GetAsset. DisposeAll frees what is not kept.
/// </summary>
public class ResManager
{
    public enum AssetType { Texture, Texture2D, Sprite }
    public enum AssetPath { StreamingAssets, Resources }

    [Serializable]
    public class Asset
    {
        public string url;
        public AssetType type;
        public AssetPath path;
        /// <summary>Kept through DisposeAll.</summary>
        public bool keep;
        public Texture2D texture;
        Sprite m_sprite;

        public Asset(string url, AssetType type, AssetPath path, bool keep)
        {
            this.url = url;
            this.type = type;
            this.path = path;
            this.keep = keep;
        }

        public Sprite sprite
        {
            get
            {
                if (m_sprite == null && texture != null)
                {
                    m_sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f, 100f);
                }
                return m_sprite;
            }
        }
    }

    private static ResManager m_instance;
    public static ResManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new ResManager();
            }
            return m_instance;
        }
    }

    public static string streamingAssetPath
    {
        get { return "file://" + Application.streamingAssetsPath + "/"; }
    }

    private readonly Dictionary<string, Asset> m_assets = new Dictionary<string, Asset>();

    public void LoadAsset(Asset asset, Action<Asset> callBack)
    {
        Asset loaded;
        if (!m_assets.TryGetValue(Key(asset.url, asset.path), out loaded))
        {
            loaded = asset;
            if (asset.path == AssetPath.Resources)
            {
                asset.texture = Resources.Load<Texture2D>(asset.url);
            }
            else
            {
                WWW www = new WWW(streamingAssetPath + asset.url);
                if (string.IsNullOrEmpty(www.error))
                {
                    asset.texture = www.texture;
                    asset.texture.name = asset.url;
                }
                www.Dispose();
            }
            if (asset.texture == null)
            {
                loaded = null;
            }
            else
            {
                m_assets[Key(asset.url, asset.path)] = asset;
            }
        }
        if (callBack != null)
        {
            callBack(loaded);
        }
    }

    public void LoadGroup(Asset[] assets, Action<Asset[]> callBack)
    {
        foreach (Asset asset in assets)
        {
            LoadAsset(asset, null);
        }
        if (callBack != null)
        {
            callBack(assets);
        }
    }

    /// <summary>An asset loaded before, or null.</summary>
    public Asset GetAsset(string url, AssetPath path)
    {
        Asset asset;
        return m_assets.TryGetValue(Key(url, path), out asset) ? asset : null;
    }

    public void DisposeAll()
    {
        foreach (string key in new List<string>(m_assets.Keys))
        {
            if (!m_assets[key].keep)
            {
                m_assets.Remove(key);
            }
        }
    }

    static string Key(string url, AssetPath path)
    {
        return path + ":" + url;
    }
}
