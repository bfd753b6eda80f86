/*
 * Evaluates the text conditions from the level JSON against a table of counts. JsonConditions
 * holds an ordered list of JsonCondition, and each JsonCondition is a comma-separated set of
 * BasicJsonCondition comparisons that must all hold. CheckConditions returns the display text of
 * the first JsonCondition whose comparisons all pass, or null if none do. Each side of a
 * comparison is looked up as a key in the counts dictionary, or parsed as an integer literal when
 * no key matches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BasicJsonCondition
{
    string[] operators;

    ConditionType conditionType;

    public BasicJsonCondition(string basicConditionTextToParse)
    { 
        // '<' is tested before '=', so text containing both is treated as Minor. Only the first
        // two pieces of the split are compared, so "a<b<c" compares a with b.
        if (basicConditionTextToParse.Contains("<"))
        {
            operators = basicConditionTextToParse.Split('<');
            conditionType = ConditionType.Minor;
        }
        else if (basicConditionTextToParse.Contains("="))
        {
            operators = basicConditionTextToParse.Split('=');
            conditionType = ConditionType.Equal;
        }
        else
        {
            // For Error, operators stays null; CheckBasicCondition never indexes it in that case
            // and returns false.
            conditionType = ConditionType.Error;
        }
    }

    public bool CheckBasicCondition(Dictionary<string, int> values)
    {
        switch (conditionType)
        {
            case ConditionType.Equal:
                // For "red=2" with values {red: 2}, this compares 2 with 2 and returns true.
                if (GetOperatorValue(values, operators[0]) == GetOperatorValue(values, operators[1]))
                    return true;
                else
                    return false;

            case ConditionType.Minor:
                if (GetOperatorValue(values, operators[0]) < GetOperatorValue(values, operators[1]))
                    return true;
                else
                    return false;
        }

        return false;
    }

    int GetOperatorValue(Dictionary<string, int> values, string basicOperator)
    {
        // A key match wins over a literal, so a target named "3" would shadow the number 3. An
        // operand that is neither a key nor an integer is logged and counts as 0; for example,
        // "red<blue" with only red=1 compares 1<0 and returns false.
        if (values.ContainsKey(basicOperator))
        {
            return values[basicOperator];
        }
        else
        {
            try
            {
                return Int32.Parse(basicOperator);
            }
            catch
            {
                Debug.Log("[Fenlevel Error]:// Trying to parse BasicConditionOperator: " + basicOperator);
                return 0;
            }
        }
    }

    enum ConditionType
    {
        Minor, Equal, Error
    }
}

public class JsonCondition
{
    public string conditionTextToShow;

    public List<BasicJsonCondition> basicJsonConditions;

    public JsonCondition(string logicConditionTextToParse, string conditionTextToShow)
    {
        string[] conditionsArrayText = logicConditionTextToParse.Split(',');

        basicJsonConditions = new List<BasicJsonCondition>();

        foreach (string item in conditionsArrayText)
        {
            basicJsonConditions.Add(new BasicJsonCondition(item));
        }

        this.conditionTextToShow = conditionTextToShow; 
    }

    public string CheckGetConditionText(Dictionary<string, int> values)
    {
        // Acts as a logical AND: the first failing comparison returns string.Empty, and the text
        // is returned only when every comparison holds.
        foreach (BasicJsonCondition item in basicJsonConditions)
        {
            if (!item.CheckBasicCondition(values))
                return string.Empty;
        }

        return conditionTextToShow;
    }
}

public class JsonConditions
{
    List<JsonCondition> conditions;

    public JsonConditions(List<KeyValuePair<string, string>> conditionsToParse)
    {
        conditions = new List<JsonCondition>();

        foreach (KeyValuePair<string, string> item in conditionsToParse)
        {
            conditions.Add(new JsonCondition(item.Key, item.Value));
        }
    }

    // With the use of a HashMap, The condition with an = will check the number and its target;
    public string CheckConditions(Dictionary<string, int> values)
    {
        string conditionText = string.Empty;

        foreach (JsonCondition item in conditions)
        {
            conditionText = item.CheckGetConditionText(values);

            // A condition whose display text is empty looks the same as a failed one here, so the
            // search continues past it even when it matched.
            if (conditionText != string.Empty)
                return conditionText;
        }

        return null;
    }
}
