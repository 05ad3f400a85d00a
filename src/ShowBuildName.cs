/*
 * Writes the build name into this object's tk2dTextMesh, and deactivates the object whenever
 * GameInfo is missing or ShowBuildVersion is off.
 */
using UnityEngine;

public class ShowBuildName : MonoBehaviour
{

    void Start()
    {
        GetComponent<tk2dTextMesh>().text = MetaGame.instance.GameInfoData.BuildName;

        if (GameInfo.Instance == null || !GameInfo.Instance.ShowBuildVersion)
            gameObject.SetActive(false);
    }

    void Update()
    {
        if (GameInfo.Instance == null || !GameInfo.Instance.ShowBuildVersion)
            gameObject.SetActive(false);
    }
}
