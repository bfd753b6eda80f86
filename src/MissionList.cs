using System.Collections.Generic;
using fenlevel.aws.registro.data;

/// <summary>The user's missions as the back end last listed them.</summary>
public class MissionList
{
    public List<Mission> missions = new List<Mission>();

    /// <summary>Replaces the list with the reply's missions, gives them to the user and tells the menu.</summary>
    public void ParseFromDataBase(MissionDataGETData data)
    {
        List<Mission> parsed = new List<Mission>();
        if (data.missions != null)
            foreach (MissionDB db in data.missions)
                parsed.Add(new Mission(db));
        missions = parsed;
        Persistent.Instance.gameData.userData.UpdateMissionsAccessUser(parsed);
        EventServer.MissionListUpdated();
    }
}
