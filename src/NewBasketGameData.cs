/*
 * Parses the basket game's JSON configuration using helper parsers such as ParseGameParameter.
 * ParseGameData reads the global values (Guanyar, reload time, bullet velocity, and the per-level
 * time and bullet lists). It builds one GameLvlData per entry of the GameLvls array, in array
 * order. ParseGameLvl reads each level's plain strings directly and turns its IdealCondition,
 * OneTheMost, TargetsRewards, VictoryConditions and LoseConditions arrays into dictionaries and
 * JsonConditions. Errors inside those arrays are logged, and values read before the error are
 * kept.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;
using System.Globalization;

public class NewBasketGameData : IGameData
{
    public NewBasketGameData() { }

    /// <summary>
    /// Returned by ReturnGuanyar; int.Parse throws a FormatException on non-integer text.
    /// </summary>
    public int guanyar { get; private set; }

    public List<GameLvlData> gameLevels {get; private set; }

    public float reloadTime { get; private set; }

    public float bulletVelocity { get; private set; }

    public List<float> timeToEndLvl { get; private set; }

    public List<int> bulletPerLevel { get; private set; }

     /// <summary>
     /// Because this is a struct, ParseGameLvl fills a local value and the list stores a copy. Its
     /// dictionaries, lists and condition objects are references shared by every copy.
     /// </summary>
     public struct GameLvlData 
     {
         //El array de elements que es poden disparar/tirar
         public List<string> targets;

         //What we ask the user to do.
         public Dictionary<string, int> idealCondition;

         public string idealConditionText;

         public Dictionary<string, string> oneTheMost;

         public Dictionary<string, string> targetRewards;

         public int minAmount;

         public string minAmountText;

         public string drawText;

         public string bullet;

         public string counterSprite;

         // VictoryConditions
         public JsonConditions victoryConditions;  

         // LoseConditions
         public JsonConditions loseConditions;  

         public bool hardCondition;
     }

    public override void ParseGameData(JsonData jsonData)
    {
        guanyar = int.Parse(ParseGameParameter(jsonData, "Guanyar", true));

        JsonData gameLvlsData = GetBasicJsonData(jsonData, "GameLvls");

        gameLevels = new List<GameLvlData>();

        // Levels are appended in JSON array order, so gameLevels[i] describes level i.
        foreach (JsonData item in gameLvlsData)
        {
            gameLevels.Add(ParseGameLvl(item));
        }

        // InvariantCulture makes a value such as "0.5" parse as one half even on devices whose
        // locale uses a comma as the decimal separator.
        reloadTime = float.Parse(ParseGameParameter(jsonData, "reloadTime", true), CultureInfo.InvariantCulture);
        bulletVelocity = float.Parse(ParseGameParameter(jsonData, "bulletVelocity", true), CultureInfo.InvariantCulture);
        timeToEndLvl = ParseFloatList(jsonData, "timeToEnd");
        bulletPerLevel = ParseIntList(jsonData, "bulletPerLevel");
    }

    GameLvlData ParseGameLvl(JsonData jsonData)
    {
        GameLvlData currentLvlData;
        currentLvlData = new GameLvlData();

        currentLvlData.targets = ParseNotAbsolutePathGameArrayParameter(jsonData, "Targets", false);

        currentLvlData.idealConditionText = TryParseNonAbsolutePathGameParameter(jsonData, "IdealConditionText", true);

        currentLvlData.bullet = TryParseNonAbsolutePathGameParameter(jsonData, "Bullet", true);

        currentLvlData.counterSprite = TryParseNonAbsolutePathGameParameter(jsonData, "CounterSprite", true);

        JsonData idealConJson = GetNotAbsoluteBasicJsonData(jsonData, "IdealCondition");

        try
        {
            // The dictionary is created before the loop. If an item fails (a missing key, a
            // non-integer targetAmount, or a repeated targetName that makes Add throw), the
            // entries already added stay and the remaining items are skipped. The two blocks below
            // behave the same way.
            currentLvlData.idealCondition = new Dictionary<string, int>();

            foreach (JsonData item in idealConJson)
            {
                currentLvlData.idealCondition.Add(item["targetName"].ToString(), Int32.Parse(item["targetAmount"].ToString()));
            }

        }
        catch
        {
            Debug.LogError("FENLEVEL ERROR READING JSON -param- IdealCondition targetName or targetAmount");
        }

        JsonData oneTheMostRule = GetNotAbsoluteBasicJsonData(jsonData, "OneTheMost");
        try
        {
            currentLvlData.oneTheMost = new Dictionary<string, string>();

            foreach (JsonData item in oneTheMostRule)
            {
                // Each targetText passes through Persistent.TranslateText before it is stored,
                // while targetName is kept exactly as written.
                currentLvlData.oneTheMost.Add(item["targetName"].ToString(), Persistent.TranslateText(item["targetText"].ToString()));
            }

        }
        catch
        {
            Debug.LogError("FENLEVEL ERROR READING JSON -param- OneTheMost targetName or targetText");
        }


        JsonData targetRoles = GetNotAbsoluteBasicJsonData(jsonData, "TargetsRewards");

        try
        {
            currentLvlData.targetRewards = new Dictionary<string, string>();

            foreach (JsonData item in targetRoles)
            {
                currentLvlData.targetRewards.Add(item["targetName"].ToString(), item["rewardName"].ToString());
            }

        }
        catch
        {
            Debug.LogError("FENLEVEL ERROR READING JSON -param- OneTheMost targetName or targetText");
        }



        // Unlike the array blocks, MinAmount is parsed outside any try, so a non-integer value
        // throws out of ParseGameLvl and ParseGameData.
        currentLvlData.minAmount = Int32.Parse(TryParseNonAbsolutePathGameParameter(jsonData, "MinAmount", true));

        currentLvlData.minAmountText = TryParseNonAbsolutePathGameParameter(jsonData, "MinAmountText", true);

        currentLvlData.drawText = TryParseNonAbsolutePathGameParameter(jsonData, "DrawText", true);


        // Each item becomes a (condition, text) pair. The condition string uses the syntax parsed
        // by JsonCondition; for example, "red=2,blue<1" requires red to equal 2 and blue to be
        // below 1.
        List<KeyValuePair<string, string>> victoryConditions = new List<KeyValuePair<string, string>>();

        JsonData victoryConditionsJson = GetNotAbsoluteBasicJsonData(jsonData, "VictoryConditions");

        try
        {
            foreach (JsonData item in victoryConditionsJson)
            {
                victoryConditions.Add(
                new KeyValuePair<string, string>(item["condition"].ToString(),
                    TryParseNonAbsolutePathGameParameter(item, "text", true)));
            }
        }
        catch
        {
            Debug.LogError("FENLEVEL ERROR READING JSON -param- Conditions condition or text");
        }

        // Built even if the loop threw, from whatever pairs were collected. An empty list gives an
        // object whose CheckConditions always returns null.
        JsonConditions jsonConditions = new JsonConditions(victoryConditions);

        currentLvlData.victoryConditions = jsonConditions;

        List<KeyValuePair<string, string>> loseConditions = new List<KeyValuePair<string, string>>();

        JsonData loseConditionsJson = GetNotAbsoluteBasicJsonData(jsonData, "LoseConditions");

        try
        {
            foreach (JsonData item in loseConditionsJson)
            {
                loseConditions.Add(
                new KeyValuePair<string, string>(item["condition"].ToString(),
                    TryParseNonAbsolutePathGameParameter(item, "text", true)));
            }
        }
        catch
        {
            Debug.LogError("FENLEVEL ERROR READING JSON -param- Conditions condition or text");
        }

        JsonConditions jsonLoseConditions = new JsonConditions(loseConditions);

        currentLvlData.loseConditions = jsonLoseConditions;

        // Only the exact string "true" sets the flag, so "True" or "1" give false.
        currentLvlData.hardCondition = TryParseNonAbsolutePathGameParameter(jsonData, "HardCondition", true) == "true" ? true : false; 


        return currentLvlData;
    }

    #region Accessors
    public override int ReturnGuanyar()
    {
        return guanyar;
    }
    #endregion

}
