/*
 * Base class for per-game settings read from JSON, where parameters sit under "Mech"[0], or
 * directly on the given node in the NotAbsolute variants. It also tracks level progression:
 * ParseBasicGameData reads the final victory text and time and the per-level texts,
 * IncreaseNextLevelText advances currentLevel, checkMoreLevels tells when the last level is
 * reached, and FinishGame rewinds to level 0. The helpers log read errors and return an empty
 * string, a partial list or null instead of throwing, although int.Parse and float.Parse in the
 * list helpers can still throw.
 */
using System;
using System.Collections.Generic;
using LitJson;
using System.Linq;
using UnityEngine;
using System.Globalization;

public abstract class IGameData
{
    public int levelsAmount { get; private set; }
    public int currentLevel { get; private set; }

    public List<string> nextLevelsTexts { get; private set; }

    public string finalVictoryText { get; private set; }
    public float finalVictoryTime { get; private set; }
	public abstract void ParseGameData(JsonData jsonData);
	public abstract int ReturnGuanyar ();
    
    public string IncreaseNextLevelText()
    {
        // A null entry returns the default text without advancing currentLevel, so the same level
        // would be offered again.
        if(nextLevelsTexts[currentLevel] != null)
            return nextLevelsTexts[currentLevel++];
        else
            return Persistent.TranslateText("key_default_next_level");
    }
    
    public void FinishGame()
    {
        currentLevel = 0;
    }

    /// <summary>
    /// With 2 texts, levelsAmount is 3: levels 0 and 1 pass (0 &lt; 2, 1 &lt; 2) and level 2 fails,
    /// so currentLevel never indexes past the texts.
    /// </summary>
    public bool checkMoreLevels()
    {
        return currentLevel < levelsAmount - 1;
    }
    
    public void ParseBasicGameData(JsonData jsonData)
    {
        finalVictoryText = ParseGameParameter(jsonData, "finalVictoryText");
        string victoryEndTime = ParseGameParameter(jsonData, "finalVictoryTime");
        // Invariant culture reads "1.5" as 1.5 on any device locale; an unparsable value leaves
        // the time at 0.
        try
        {
            finalVictoryTime = float.Parse(victoryEndTime, CultureInfo.InvariantCulture);
        }
        catch
        {
            finalVictoryTime = 0;
        }
        ParseNextLevelsTexts(jsonData);
    }

    public void ParseNextLevelsTexts(JsonData jsonData)
    {
        // The reset happens before the try, so a missing array leaves zero levels and an empty
        // list, and checkMoreLevels then returns false.
        levelsAmount = 0;
        currentLevel = 0;
        nextLevelsTexts = new List<string>();
        try
        {
            JsonData nextLevelsTextsJSON = jsonData["Mech"][0]["NextLevelsTexts"];
            levelsAmount = nextLevelsTextsJSON.Count;
            for (int i = 0; i < levelsAmount; i++)
                nextLevelsTexts.Add(Persistent.TranslateText(nextLevelsTextsJSON[i].ToString()));
            // One more level than texts, because each text sits between two levels.
            levelsAmount++;
        }
        catch (Exception e)
        {
            Debug.LogError("FENLEVEL ERROR READING JSON - NextLevelsTexts - :  The current -codegame-tutorial.json does not have the NextLevelsTexts parameter:__ " + e.TargetSite.ToString());
        }
    }

    /// <summary>
    /// With isKey true, the raw value is passed through Persistent.TranslateText; with false, it is
    /// returned as read.
    /// </summary>
    protected static String ParseGameParameter(JsonData jsonvale, String parameter, bool isKey = true)
    {
        String response = String.Empty;
        try
        {
            // Character 0 is just tutorial data.
            String parameterValue = jsonvale["Mech"][0][parameter].ToString();
            response = isKey ? Persistent.TranslateText(parameterValue) : parameterValue;
        }
        catch
        {
            Debug.LogError("FENLEVEL ERROR READING JSON -param- " + parameter);
        }
        return response;
    }

