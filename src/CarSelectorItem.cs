/*
 * One car body cell in the selector. A click plays the tap sound, moves the selection border onto
 * the cell and asks CarSelector to switch cars. Every frame it shows one of three states. Owned
 * shows neither lock nor star. Below the level requirement shows a star with the required level.
 * Otherwise it shows a lock.
 */
using UnityEngine;


public class CarSelectorItem : MonoBehaviour {

    public int CellIndex;

    [SerializeField]
    private GameObject Lock;

    [SerializeField]
    private GameObject LevelStar;
    private tk2dTextMesh LevelText;
    private tk2dUIItem carSelectorItem;
    private GameObject selectBorder;

    private CarSelector carSelector;

    void OnEnable() {
        // OnEnable runs before Start, so the click handler is attached before LevelText and
        // carSelector are found.
        carSelectorItem = gameObject.GetComponent<tk2dUIItem>();
        selectBorder = transform.GetChild(0).gameObject;
        carSelectorItem.OnClick += carSelectorItem_OnClick;
    }

    void Start() {        
        LevelText = LevelStar.GetComponentInChildren<tk2dTextMesh>();
        carSelector = GetComponentInParent<CarSelector>();

        CheckIfCarLocked();
    }

    void Update()
    {
        // Rechecked every frame so purchases and level-ups show without a refresh call.
        CheckIfCarLocked();
    }

    void OnDisable() {
        carSelectorItem.OnClick -= carSelectorItem_OnClick;
    }

    void carSelectorItem_OnClick() {
        if (CommonUISoundEffects.instance != null)
            CommonUISoundEffects.instance.PlaySound(CommonUISoundEffects.UISounds.Tap);

        // The border moves before the car switches. SelectCar itself may return early for the
        // current body or during its cooldown.
        carSelector.SelectCarCell(transform);
        carSelector.SelectCar(CellIndex);
    }

    public void CheckIfCarLocked() {
        bool carOwned = GarageManager.instance.IsCarComponentOwned(CarComponents.Carbody,CellIndex);
        if (carOwned) {
            Lock.SetActive(false);
            LevelStar.SetActive(false);
        } else if (MetaGame.instance.Level < GarageManager.instance.GarageCarAsset.Bodies.Types[CellIndex].LevelRequirement) {
            Lock.SetActive(false);
            LevelStar.SetActive(true);
            LevelText.text = GarageManager.instance.GarageCarAsset.Bodies.Types[CellIndex].LevelRequirement.ToString();
        }
        else {
            LevelStar.SetActive(false);
            Lock.SetActive(true);
        }
    }
}
