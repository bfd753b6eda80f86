// Stand-in for the back end's mission functions (AuthGetMissionsList, AuthPutMissionsSchool,
// AuthDeleteMissions): a plain stand-in written from the app's callers (AuthManager,
// ServerCallbacks, RegisterManager and the shapes in AuthStructures.cs), not the maker's code. The
// catalogue is the content file catalogue.json (read at each call): an array of missions in
// MissionDB's shape plus "visibilityGroups" (none: "default"). An account's downloaded missions
// live in Store.Root["accounts"][email]["missionsDownloaded"]. Each reply is the result object as a
// JSON string literal (BackEnd.AsJsonString), which AuthManager.FormatReceivedPayload unwraps; the
// request helpers are AccountFunctions'.
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using static Fenlevel.Server.AccountFunctions;

namespace Fenlevel.Server
{
    public static class MissionFunctions
    {
        /// <summary>MissionDB's fields, the only ones a mission in the reply carries.</summary>
        static readonly string[] StringFields = { "category", "code", "date", "desc", "Name", "plan", "thumbnail", "timestamp", "specialAccount" };
        static readonly string[] ArrayFields = { "links", "notIncludedLanguages" };

        public static BackEnd Register(BackEnd backEnd)
        {
            var f = backEnd.functions;
            f["AuthGetMissionsList"] = request => Run(backEnd, request, GetMissionsList);
            f["AuthPutMissionsSchool"] = request => Run(backEnd, request, PutMissions);
            f["AuthDeleteMissions"] = request => Run(backEnd, request, DeleteMissions);
            return backEnd;
        }

        /// <summary>The account by e-mail (keyed as AccountFunctions keys it), or null.</summary>
        static JsonObject Find(BackEnd backEnd, JsonObject request)
        {
            string email = Email(request);
            return email.Length == 0 ? null : (backEnd.Store.Root["accounts"] as JsonObject)?[email] as JsonObject;
        }

        static JsonArray Catalogue(BackEnd backEnd)
        {
            string file = Path.Combine(backEnd.ContentFolder, "catalogue.json");
            return File.Exists(file) ? JsonNode.Parse(File.ReadAllText(file)) as JsonArray ?? new JsonArray() : new JsonArray();
        }

        /// <summary>A catalogue entry in MissionDB's shape: its fields only, missing ones blank.</summary>
        static JsonObject AsMissionDB(JsonObject mission)
        {
            var m = new JsonObject();
            foreach (var key in StringFields) m[key] = Str(mission, key) ?? "";
            foreach (var key in ArrayFields) m[key] = mission[key] is JsonArray a ? a.DeepClone() : new JsonArray();
            m["active"] = Bool(mission, "active") ?? false;
            return m;
        }

        // MissionDataGETData {errCode, msg, missions}. ServerCallbacks.GetMissionDataCallback hands
        // it to MissionList.ParseFromDataBase. "0" listed, "1" user not found (empty list).
        // RegisterManager.CheckUserMissionsByID sends " " for no stripeID and "" for "default".
        static JsonObject GetMissionsList(BackEnd backEnd, JsonObject request)
        {
            if (Find(backEnd, request) == null)
                return new JsonObject { ["errCode"] = "1", ["msg"] = "user not found", ["missions"] = new JsonArray() };
            string language = Str(request, "language") ?? "";
            string group = (Str(request, "visibilityGroup") ?? "").Trim();
            if (group.Length == 0) group = "default";
            string stripeID = (Str(request, "stripeID") ?? "").Trim();
            var missions = new JsonArray();
            foreach (var mission in Catalogue(backEnd).OfType<JsonObject>())
            {
                if (Bool(mission, "active") != true) continue;
                if (Contains(mission["notIncludedLanguages"] as JsonArray, language)) continue;
                var groups = mission["visibilityGroups"] as JsonArray;
                if (!(groups == null || groups.Count == 0 ? group == "default" : Contains(groups, group))) continue;
                string special = (Str(mission, "specialAccount") ?? "").Trim();
                if (special.Length > 0 && special != stripeID) continue;
                missions.Add(AsMissionDB(mission));
            }
            return new JsonObject { ["errCode"] = "0", ["msg"] = "", ["missions"] = missions };
        }

        // PutMissionGETData {missionsUpdated, errCode, msg}. "0" recorded (once), "2" user not found.
        static JsonObject PutMissions(BackEnd backEnd, JsonObject request)
        {
            var account = Find(backEnd, request);
            if (account == null) return new JsonObject { ["missionsUpdated"] = false, ["errCode"] = "2", ["msg"] = "user not found" };
            string id = Str(request, "missionID") ?? "";
            var downloaded = Strings(account, "missionsDownloaded");
            if (id.Length > 0 && !Contains(downloaded, id))
            {
                downloaded.Add(id);
                backEnd.Store.Save();
            }
            return new JsonObject { ["missionsUpdated"] = true, ["errCode"] = "0", ["msg"] = "" };
        }

        // DeleteMissionGETData {missionsDeleted, errCode, msg}. ServerCallbacks.ClearMissionsCallback
        // logs it and runs RegisterManager.ClearMissionsApp whatever the code. "0" done (deleted
        // false if the id was not listed), "2" user not found.
        static JsonObject DeleteMissions(BackEnd backEnd, JsonObject request)
        {
            var account = Find(backEnd, request);
            if (account == null) return new JsonObject { ["missionsDeleted"] = false, ["errCode"] = "2", ["msg"] = "user not found" };
            string id = Str(request, "missionID") ?? "";
            var downloaded = Strings(account, "missionsDownloaded");
            var found = downloaded.Where(n => n is JsonValue v && v.TryGetValue(out string s) && s == id).ToList();
            foreach (var n in found) downloaded.Remove(n);
            if (found.Count > 0) backEnd.Store.Save();
            return new JsonObject { ["missionsDeleted"] = found.Count > 0, ["errCode"] = "0", ["msg"] = found.Count > 0 ? "" : "mission not in list" };
        }
    }
}
