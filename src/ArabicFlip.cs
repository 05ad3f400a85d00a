/*
 * Keeps this text mesh and its flipWith partner ordered by language. Start records both anchors
 * and which side the partner is on, then subscribes to GarageManager's LanguageChanged. On each
 * change the two objects are placed on the smaller and larger of their current x values, and the
 * stored anchors are reapplied, flipped left and right for Arabic. OnDestroy removes the handler.
 */
using UnityEngine;

public class ArabicFlip : MonoBehaviour {

    public GameObject flipWith;

    /// <summary>
    /// Captured once in Start, these form the baseline that every language change rebuilds from.
    /// </summary>
    bool otherOnLeft;
    int thisAnchor, otherAnchor;

	void Awake () {

	}

    void OnDestroy()
    {
        GarageManager.instance.LanguageChanged -= OnLangaugeChange;
    }

    public void OnLangaugeChange(object sender, System.EventArgs e)
    {

        // Only the two current x values are reused, so the pair keeps its span; objects at x 2 and
        // 8 end up at 2 and 8 in one order or the other.
        float min =  Mathf.Min( transform.position.x, flipWith.transform.position.x );
        float max =  Mathf.Max( transform.position.x, flipWith.transform.position.x );
            
        // LanguageSelected 1 is Arabic elsewhere in this code; when the language matches
        // otherOnLeft, this object goes to the left position, otherwise to the right. The
        // original anchors are restored, and mirrored in Arabic.
        if( ((MetaGame.instance.LanguageSelected == (int)User.Languages.Arabic) == otherOnLeft))
        {
            transform.position = new Vector3(min, transform.position.y, transform.position.z);
            flipWith.transform.position = new Vector3(max, flipWith.transform.position.y, flipWith.transform.position.z);
        }
        else
        {
            transform.position = new Vector3(max, transform.position.y, transform.position.z);
            flipWith.transform.position = new Vector3(min, flipWith.transform.position.y, flipWith.transform.position.z);
        }

        // The stored anchors are restored first, so each Arabic switch flips from the baseline
        // rather than from an already flipped anchor.
        gameObject.GetComponent<tk2dTextMesh>().anchor = (TextAnchor)thisAnchor;
        flipWith.GetComponent<tk2dTextMesh>().anchor = (TextAnchor)otherAnchor;
        if (MetaGame.instance.LanguageSelected == (int)User.Languages.Arabic)
        {
            flipAnchor(gameObject.GetComponent<tk2dTextMesh>());
            flipAnchor(flipWith.GetComponent<tk2dTextMesh>());
        }
    }

    void flipAnchor(tk2dTextMesh thisText)
    {
        // TextAnchor lists rows of left, centre and right, so value mod 3 gives the column. Left
        // (0) gains 2 to become right, right (2) loses 2 to become left, and centre is unchanged;
        // MiddleLeft 3 becomes MiddleRight 5.
        if((int)thisText.anchor % 3 == 0)
        {
            thisText.anchor = (TextAnchor)((int)thisText.anchor + 2);
        } else if((int)thisText.anchor % 3 == 2)
        {
            thisText.anchor = (TextAnchor)((int)thisText.anchor - 2);
        }
    }

	// Use this for initialization
	void Start () {
        GarageManager.instance.LanguageChanged += OnLangaugeChange;

        tk2dTextMesh thisText = gameObject.GetComponent<tk2dTextMesh>();
        tk2dTextMesh otherText = flipWith.GetComponent<tk2dTextMesh>();
        thisAnchor = (int)thisText.anchor;
        otherAnchor = (int)otherText.anchor;

        // True when the partner starts to the left of this object.
        otherOnLeft = otherText.transform.position.x < thisText.transform.position.x;

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
