using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;

namespace SolsaVo
{
    /// <summary>Mission files on the device: finding them by name, and downloading them from the server.</summary>
    public static class FenlevelResourceUtils
    {
        /// <summary>The path of the file in dataPath with that name, whatever its extension; empty when there is none.</summary>
        public static string CheckExistingAsset(string assetNameWithoutExtension, string dataPath)
        {
            if (!Directory.Exists(dataPath))
                return string.Empty;
            return Directory.GetFiles(dataPath, assetNameWithoutExtension + ".*").FirstOrDefault() ?? string.Empty;
        }

        /// <summary>GETs serverUrl + assetName into dataPath; a failed download writes nothing.</summary>
        public static IEnumerator DownloadResource(string assetName, string serverUrl, string dataPath, MonoBehaviour owner)
        {
            WWW www = new WWW(serverUrl + assetName);
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("[Fenlevel]: " + assetName + " could not be downloaded: " + www.error);
                yield break;
            }
            Directory.CreateDirectory(dataPath);
            File.WriteAllBytes(Path.Combine(dataPath, assetName), www.bytes);
        }
    }
}
