/*
 * Spawns one selector cell per car body type and tags each cell with its body index and icon.
 * Cells are placed horizontally by the rank of the type's Order value, not by array index. After
 * spawning, the parent ScrollArea's content extents are recalculated once in LateUpdate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CarSelectorCreator : MonoBehaviour {
    public GameObject ItemPrefab;

    public float CellOffset;
    private int ContentLength;
    private bool isDirty;
    private Dictionary<int, int> orderTable;

    void Start() {
        ContentLength = GarageManager.instance.GarageCarAsset.Bodies.Types.Length;
        UpdateOrderTable();
        for (int i = 0; i < ContentLength; i++) {
            // This turns Order into a rank. Orders [30, 10, 20] sort to [10, 20, 30], so type 0
            // lands at position 2.
            int orderPosition = orderTable[GarageManager.instance.GarageCarAsset.Bodies.Types[i].Order];

            GameObject go = Instantiate(ItemPrefab, Vector3.zero, Quaternion.identity) as GameObject;
            go.transform.parent = transform;
            // x is rank * CellOffset plus a fixed 0.48. Rank 2 with CellOffset 1 gives x = 2.48.
            go.transform.localPosition = new Vector3((orderPosition * CellOffset)+0.48f, -0.26f, 0);
            // CellIndex keeps the array index even when the displayed position differs.
            go.GetComponent<CarSelectorItem>().CellIndex = i;
            go.transform.FindChild("Icon").GetComponent<tk2dSprite>().SetSprite(GarageManager.instance.GarageCarAsset.Bodies.Types[i].IconName);

            // Extents are recalculated once in LateUpdate after all cells exist, not once per
            // cell.
            isDirty = true;
        }
    }

    void LateUpdate() {
        if (isDirty) {
            GetComponentInParent<ScrollArea>().CalculateContentExtents();
            isDirty = false;
        }
    }

    private void UpdateOrderTable() {
        orderTable = new Dictionary<int, int>(ContentLength);
        List<int> orders = new List<int>(ContentLength);
        for (int i = 0; i < ContentLength; i++) {
            orders.Add(GarageManager.instance.GarageCarAsset.Bodies.Types[i].Order);
        }
        orders.Sort();
        String outp = string.Empty;
        for (int i = 0; i < orders.Count; i++) {
            int element = orders[i];
            // Dictionary.Add throws on a repeated key, so every body type needs a distinct Order.
            orderTable.Add(orders[i], i);
            outp += element.ToString() + ",";
        }
    }
}
