/*
 * Static helpers for regex format checks; CheckIsUrlFormat passes a URL pattern to CheckIsFormat,
 * which rejects null or blank input before matching.
 */
using Amazon;
using Amazon.CognitoIdentity;
using System;

using System.Text.RegularExpressions;
using UnityEngine;

public class Utility
{
    #region Check Format

    public static bool CheckIsUrlFormat( string strValue )
    {
        return CheckIsFormat( @"(http://)?([\w-]+\.)+[\w-]+(/[\w- ./?%&=]*)?", strValue );
    }

    public static bool CheckIsFormat(string strRegex, string strValue)
    {
        if (strValue != null && strValue.Trim() != string.Empty)
        {
            Regex re = new Regex(strRegex);
            // IsMatch accepts a match anywhere in the value, since the pattern has no anchors.
            return re.IsMatch(strValue);
        }
        else
        {
            return false;
        }
    }

    #endregion
}
