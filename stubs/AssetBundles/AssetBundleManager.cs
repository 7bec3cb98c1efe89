// Stand-in for Unity's AssetBundle Manager: no bundle is downloaded here, so assets come from the Unity stand-in's Resources as "<bundle>/<asset>".
using System;
using UnityEngine;

namespace AssetBundles
{
    public static class AssetBundleManager
    {
        public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, Type type)
            => new AssetBundleLoadAssetOperation(Resources.Load(assetBundleName + "/" + assetName, type));

        public static LoadedAssetBundle GetLoadedAssetBundle(string assetBundleName, out string error)
        {
            error = null;
            return null;
        }
    }
}
