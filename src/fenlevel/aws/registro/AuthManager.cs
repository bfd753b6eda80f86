/*
 * Sends the app's account and mission requests to AWS Lambda functions by name and returns each
 * result through a callback. Every public method turns its request object into JSON with
 * JsonUtility and hands it to Invoke, which calls the function asynchronously and folds the
 * outcome into a CallbackResultData. The Lambda client and its Cognito credentials are built
 * lazily on first use and then kept. IdentityPoolId and CognitoIdentityRegion therefore have to be
 * set before the first request, because later changes to them have no effect on the built client.
 */
using System;
using System.Text;
using System.IO;
using UnityEngine;
using Amazon;
using Amazon.CognitoIdentity;
using Amazon.Lambda;
using Amazon.Lambda.Model;
using Amazon.Runtime;
using fenlevel.aws.registro.data;

namespace fenlevel.aws.registro
{
    public static class AuthManager
    {

        /// <summary>
        /// Both values must be non-empty for Cognito credentials to be created; otherwise
        /// Credentials logs an error and yields null.
        /// </summary>
        public static string IdentityPoolId = string.Empty;
        public static string CognitoIdentityRegion = string.Empty;
        /// <summary>
        /// A region system name such as eu-west-1, resolved through RegionEndpoint.GetBySystemName
        /// when the client is created.
        /// </summary>
        public static string LambdaRegion = Amazon.RegionEndpoint.EUWest1.SystemName;

        //====new 12-07-2017======
        public static void UpdateSchoolData(UserDataPUSHData data, Action<CallbackResultData> callback)
        {
            string strData;
            strData = JsonUtility.ToJson(data);
            // The request object's field names become the JSON keys the named function receives,
            // so renaming a field changes the request.
            Invoke("AuthPutSchoolData", strData, callback);
        }

        public static void Login(LoginPUSHData loginData, Action<CallbackResultData> callback)
        {
            string strLoginData;
            strLoginData = JsonUtility.ToJson(loginData);
            Invoke("AuthLoginSchool", strLoginData, callback);
        }

        //============================

        // Creates a new user.
        public static void SingUp(SignUpPUSHData data, Action<CallbackResultData> callback)
        {
            string strData;
            strData = JsonUtility.ToJson(data);
            Invoke("AuthCreateSchool", strData, callback);
        }

        // Requests a password recovery for the email address supplied.
        public static void RecoverPassword(LostPasswordPUSHData data, Action<CallbackResultData> callback)
        {
            string strData;
            strData = JsonUtility.ToJson(data);

            Invoke("AuthLostPasswordSchool", strData, callback);
        }

        public static void Logout(LogoutPUSHData loginData, Action<CallbackResultData> callback)
        {
            string strLoginData;
            strLoginData = JsonUtility.ToJson(loginData);
            Invoke("AuthLogoutSchool", strLoginData, callback);
        }

        public static void ClearMissions(DeleteMissionsPUSHData data, Action<CallbackResultData> callback)
        {
            string strData;
            strData = JsonUtility.ToJson(data);
            Invoke("AuthDeleteMissions", strData, callback);
        }

        public static void GetSchoolData(GetUserDataPUSHData data, Action<CallbackResultData> callback)
        {
            string strData;
            strData = JsonUtility.ToJson(data);
            Invoke("AuthGetSchoolData", strData, callback);
        }


        public static void PutMussions(PutMissionsPUSHData data, Action<CallbackResultData> callback)
        {
            string strData;
            strData = JsonUtility.ToJson(data);
            Invoke("AuthPutMissionsSchool", strData, callback);
        }

        public static void GetMissionsByUser(MissionDataPUSHData data, Action<CallbackResultData> callback)
        {
            string strData;
            strData = JsonUtility.ToJson(data);
            Invoke("AuthGetMissionsList", strData, callback);
        }

        /// <summary>
        /// On success, code and errMsg are empty and data holds the function's returned JSON. The
        /// callback runs from the InvokeAsync completion handler rather than before this method
        /// returns a value.
        /// </summary>
        private static void Invoke(string functionName, string payload, Action<CallbackResultData> callback)
        {
            Client.InvokeAsync(new InvokeRequest { FunctionName = functionName, Payload = payload }, (responseObject) => {
                // Success needs both no exception and an empty FunctionError, because a function
                // that fails still returns a response and marks the failure through FunctionError.
                if (responseObject.Exception == null && string.IsNullOrEmpty(responseObject.Response.FunctionError))
                {
                    var logMessage = new CallbackResultData()
                    {
                        code = string.Empty,
                        errMsg = string.Empty,
                        data = FormatReceivedPayload(responseObject.Response.Payload)
                    };

                    callback(logMessage);
                }
                else
                {
                    // A call that failed (an exception) comes with no response object; a function
                    // that failed comes with its error type in FunctionError and its error JSON as
                    // payload, which goes to errMsg. Either way data stays empty, so callers take
                    // nothing of it for valid data.
                    var logError = new CallbackResultData()
                    {
                        code = responseObject.Response == null ? string.Empty : responseObject.Response.FunctionError,
                        errMsg = responseObject.Response == null ? responseObject.Exception + "\n" : FormatReceivedPayload(responseObject.Response.Payload),
                        data = string.Empty
                    };
                    callback(logError);
                }
            });
        }


        /// <summary>
        /// These are looked up on every access and follow the current string fields, but only their
        /// first use matters once the client exists.
        /// </summary>
        private static RegionEndpoint _CognitoIdentityRegion
        {
            get { return RegionEndpoint.GetBySystemName(CognitoIdentityRegion); }
        }
        private static RegionEndpoint _LambdaRegion
        {
            get { return RegionEndpoint.GetBySystemName(LambdaRegion); }
        }

        private static AWSCredentials _credentials;

        private static AWSCredentials Credentials
        {
            get
            {
                // Only a non-null result is cached, so a missing pool setting is logged again on
                // each later access until credentials are created.
                if (_credentials == null)
                {
                    if (IdentityPoolId != string.Empty && CognitoIdentityRegion != string.Empty)
                    {
                        _credentials = new CognitoAWSCredentials(IdentityPoolId, _CognitoIdentityRegion);
                    }
                    else
                    {
                        Debug.LogError("No IdentityPoolId or CognitoIdentityRegion defined");
                    }
                }
                return _credentials;
            }
        }

        private static IAmazonLambda _lambdaClient;
        private static IAmazonLambda Client
        {
            get
            {
                if (_lambdaClient == null)
                {
                    // Built once with whatever Credentials returns at that moment, then reused for
                    // every later call.
                    _lambdaClient = new AmazonLambdaClient(Credentials, _LambdaRegion);
                }
                return _lambdaClient;
            }
        }

        //Responses
        private static string FormatReceivedPayload(System.IO.MemoryStream payload)
        {
            string tempStr;
            // ToArray copies the whole stream regardless of its position, so the complete payload
            // is decoded as UTF-8.
            tempStr = Encoding.UTF8.GetString(payload.ToArray());
            // The function returns its JSON as a quoted string, e.g. "{\"a\":1}", which is read back
            // as a JSON parser reads a string (inside an array, as LitJson reads no bare string), so
            // {"a":1}. Any other payload (plain JSON, an empty one) is returned as it is.
            if (tempStr.StartsWith("\""))
                tempStr = (string)LitJson.JsonMapper.ToObject("[" + tempStr + "]")[0];
            return tempStr;
        }
    }
}
