/*
 * On Start, copies the object list of the current level's target whose name equals targetName. If
 * several match, the last one wins. If none match, targetObjs keeps its earlier value, and a
 * warning is logged only when that value is null.
 */
using System.Collections.Generic;
using UnityEngine;

public class NewThirdPersonTargetChecker : MonoBehaviour
{
    public string targetName;
    public List<string> targetObjs;

    void Start()
    {
        NewThirdPersonGameData gameData = GamesManager.Instance.GetGameData<NewThirdPersonGameData>();
        List<NewThirdPersonGameData.TargetData> targets = GamesManager.Instance.GetGameData<NewThirdPersonGameData>().gameLevels[gameData.currentLevel].Targets;

        foreach (var item in targets)
        {
            if (item.targetName == targetName)
            {
                targetObjs = item.targetObjs;
            }
        }

        if (targetObjs == null)
        {
            Debug.LogWarning("[FENLEVEL]:// The target name: " + targetName + "has no targetobjs");
        }
    }


    void Update()
    {

    }
}
