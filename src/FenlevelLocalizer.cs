using System.Collections;
using System.Collections.Generic;
using LitJson;
using SolsaVo;

/// <summary>
/// The UI texts of one language, a flat JSON object of key and text ("lang_CODE.json") that comes
/// from the content server like the app's other data. A key it does not hold comes back as it is.
/// </summary>
public class FenlevelLocalizer
{
    private Dictionary<string, string> texts = new Dictionary<string, string>();

    public string Localize(string key)
    {
        string text;
        return key != null && texts.TryGetValue(key, out text) ? text : key;
    }

    /// <summary>The server's file when connected, else the copy kept from an earlier run; then EndLocalizer.</summary>
    public IEnumerator LoadLenguage(string langCode)
    {
        FenlevelJsonLoader loader = new FenlevelJsonLoader(Persistent.Instance.dataPath, Persistent.Instance.serverURL);
        yield return loader.LoadJSON("lang_" + langCode + ".json", Persistent.connected);
        if (loader.jsonDataString != string.Empty)
        {
            Dictionary<string, string> loaded = new Dictionary<string, string>();
            JsonData json = JsonMapper.ToObject(loader.jsonDataString);
            foreach (string key in ((IDictionary)json).Keys)
                loaded[key] = json[key].ToString();
            texts = loaded;
        }
        EventServer.EndLocalizer();
    }
}
