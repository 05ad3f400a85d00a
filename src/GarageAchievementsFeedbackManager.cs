/*
 * Queues achievement tiers and shows them one at a time as sliding GarageAchievementItem banners.
 * Callers fill two queues in step with AddAchievementsToQueue and then call PlayFeedback.
 * PlayFeedback starts PlayNext, which waits DelayBetweenAchievements, dequeues one pair and spawns
 * a banner. When that banner finishes hiding, its OnFeedbackItemEnd callback starts PlayNext again
 * until the queues are empty. Instance holds the most recently awakened manager and is cleared on
 * destroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GarageAchievementsFeedbackManager : MonoBehaviour
{
    public static GarageAchievementsFeedbackManager Instance { get; private set; }


    public GameObject AchievementTemplate;
    public Transform OpenLocation;

    [Range(0.0f, 10.0f)]
    public float StayTime = 3.0f;
    [Range(0.0f, 10.0f)]
    public float DelayBetweenAchievements = 1.0f;

    /// <summary>
    /// These two queues run in step: the n-th achievement matches the n-th tier index, so they are
    /// always enqueued and dequeued together.
    /// </summary>
    private Queue<AchievementInfo.AchievementData> achievementsQueue;
    private Queue<int> achievementIndicesQueue;

    void Awake()
    {
        // Six is only the starting capacity; the queues grow as needed.
        this.achievementsQueue = new Queue<AchievementInfo.AchievementData>(6);
        this.achievementIndicesQueue = new Queue<int>(6);

        Instance = this;
    }
    void Start()
    {

    }

    void OnDestroy()
    {
        Instance = null;
    }

    void Update()
    {

    }

    void OnDrawGizmos()
    {
        if (this.OpenLocation)
        {
            Gizmos.color = Color.red;

            // The arrow starts at this object's x and y but at OpenLocation's depth, showing the
            // path a banner slides along.
            Vector3 start = new Vector3(transform.position.x, transform.position.y, this.OpenLocation.position.z);
            Vector3 dir = this.OpenLocation.position - start;

            DrawArrow.ForGizmo(start, dir, Vector3.forward, 0.25f, 20.0f);
        }
    }

    public void AddAchievementsToQueue(List<AchievementInfo.AchievementData> achievements, List<int> achievementsId)
    {
        // Loops over achievements.Count, so achievementsId needs at least that many entries.
        for (int i = 0; i < achievements.Count; i++)
        {
            AchievementInfo.AchievementData data = achievements[i];

            achievementsQueue.Enqueue(data);
            achievementIndicesQueue.Enqueue(achievementsId[i]);
        }
    }

    public void PlayFeedback()
    {
        if (this.achievementsQueue.Count > 0)
        {
            StartCoroutine("PlayNext");
        }
    }

    IEnumerator PlayNext()
    {
        yield return new WaitForSeconds(DelayBetweenAchievements);

        // Both queues are dequeued in the same call to keep each data entry paired with its tier
        // index.
        this.CreateAndShowAchievementItem(achievementsQueue.Dequeue(), achievementIndicesQueue.Dequeue());
    }

    private GarageAchievementItem CreateAndShowAchievementItem(AchievementInfo.AchievementData data, int index)
    {
        GameObject item = Instantiate(this.AchievementTemplate) as GameObject;
        // The banner spawns at the manager's own position, which matches the StartPosition it
        // slides back to.
        item.transform.parent = transform;
        item.transform.localPosition = Vector3.zero;

        GarageAchievementItem achievementFeedback = item.GetComponent<GarageAchievementItem>();

        //Variable preprocessing
        AchievementInfo.AchievementTier tierData = data.GetElements()[index];
        // An empty IconName falls back to the "collector" sprite.
        string iconName = data.IconName == string.Empty ? "collector" : data.IconName;
        // Mathf.Max turns a title index of 0 or below into 1, so a lookup always uses an ID of at
        // least 1.
        string title = GarageManager.instance.GetWordByID(Mathf.Max(tierData.TitleIndex, 1));
        // The description text is a format string: its {0} gets the tier Value truncated to an
        // int, e.g. 12.7 becomes 12.
        string text = string.Format(GarageManager.instance.GetWordByID(Mathf.Max(data.GetDescriptionIndex(), 1)), (int)tierData.Value);
        // A silver tier pays Silvers and sets isGold to false; any other tier pays Golds and sets
        // isGold to true.
        int reward = tierData.IsSilverReward() ? tierData.Silvers : tierData.Golds;
        bool isGold = tierData.IsSilverReward() ? false : true;

        // Set before Show so the tween uses the manager's stay time and positions rather than the
        // item's own defaults.
        achievementFeedback.Duration = this.StayTime;
        achievementFeedback.EndPosition = this.OpenLocation.position;
        achievementFeedback.StartPosition = this.transform.position;

        // A zero reward uses the overload that hides all reward labels.
        if (reward == 0)
        {
            achievementFeedback.Show(iconName, title, text, OnFeedbackItemEnd);
        }
        else
        {
            achievementFeedback.Show(iconName, title, text, reward, isGold, OnFeedbackItemEnd);
        }

        
        return achievementFeedback;
    }

    void OnFeedbackItemEnd()
    {
        // The chain stops once the queue is empty; a later PlayFeedback starts it again.
        if (this.achievementsQueue.Count > 0)
        {
            StartCoroutine("PlayNext");
        }
    }
}
