using System.Collections;
using UnityEngine;

namespace SolsaVo
{
    /// <summary>
    /// Loads a named asset from Resources or, when Resources has none, from the mission's bundle.
    /// The asset (null when neither has it) is the coroutine's last yielded value, which
    /// CoroutineWithData keeps as its result.
    /// </summary>
    public class FenlevelAssetLoader
    {
        public FenlevelAssetLoader()
        {
        }

        public IEnumerator LoadAssetFromResourcesOrAssetBundle<T>(string assetName, AssetBundle bundle) where T : Object
        {
            T asset = Resources.Load<T>(assetName);
            if (asset == null && bundle != null)
            {
                AssetBundleRequest request = bundle.LoadAssetAsync<T>(assetName);
                yield return request;
                asset = request.asset as T;
            }
            if (asset == null)
                Debug.LogError("[Fenlevel]: asset not found: " + assetName);
            yield return asset;
        }
    }
}

/// <summary>The same loader for global code that names it without "using SolsaVo".</summary>
public class FenlevelAssetLoader : SolsaVo.FenlevelAssetLoader
{
}
