/*
 * Asset that holds the point, line renderer and clickable tag prefabs for building a point menu.
 */
using UnityEngine;

public class MenuPrefabs : ScriptableObject
{
    [System.Serializable]
    public class PointMenu
    {
        public GameObject Point;
        public GameObject LineRenderer;
        public GameObject ClickableTag;
    }
    public PointMenu PointMenuPrefabs;
}
