// Stand-in for the AssetBundle Manager's LoadedAssetBundle: a downloaded bundle (none are downloaded here).
using UnityEngine;

namespace AssetBundles
{
    public class LoadedAssetBundle
    {
        public AssetBundle m_AssetBundle;
    }
}
