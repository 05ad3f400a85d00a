/*
 * Runs in edit mode to make copies of clonedObject when the Create toggle is ticked, and destroys
 * the copies it has recorded when the remove toggle is ticked. OnValidate handles arrange, and
 * Update handles removeLastCreated. Each toggle turns itself off, so one tick acts once.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ObjectsArranger : MonoBehaviour
{
    [ButtonAttribute("Create")]
    [SerializeField]
    bool arrange;

    [SerializeField]
    [ButtonAttribute("Remove Last Created")]
    bool removeLastCreated;

    [SerializeField]
    GameObject clonedObject;

    [SerializeField]
    Vector3 translationOffset;

    [SerializeField]
    Vector3 scaleOffset;

    [SerializeField]
    int count = 1;

    System.Collections.Generic.List<GameObject> lastCreatedObjects = new System.Collections.Generic.List<GameObject>();

    void Start()
    {

    }

    void Update()
    {
        if (removeLastCreated)
        {
            removeLastCreated = false;
            ClearLastCreatedObjects();
        }
    }

    void OnValidate()
    {
        if (arrange)
        {
            arrange = false;
            Arrange();
        }
    }

    void Arrange()
    {
        if (clonedObject != null)
        {
            for (int i = 0; i < count; i++)
            {
                GameObject obj = Instantiate(clonedObject, clonedObject.transform.position, clonedObject.transform.rotation) as GameObject;
                obj.name = clonedObject.name + " (" + (i + 2).ToString() + ")";
                // Copy i moves (i+1) translation steps in its own space and grows by (i+1) scale
                // steps, so count 3 with offset (2,0,0) places copies 2, 4 and 6 units away.
                obj.transform.Translate(translationOffset * (i + 1));
                obj.transform.localScale += scaleOffset * (i + 1);
                obj.transform.parent = clonedObject.transform.parent;
                lastCreatedObjects.Add(obj);
            }
        }
    }

    void ClearLastCreatedObjects()
    {
        for (int i = lastCreatedObjects.Count - 1; i >= 0; i--)
        {
            if (lastCreatedObjects[i] != null)
                DestroyImmediate(lastCreatedObjects[i]);
            lastCreatedObjects.RemoveAt(i);
        }
    }
}
