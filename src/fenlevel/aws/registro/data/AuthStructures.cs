/*
 * Declares the serializable shapes exchanged with the Lambda functions. The PUSHData classes are
 * serialized by AuthManager as request payloads, the GETData and callback classes describe
 * replies, and CallbackResultData is the envelope every AuthManager callback receives. JsonUtility
 * matches JSON keys to public field names, so each field's exact name and casing is part of the
 * contract with the server. UserDataPUSHData can also be built from a User, copying its email,
 * stored language, verification flag and privacy fields.
 */
using System;

namespace fenlevel.aws.registro.data
{
    #region User Data
    
    [Serializable]
    public class LoginGETData
    {
        public bool login;
        public string errCode;
        public string errMsg; 
        public string identityId;
        public string token;
    }
    [Serializable]
    public class LoginPUSHData
    {
        public string email;
        public string password;
        public string loginDate;
        public string deviceID;
    }

    [Serializable]
    public class LoginCallbackData
    {
        public bool login;
        public string errCode;
        public string errMsg;
    }

    [Serializable]
    public class CheckEmailGETData
    {
        public bool emailExists;
        public string errCode;
        public string callbackData;
    }

    [Serializable]
    public class CheckEmailPUSHData
    {
        public string email;
    }

    #endregion

    /// <summary>
    /// data is the reply as a JSON string and stays empty on failure, when code and errMsg carry
    /// the error instead.
    /// </summary>
    [Serializable]
    public class CallbackResultData
    {

        public string code;
        public string errMsg;
        public string data;
    }

    //NEW, SEND USER ATRIBUTES
    [Serializable]
    public class SignUpPUSHData
    {
        public string email;
        public string password;
        public string name;
        public string familyname;
        public string childrenum;
        public string childrenages;
        public string privacy;
        public string privacyDate;
        public string language;
        public bool onlyRegEmail;
    }



    [Serializable]
    public class SingUpGETData
    {
        public bool created;
        public string errCode;
        public string errMsg;
        public bool emailExists;
    }

    [Serializable]
    public class LostPasswordGETData
    {
        public string code;
        public string errCode;
        public string errMsg;
    }
    [Serializable]
    public class LostPasswordPUSHData
    {
        public string email;
    }

    [Serializable]
    public class LogoutGETData
    {
        public bool loginsDeleted;
        public string errCode;
        public string msg;
    }

    [Serializable]
    public class LogoutPUSHData
    {
        public string email;
        public string deviceID;
        public bool deleteAll;
    }

    [Serializable]
    public class DeleteMissionGETData
    {
        public bool missionsDeleted;
        public string errCode;
        public string msg;
    }

    [Serializable]
    public class DeleteMissionsPUSHData
    {
        public string email;
        public string missionID;
    }
    

    [Serializable]
    public class GetUserDataGETData
    {
        public string email;
        public string language;
        public string[] loginList;
        public string[] missionsDownloaded;
        public string[] visibilityGroups;
        public string privacy;
        public string privacyDate;
        public bool verified;
        public string edition;
        public string stripeId;
        public string stripeSubId; 
        public string specialAccount;

        //NEW ERROR FOR USERS
        public string error;
        public string errorMsg; 
    }

    [Serializable]
    public class GetUserDataPUSHData
    {
        public string email;
    }

    [Serializable]
    public class PutMissionGETData
    {
        public bool missionsUpdated;
        public string errCode;
        public string msg;
    }

    [Serializable]
    public class PutMissionsPUSHData
    {
        public string email;
        public string missionID;
    }

    [Serializable]
    public class UserDataGETData
    {
        public string code;
        public string errMsg;
        public string data;
    }

    [Serializable]
    public class UserDataPUSHData 
    {
        public string email;
        public string language;
        public bool verified;
        public string privacy;
        public string privacyDate;

        /// <summary>
        /// Keeps the type constructible without a User, because declaring the User constructor
        /// removes the implicit parameterless one.
        /// </summary>
        public UserDataPUSHData()
        {        
        }

        public UserDataPUSHData (User userData)
        {
            email = userData.email;
            // Passing false takes the language from the stored userLang instead of the device,
            // giving "cat", "es" or "en", with "en" for anything else.
            language = userData.CurrentUserLanguageForLocalizations(false);
            verified = userData.verified;
            // privacyPolicyAccepted is already a string, so ToString returns it unchanged. A
            // User's constructor starts it as empty.
            privacy = userData.privacyPolicyAccepted.ToString();
            privacyDate = userData.privacyPolicyDate;
        }

        /// <summary>
        /// Lets callers write (UserDataPUSHData)user. It only forwards to the constructor and
        /// produces a new object on each cast.
        /// </summary>
        public static explicit operator UserDataPUSHData(User userData)
        {
            UserDataPUSHData t =  new UserDataPUSHData(userData);
            return t;
        }
    }

    [Serializable]
    public class DownloadMissionGETData
    {
        public bool emailExists;
        public string errCode;
        public string msg;
        public string[] missionsDownloaded;
    }

    [Serializable]
    public class DownloadMissionsPUSHData
    {
        public string email;
    }

    //===========NEW 12-07-2017=======

    [Serializable]
    public class MissionDataGETData
    {  
        public string errCode;
        public string msg;
        /// <summary>
        /// Each array entry is one mission object in the reply, mapped field by field onto
        /// MissionDB.
        /// </summary>
        public MissionDB[] missions;
    }

    [Serializable]
    public class MissionDB
    {
        public string category;
        public string code;
        public string date;
        public string desc;
        public string[] links;
        /// <summary>
        /// Unlike its neighbours, this field is capitalised, and that casing is the key expected in
        /// the JSON.
        /// </summary>
        public string Name;
        public string[] notIncludedLanguages;
        public string plan;
        public string thumbnail;
        public string timestamp;
        public bool active;
        public string specialAccount;
    }

    [Serializable]
    public class MissionDataPUSHData
    {
        public string language;
        public string stripeID;
        public string email;
        public string visibilityGroup;
    }

    [Serializable]
    public class UnsuscribeData{
        public string email,password;
    }
    [Serializable]
    public class UnsuscribeCallbackData{
        public bool deleted;
        public string errCode;
        public string errMsg;
    }

}
