// Stand-in for the back end's account functions (AuthCreateSchool, AuthLoginSchool,
// AuthGetSchoolData, AuthPutSchoolData, AuthLostPasswordSchool, AuthLogoutSchool): a plain
// stand-in written from the app's callers (AuthManager, ServerCallbacks, RegisterManager and the
// shapes in AuthStructures.cs), not the maker's code. Accounts live in Store.Root["accounts"], by
// e-mail. Each reply is the result object as a JSON string literal (BackEnd.AsJsonString), which
// AuthManager.FormatReceivedPayload unwraps.
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace Fenlevel.Server
{
    public static class AccountFunctions
    {
        /// <summary>
        /// Most devices kept in an account's loginList. A login from a new device when the list is
        /// full still succeeds but the device is not recorded, so the app's CheckLimitDevices finds
        /// it missing and flags the device limit.
        /// </summary>
        public static int MaxDevices = 2;

        public static BackEnd Register(BackEnd backEnd)
        {
            var f = backEnd.functions;
            f["AuthCreateSchool"] = request => Run(backEnd, request, CreateSchool);
            f["AuthLoginSchool"] = request => Run(backEnd, request, LoginSchool);
            f["AuthGetSchoolData"] = request => Run(backEnd, request, GetSchoolData);
            f["AuthPutSchoolData"] = request => Run(backEnd, request, PutSchoolData);
            f["AuthLostPasswordSchool"] = request => Run(backEnd, request, LostPassword);
            f["AuthLogoutSchool"] = request => Run(backEnd, request, LogoutSchool);
            return backEnd;
        }

        internal static string Run(BackEnd backEnd, string request, Func<BackEnd, JsonObject, JsonObject> function)
        {
            var parsed = string.IsNullOrWhiteSpace(request) ? null : JsonNode.Parse(request);
            JsonObject reply = function(backEnd, parsed as JsonObject ?? new JsonObject());
            return BackEnd.AsJsonString(reply.ToJsonString());
        }

        static JsonObject Accounts(BackEnd backEnd)
        {
            if (backEnd.Store.Root["accounts"] is JsonObject accounts) return accounts;
            accounts = new JsonObject();
            backEnd.Store.Root["accounts"] = accounts;
            return accounts;
        }

        internal static string Email(JsonObject request) => (Str(request, "email") ?? "").Trim().ToLowerInvariant();

        static JsonObject Find(BackEnd backEnd, JsonObject request)
        {
            string email = Email(request);
            return email.Length == 0 ? null : Accounts(backEnd)[email] as JsonObject;
        }

        internal static string Str(JsonObject o, string key)
        {
            var node = o[key];
            if (node == null) return null;
            if (node is JsonValue v && v.TryGetValue(out string s)) return s;
            return node.ToJsonString();
        }

        internal static bool? Bool(JsonObject o, string key)
        {
            if (o[key] is JsonValue v)
            {
                if (v.TryGetValue(out bool b)) return b;
                if (v.TryGetValue(out string s) && bool.TryParse(s, out b)) return b;
            }
            return null;
        }

        internal static JsonArray Strings(JsonObject account, string key)
        {
            if (account[key] is JsonArray a) return a;
            a = new JsonArray();
            account[key] = a;
            return a;
        }

        internal static bool Contains(JsonArray list, string item) =>
            list != null && list.Any(n => n is JsonValue v && v.TryGetValue(out string s) && s == item);

        // SingUpGETData {created, errCode, errMsg, emailExists}. No app code reads the codes;
        // "0" created, "1" e-mail exists, "2" no e-mail.
        static JsonObject CreateSchool(BackEnd backEnd, JsonObject request)
        {
            string email = Email(request);
            if (email.Length == 0)
                return new JsonObject { ["created"] = false, ["errCode"] = "2", ["errMsg"] = "email required", ["emailExists"] = false };
            var accounts = Accounts(backEnd);
            if (accounts[email] != null)
                return new JsonObject { ["created"] = false, ["errCode"] = "1", ["errMsg"] = "email already registered", ["emailExists"] = true };
            accounts[email] = new JsonObject
            {
                ["password"] = Str(request, "password") ?? "",
                ["name"] = Str(request, "name") ?? "",
                ["familyname"] = Str(request, "familyname") ?? "",
                ["language"] = Str(request, "language") ?? "",
                ["verified"] = Bool(request, "verified") ?? true,
                ["edition"] = "free",
                ["stripeId"] = "",
                ["stripeSubId"] = "",
                ["privacy"] = Str(request, "privacy") ?? "",
                ["privacyDate"] = Str(request, "privacyDate") ?? "",
                ["visibilityGroups"] = new JsonArray("default"),
                ["loginList"] = new JsonArray(),
                ["missionsDownloaded"] = new JsonArray(),
                ["specialAccount"] = "",
            };
            backEnd.Store.Save();
            return new JsonObject { ["created"] = true, ["errCode"] = "0", ["errMsg"] = "", ["emailExists"] = false };
        }

        // LoginGETData {login, errCode, errMsg, identityId, token}. RegisterManager.LoginApp:
        // login "True" succeeds; errCode 1 unknown e-mail, 3 unverified, 7 wrong password.
        static JsonObject LoginSchool(BackEnd backEnd, JsonObject request)
        {
            JsonObject Fail(string code, string msg) =>
                new JsonObject { ["login"] = false, ["errCode"] = code, ["errMsg"] = msg, ["identityId"] = "", ["token"] = "" };
            var account = Find(backEnd, request);
            if (account == null) return Fail("1", "user not found");
            if ((Str(account, "password") ?? "") != (Str(request, "password") ?? "")) return Fail("7", "incorrect password");
            if (Bool(account, "verified") != true) return Fail("3", "account not verified");
            string device = Str(request, "deviceID");
            var logins = Strings(account, "loginList");
            if (!string.IsNullOrEmpty(device) && !Contains(logins, device) && logins.Count < MaxDevices)
            {
                logins.Add(device);
                backEnd.Store.Save();
            }
            return new JsonObject { ["login"] = true, ["errCode"] = "0", ["errMsg"] = "", ["identityId"] = Email(request), ["token"] = Guid.NewGuid().ToString("N") };
        }

        // GetUserDataGETData. RegisterManager.CheckUserDataApp switches on error: "OK", "1" (bad
        // request: no e-mail), "2" (user not found).
        static JsonObject GetSchoolData(BackEnd backEnd, JsonObject request)
        {
            if (Email(request).Length == 0) return new JsonObject { ["error"] = "1", ["errorMsg"] = "email required" };
            var account = Find(backEnd, request);
            if (account == null) return new JsonObject { ["error"] = "2", ["errorMsg"] = "user not found" };
            return new JsonObject
            {
                ["email"] = Email(request),
                ["language"] = Str(account, "language") ?? "",
                ["loginList"] = Strings(account, "loginList").DeepClone(),
                ["missionsDownloaded"] = Strings(account, "missionsDownloaded").DeepClone(),
                ["visibilityGroups"] = Strings(account, "visibilityGroups").Count > 0 ? account["visibilityGroups"].DeepClone() : new JsonArray("default"),
                ["privacy"] = Str(account, "privacy") ?? "",
                ["privacyDate"] = Str(account, "privacyDate") ?? "",
                ["verified"] = Bool(account, "verified") ?? false,
                ["edition"] = Str(account, "edition") ?? "free",
                ["stripeId"] = Str(account, "stripeId") ?? "",
                ["stripeSubId"] = Str(account, "stripeSubId") ?? "",
                ["specialAccount"] = Str(account, "specialAccount") ?? "",
                ["error"] = "OK",
                ["errorMsg"] = "",
            };
        }

        // UserDataGETData {code, errMsg, data}. RegisterManager.UpdateDataApp: code "0" updated;
        // "2" user not found (only logged).
        static JsonObject PutSchoolData(BackEnd backEnd, JsonObject request)
        {
            var account = Find(backEnd, request);
            if (account == null) return new JsonObject { ["code"] = "2", ["errMsg"] = "user not found", ["data"] = "" };
            foreach (var key in new[] { "language", "privacy", "privacyDate" })
                if (request[key] != null) account[key] = Str(request, key) ?? "";
            if (Bool(request, "verified") is bool verified) account["verified"] = verified;
            backEnd.Store.Save();
            return new JsonObject { ["code"] = "0", ["errMsg"] = "", ["data"] = "" };
        }

        // LostPasswordGETData {code, errCode, errMsg}. RegisterManager.ResetPasswordApp switches on
        // errCode: "0" mail sent, "2" e-mail unknown; code carries the same value.
        static JsonObject LostPassword(BackEnd backEnd, JsonObject request)
        {
            string code = Find(backEnd, request) != null ? "0" : "2";
            return new JsonObject { ["code"] = code, ["errCode"] = code, ["errMsg"] = code == "0" ? "" : "user not found" };
        }

        // LogoutGETData {loginsDeleted, errCode, msg}; ServerCallbacks.LogoutCallback only logs it.
        // errCode "0" done, "2" user not found.
        static JsonObject LogoutSchool(BackEnd backEnd, JsonObject request)
        {
            var account = Find(backEnd, request);
            if (account == null) return new JsonObject { ["loginsDeleted"] = false, ["errCode"] = "2", ["msg"] = "user not found" };
            var logins = Strings(account, "loginList");
            string device = Str(request, "deviceID");
            bool changed;
            if (Bool(request, "deleteAll") == true)
            {
                changed = logins.Count > 0;
                logins.Clear();
            }
            else
            {
                var found = logins.Where(n => n is JsonValue v && v.TryGetValue(out string s) && s == device).ToList();
                foreach (var n in found) logins.Remove(n);
                changed = found.Count > 0;
            }
            if (changed) backEnd.Store.Save();
            return new JsonObject { ["loginsDeleted"] = changed, ["errCode"] = "0", ["msg"] = changed ? "" : "device not in login list" };
        }
    }
}
