// Stand-in for the AssetBundle Manager's AssetBundleLoadAssetOperation: a finished load that a coroutine can wait on.
using System.Collections;

namespace AssetBundles
{
    public class AssetBundleLoadAssetOperation : IEnumerator
    {
        readonly UnityEngine.Object asset;

        internal AssetBundleLoadAssetOperation(UnityEngine.Object asset) { this.asset = asset; }

        public T GetAsset<T>() where T : UnityEngine.Object => asset as T;
        public bool IsDone() => true;

        public object Current => null;
        public bool MoveNext() => !IsDone();
        public void Reset() { }
    }
}
