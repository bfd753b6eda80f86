using System.Collections;
using System.IO;
using UnityEngine;

namespace SolsaVo
{
    /// <summary>
    /// Loads a JSON file: the copy kept in dataPath, or the server's when asked or when there is no
    /// copy; a downloaded file replaces the copy. jsonDataString is empty when neither is there.
    /// </summary>
    public class FenlevelJsonLoader
    {
        private readonly string dataPath;
        private readonly string serverURL;

        public string jsonDataString { get; private set; }

        public FenlevelJsonLoader(string dataPath, string serverURL)
        {
            this.dataPath = dataPath;
            this.serverURL = serverURL;
            jsonDataString = string.Empty;
        }

        public IEnumerator LoadJSON(string fileName, bool download)
        {
            string localPath = Path.Combine(dataPath, fileName);
            if (download || !File.Exists(localPath))
            {
                WWW www = new WWW(serverURL + fileName);
                yield return www;
                if (string.IsNullOrEmpty(www.error))
                {
                    Directory.CreateDirectory(dataPath);
                    File.WriteAllText(localPath, www.text);
                }
                else
                    Debug.LogError("[Fenlevel]: " + fileName + " could not be downloaded: " + www.error);
            }
            if (File.Exists(localPath))
                jsonDataString = File.ReadAllText(localPath);
        }
    }
}
