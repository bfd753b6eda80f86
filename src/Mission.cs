/*
 * Holds one catalogue mission as the back end sends it; the menu matches missions by code and
 * decides access from plan and related fields.
 */
using System;
using fenlevel.aws.registro.data;

/// <summary>A mission of the catalogue, as the back end lists it for the user.</summary>
[Serializable]
public class Mission
{
    public string code;
    public string name;
    public string desc;
    public string category;
    public string date;
    public string thumbnail;
    public string timestamp;
    public string plan;
    public string specialAccount;
    public string[] links;
    public string[] notIncludedLanguages;
    public bool active;

    public Mission() { }

    /// <summary>
    /// Copies every field from the database record; the name comes from its Name member.
    /// </summary>
    public Mission(MissionDB db)
    {
        code = db.code;
        name = db.Name;
        desc = db.desc;
        category = db.category;
        date = db.date;
        thumbnail = db.thumbnail;
        timestamp = db.timestamp;
        plan = db.plan;
        specialAccount = db.specialAccount;
        links = db.links;
        notIncludedLanguages = db.notIncludedLanguages;
        active = db.active;
    }
}