    /// <summary>
    /// Returns the raw node under "Mech"[0], or null on failure, so callers must check for null.
    /// </summary>
    protected static JsonData GetBasicJsonData(JsonData jsonData, String parameter)
    {
        try
        {
            return jsonData["Mech"][0][parameter];
        }
        catch
        {
            Debug.LogError("FENLEVEL ERROR READING JSON -basicData- " + parameter);
            return null;
        }
    }
    /// <summary>
    /// Same as GetBasicJsonData but reads the parameter straight from the given node.
    /// </summary>
    protected static JsonData GetNotAbsoluteBasicJsonData(JsonData jsonData, String parameter)
    {

        try
        {
            return jsonData[parameter];
        }
        catch
        {
            Debug.LogError("FENLEVEL ERROR READING JSON -basicData- " + parameter);
            return null;
        }
    }

    /// <summary>
    /// Every entry passes through Persistent.TranslateText before int.Parse, and a non-numeric
    /// entry throws here uncaught.
    /// </summary>
    protected static List<int> ParseIntList(JsonData jsonData, String name) {
        List<int> intList = new List<int>();
        var list = ParseGameArrayParameter(jsonData, name, false);
        foreach (string l in list)
        {
            intList.Add(int.Parse(l));
        }
        return intList;
    }

    protected static List<int> ParseNotAbsoluteIntList(JsonData jsonData, String name)
    {
        List<int> intList = new List<int>();
        var list = ParseNotAbsolutePathGameArrayParameter(jsonData, name, false);
        foreach (string l in list)
        {
            intList.Add(int.Parse(l));
        }
        return intList;
    }

    /// <summary>
    /// Floats use invariant culture, so a "." decimal separator is expected.
    /// </summary>
    protected static List<float> ParseFloatList(JsonData jsonData, String name)
    {
        List<float> floatList = new List<float>();
        var list = ParseGameArrayParameter(jsonData, name, false);
        foreach (string l in list)
        {
            floatList.Add(float.Parse(l, CultureInfo.InvariantCulture));
        }
        return floatList;
    }

    protected static List<float> ParseNotAbsoluteFloatList(JsonData jsonData, String name)
    {
        List<float> floatList = new List<float>();
        var list = ParseNotAbsolutePathGameArrayParameter(jsonData, name, false);
        foreach (string l in list)
        {
            floatList.Add(float.Parse(l, CultureInfo.InvariantCulture));
        }
        return floatList;
    }

    /// <summary>
    /// Public, and reads the parameter directly from the given node rather than under "Mech"[0].
    /// </summary>
    public static String TryParseNonAbsolutePathGameParameter(JsonData jsonData, String parameter, bool isKey = true)
    {
        String response = String.Empty;
        try
        {
            String parameterValue = jsonData[parameter].ToString();
            response = isKey ? Persistent.TranslateText(parameterValue) : parameterValue;
        }
        catch
        {
            Debug.LogError("FENLEVEL ERROR READING JSON -param- " + parameter);
        }
        return response;
    }

    /// <summary>
    /// If an exception occurs partway through, the entries read so far are still returned.
    /// </summary>
    protected static List<String> ParseGameArrayParameter(JsonData jsonvale, String parameter, bool isKey = true)
    {
        List<String> arrayParams = new List<String>();
        try
        {
            var aux = jsonvale["Mech"][0][parameter];
            int count = aux.Count;
            for (int i = 0; i < count; i++)
            {
                arrayParams.Add(Persistent.TranslateText(aux[i].ToString()));
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError("FENLEVEL ERROR READING JSON - " + parameter + " - : in the current -codegame-tutorial.json:_ " + e.GetType());
        }
        return arrayParams;
    }

    protected static List<String> ParseNotAbsolutePathGameArrayParameter(JsonData jsonvale, String parameter, bool isKey = true)
    {
        List<String> arrayParams = new List<String>();
        try
        {
            var aux = jsonvale[parameter];
            int count = aux.Count;
            for (int i = 0; i < count; i++)
            {
                arrayParams.Add(Persistent.TranslateText(aux[i].ToString()));
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError("FENLEVEL ERROR READING JSON - " + parameter + " - : in the current -codegame-tutorial.json:_ " + e.GetType());
        }
        return arrayParams;
    }
    
    [Obsolete("Fenlevel: Avoid use this Method (this method is needed to be used in old games)")]
    public string GetNextLevelText(int simulatedLevel)
    {
        if (simulatedLevel < nextLevelsTexts.Count)
            return nextLevelsTexts[simulatedLevel];
        else
            return Persistent.TranslateText("key_default_next_level");
    }
}
