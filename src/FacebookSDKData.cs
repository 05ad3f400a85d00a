/*
 * Holds Facebook settings as an asset stored at PATH: the requested permissions, a cache folder,
 * flags for caching profile pictures and for debug messages, and a serialized handler type hidden
 * from the inspector.
 */
using UnityEngine;

public class FacebookSDKData : ScriptableObject
{
    public const string PATH = "Assets/Resources/CustomAssets/FacebookSettings.asset";

    public string[] Permissions = new string[] { "public_profile", "user_friends", "user_likes", "publish_actions" };
    public string CachePath = "/Cache";
    public bool CacheProfilePictures = true;
    public bool DebugMessages = false;

    [HideInInspector][SerializeField]
    public SerializableSystemType facebookHandlerType;

    /* --- SettingsData Accessibility methods ---*/
    public string GetPermissionsInLine()
    {
        // Joins Permissions with commas and no spaces, so the defaults give
        // "public_profile,user_friends,user_likes,publish_actions"; an empty array gives an empty
        // string.
        string answer = string.Empty;
        for(int i = 0; i < Permissions.Length; i++)
        {
            answer += Permissions[i];
            if (i < Permissions.Length - 1)
            {
                answer += ",";
            }
        }
        return answer;
    }

    [SerializeField]
    [Button]
    bool DebugReleaseKeyHash = false;
}
