using UnityEngine;
using UnityEngine.UI;

/// <summary>The pop-up of a downloaded mission: it shows the current mission's name and description.</summary>
public class MissionLoader : MonoBehaviour
{
    public void LoadMissionData()
    {
        Mission current = Persistent.Instance.mission.missions.Find(m => m.code == Persistent.Instance.Mission);
        if (current == null)
            return;
        transform.Find("Panel/Name").GetComponent<Text>().text = current.name;
        transform.Find("Panel/Description").GetComponent<Text>().text = current.desc;
    }
}
