/*
 * Holds the garage catalogue and the player's ownership of it in one asset, which Instance loads
 * on demand from Resources. Body, Glove, Skid, HiddenLight and TCore hold prefabs, materials and
 * Price lists, while OwnedComponents keeps one bool array per category in which index i says
 * whether item i is owned. When the asset loads, a first-run marker in EncryptedPlayerPrefs
 * decides whether defaults are written, and then Owned.Load reads the stored flags into the arrays
 * at their current sizes. AddNewTier appends one entry to each catalogue list and one ownership
 * slot, then saves. SetComponentPossesion writes a single flag and saves at once, and IsOwned
 * reads one.
 */
using UnityEngine;
using System.Collections.Generic;

public class GarageCarComponents : ScriptableObject
{
    /// <summary>
    /// Cached asset behind Instance; it stays null until the first access.
    /// </summary>
    private static GarageCarComponents instance;
    public static GarageCarComponents Instance
    {
        get
        {
            // Uses Unity's object test, so a destroyed or unloaded asset also counts as missing
            // and is loaded again. If Resources.Load finds nothing, null is returned and the load
            // is tried again on the next access.
            if (!instance)
            {
                instance = Resources.Load<GarageCarComponents>("CustomAssets/GarageCarData");
            }
            return instance;
        }
    }

    /// <summary>
    /// Static, so Unity does not save it in the asset, and every user of the class reads the same
    /// value.
    /// </summary>
    public static int NumberOfTiers = 4;

    public Body Bodies;
    public Glove Gloves;
    public Skid Skids;
    public HiddenLight HiddenLights;
    public TCore TCores;

    /// <summary>
    /// Ownership flags. Their array lengths are serialized in the asset, and Load and Save only
    /// walk those lengths, so a key for an index past the end is never read or written.
    /// </summary>
    public OwnedComponents Owned;

    /// <summary>
    /// When this is set in the inspector, OnValidate clears it again and resets Owned.
    /// </summary>
    [Button]
    public bool ResetOwned;

    public TierNameStruct[] TierNames = new TierNameStruct[7];

    /// <summary>
    /// Runs when the asset is loaded, including on the first Instance access. The marker is written
    /// before first-run setup, so setup only happens while the key is absent. ResetToDefaultTiers
    /// saves before Load runs, so Load reads back the flags that were just written.
    /// </summary>
    void OnEnable()
    {
        //the application runs for the very first time
        if (!EncryptedPlayerPrefs.HasKey("ApplicationPlayed"))
        {
            EncryptedPlayerPrefs.SetInt("ApplicationPlayed", 1);
            //Perform the initalization step
            FirstRunComponentsInitialization();
        }

        Owned.Load();
    }

    /// <summary>
    /// Repeats the steps of OnEnable for callers that run them on demand. A second call finds the
    /// marker, skips first-run setup and only reloads Owned from the stored prefs, which replaces
    /// any flags that were not saved.
    /// </summary>
    public void Initialize()
    {
        //the application runs for the very first time
        if (!EncryptedPlayerPrefs.HasKey("ApplicationPlayed"))
        {
            EncryptedPlayerPrefs.SetInt("ApplicationPlayed", 1);
            //Perform the initalization step
            FirstRunComponentsInitialization();
        }

        Owned.Load();
    }

    /// <summary>
    /// Editor callback that runs after inspector edits.
    /// </summary>
    void OnValidate()
    {
        if(ResetOwned)
        {
            ResetOwned = false;
            Owned.Reset();
        }

        // Runs on every validation, not only after a reset, so flags edited in the inspector are
        // written to EncryptedPlayerPrefs straight away.
        Owned.Save();
        foreach (var car in Bodies.Types)
        {
            // Clamps each body's level requirement to zero or more; for example, -3 becomes 0 and
            // 5 stays 5.
            car.LevelRequirement = Mathf.Max(car.LevelRequirement, 0);
        }
    }

    void FirstRunComponentsInitialization()
    {
        // Needs every ownership array to have at least one slot, because it writes index 0 of
        // each.
        Owned.ResetToDefaultTiers();
    }

    /// <summary>
    /// Adds one tier across the catalogue. Each body gets one more material and one more material
    /// price, and gloves, skids and hidden lights each get one more prefab and price. mats and
    /// matPrices are read by body index, so they need at least as many entries as Bodies.Types. The
    /// print prefab and price go into HiddenLights. TCores, CarPrices and the wheel lists are not
    /// changed here.
    /// </summary>
    public void AddNewTier(Material[] mats, Price[] matPrices, GameObject glove, Price glovePrice, GameObject skid, Price skidPrice, GameObject print, Price printPrice)
    {
        if(Bodies.Types == null || Bodies.Types.Length == 0)
        {
            // With no bodies, one empty body is made so the first material has a place; its
            // prefab stays unset until set in the inspector.
            Bodies.Types = new Body.CarBody[] { new Body.CarBody() };
        }
        // body refers to the CarBody object itself, so assigning its arrays changes the element in
        // Bodies.Types. Example: with two bodies, mats[0] goes to body 0 and mats[1] goes to body
        // 1.
        for(int i = 0; i < Bodies.Types.Length; i++)
        {
            var body = Bodies.Types[i];
            if(body.Variations == null || body.Variations.Length == 0)
            {
                body.Variations = new Material[] { mats[i] };
            }
            else
            {
                // Arrays cannot grow, so the list copies the old entries, takes one more, and
                // becomes a new array one longer. The same pattern is used for every list below.
                List<Material> temp = new List<Material>(body.Variations);
                temp.Add(mats[i]);
                body.Variations = temp.ToArray();
            }   
        }

        // Prices are appended in the same order as materials, so material k and price k of a body
        // stay paired as long as both lists had equal lengths beforehand.
        for (int i = 0; i < Bodies.Types.Length; i++)
        {
            var body = Bodies.Types[i];
            if (body.VariationPrices == null || body.VariationPrices.Length == 0)
            {
                body.VariationPrices = new Price[] { matPrices[i] };
            }
            else
            {
                List<Price> temp = new List<Price>(body.VariationPrices) ;
                temp.Add(matPrices[i]);
                body.VariationPrices = temp.ToArray();
            }
        }

        if(Gloves.Prefabs == null || Gloves.Prefabs.Length == 0)
        {
            Gloves.Prefabs = new GameObject[] { glove };
        }
        else
        {
            List<GameObject> temp = new List<GameObject>(Gloves.Prefabs);
            temp.Add(glove);
            Gloves.Prefabs = temp.ToArray();
        }

        if (Gloves.Prices == null || Gloves.Prices.Length == 0)
        {
            Gloves.Prices = new Price[] { glovePrice };
        }
        else
        {
            List<Price> temp = new List<Price>(Gloves.Prices);
            temp.Add(glovePrice);
            Gloves.Prices = temp.ToArray();
        }

        if (Skids.Prefabs == null || Skids.Prefabs.Length == 0)
        {
            Skids.Prefabs = new GameObject[] { skid };
        }
        else
        {
            List<GameObject> temp = new List<GameObject>(Skids.Prefabs);
            temp.Add(skid);
            Skids.Prefabs = temp.ToArray();
        }

        if (Skids.Prices == null || Skids.Prices.Length == 0)
        {
            Skids.Prices = new Price[] { skidPrice };
        }
        else
        {
            List<Price> temp = new List<Price>(Skids.Prices);
            temp.Add(skidPrice);
            Skids.Prices = temp.ToArray();
        }


        if (HiddenLights.Prefabs == null || HiddenLights.Prefabs.Length == 0)
        {
            HiddenLights.Prefabs = new GameObject[] { print };
        }
        else
        {
            List<GameObject> temp = new List<GameObject>(HiddenLights.Prefabs);
            temp.Add(print);
            HiddenLights.Prefabs = temp.ToArray();
        }

        if (HiddenLights.Prices == null || HiddenLights.Prices.Length == 0)
        {
            HiddenLights.Prices = new Price[] { printPrice };
        }
        else
        {
            List<Price> temp = new List<Price>(HiddenLights.Prices);
            temp.Add(printPrice);
            HiddenLights.Prices = temp.ToArray();
        }


        // Ownership grows after the catalogue so that the new tier has a flag. The new flag starts
        // false, unless its list was empty, in which case it starts true.
        Owned.AddNewTier();
        // Writes every flag, including the new ones, to EncryptedPlayerPrefs, because
        // Owned.AddNewTier does not save by itself.
        Owned.Save();
    }

    #region Data Structs

    /// <summary>
    /// One entry per car type. Order, LevelRequirement and the per-body variation arrays are edited
    /// in the inspector, while the wheel data is hidden from it.
    /// </summary>
    [System.Serializable]
    public class Body
    {
        [System.Serializable]
        public class CarBody
        {
            public GameObject Prefab;
            public int Order;
            public int LevelRequirement;
            public Material[] Variations;
            public GameObject[] Attachments;
            [HideInInspector]
            public Material[] WheelMaterials;
            public string IconName;
            public Price[] VariationPrices;
            [HideInInspector]
            public Price[] WheelPrices;
        }
        public CarBody[] Types;
        public Price[] CarPrices;
    }

    [System.Serializable]
    public class Glove
    {
        public GameObject[] Prefabs;
        public Price[] Prices;
    }

    [System.Serializable]
    public class Skid
    {
        public GameObject[] Prefabs;
        public Price[] Prices;
    }

    [System.Serializable]
    public class HiddenLight
    {
        public GameObject[] Prefabs;
        public Price[] Prices;
    }

    [System.Serializable]
    public class TCore
    {
        public GameObject[] Prefabs;
        public Price[] Prices;
    }

    /// <summary>
    /// A cost in two currencies; both amounts default to 0.
    /// </summary>
    [System.Serializable]
    public class Price
    {
        public int Silver = 0, Gold = 0;

        /// <summary>
        /// Returns a separate Price with the same amounts. Because Price is a class, changing the
        /// copy leaves the original untouched, which sharing the reference would not.
        /// </summary>
        public Price CreateACopy()
        {
            return new Price() { Silver = this.Silver, Gold = this.Gold };
        }
    }

    /// <summary>
    /// Display name of a tier in English and Arabic; TierNames is initialized with seven slots of
    /// this type.
    /// </summary>
    [System.Serializable]
    public class TierNameStruct
    {
        public string English = "Basic";
        public string Arabic = "أساسي";

        public string GetLocalizedName()
        {
            // Picks the Arabic text when the selected language equals User.Languages.Arabic and
            // passes it through ArabicFixer.Fix before returning it; any other language returns
            // English.
            return MetaGame.instance.LanguageSelected == (int)User.Languages.Arabic ? ArabicSupport.ArabicFixer.Fix(Arabic) : English;
        }
    }

    #endregion

    /// <summary>
    /// Ownership flags with one array per component category. Index i of an array says whether item
    /// i of that category is owned, and Reset, ResetToDefaultTiers and Load all treat index 0 as
    /// owned by default.
    /// </summary>
    [System.Serializable]
    public class OwnedComponents
    {
        [SerializeField]
        bool[] CarBody;
        [SerializeField]
        bool[] CarTexture;
        [SerializeField]
        bool[] Wheel;
        [SerializeField]
        bool[] Gloves;
        [SerializeField]
        bool[] Skids;
        [SerializeField]
        bool[] HiddenLights;
        [SerializeField]
        bool[] TCores;

        /// <summary>
        /// Called at the start of every Save, before any flag is written. Load and Save attach the
        /// empty OnSave when nothing is set, so the delegate is never null when it is invoked.
        /// </summary>
        public delegate void OnDataSave();
        public OnDataSave Delegate_DataSave;

        #region Data Api functions

        /// <summary>
        /// With true, empties every array, so later Load and Save calls touch no keys until tiers
        /// are added again. With false, keeps each length and marks only the first item owned; for
        /// example, a length of 3 becomes true, false, false. It does not save.
        /// </summary>
        public void Reset(bool recreatingInstances = false)
        {
            if(recreatingInstances)
            {
                CarBody = new bool[0];
                CarTexture = new bool[0];
                Wheel = new bool[0];
                Gloves = new bool[0];
                Skids = new bool[0];
                HiddenLights = new bool[0];

                TCores = new bool[0];
            }
            else
            {
                for (int i = 0; i < CarBody.Length; i++)
                {
                    CarBody[i] = i == 0 ? true : false;
                }
                for (int i = 0; i < Wheel.Length; i++)
                {
                    Wheel[i] = i == 0 ? true : false;
                }
                for (int i = 0; i < CarTexture.Length; i++)
                {
                    CarTexture[i] = i == 0 ? true : false;
                }
                for (int i = 0; i < Gloves.Length; i++)
                {
                    Gloves[i] = i == 0 ? true : false;
                }
                for (int i = 0; i < Skids.Length; i++)
                {
                    Skids[i] = i == 0 ? true : false;
                }
                for (int i = 0; i < HiddenLights.Length; i++)
                {
                    HiddenLights[i] = i == 0 ? true : false;
                }

                for (int i = 0; i < TCores.Length; i++)
                {
                    TCores[i] = i == 0 ? true : false;
                }
            }
        }

        /// <summary>
        /// Marks the first item of every category as owned and saves, leaving all other flags as
        /// they are.
        /// </summary>
        public void ResetToDefaultTiers()
        {
            CarBody[0] = true;
            Wheel[0] = true;
            CarTexture[0] = true;
            Gloves[0] = true;
            Skids[0] = true;
            HiddenLights[0] = true;

            TCores[0] = true;
            Save();
        }

        /// <summary>
        /// Grows CarTexture, Gloves, Skids and HiddenLights by one slot each, while CarBody, Wheel
        /// and TCores keep their lengths. A null or empty array becomes a single true slot, so the
        /// first tier is owned; otherwise the added slot is false. It does not save.
        /// </summary>
        public void AddNewTier()
        {
            if(CarTexture == null || CarTexture.Length == 0)
            {
                CarTexture = new bool[] { true };
            }
            else
            {
                List<bool> boolList = new List<bool>(CarTexture);
                boolList.Add(false);
                CarTexture = boolList.ToArray();
            }

            if(Gloves == null || Gloves.Length == 0)
            {
                Gloves = new bool[] { true };
            }
            else
            {
                List<bool> boolList = new List<bool>(Gloves);
                boolList.Add(false);
                Gloves = boolList.ToArray();
            }

            if (Skids == null || Skids.Length == 0)
            {
                Skids = new bool[] { true };
            }
            else
            {
                List<bool> boolList = new List<bool>(Skids);
                boolList.Add(false);
                Skids = boolList.ToArray();
            }

            if (HiddenLights == null || HiddenLights.Length == 0)
            {
                HiddenLights = new bool[] { true };
            }
            else
            {
                List<bool> boolList = new List<bool>(HiddenLights);
                boolList.Add(false);
                HiddenLights = boolList.ToArray();
            }
        }

        /// <summary>
        /// Creates a new car body's tier
        /// </summary>
        public void AddNewCarTier()
        {
            // Applies the same growth rule to CarBody alone. A null or empty array becomes one
            // owned slot; otherwise a false slot is appended. Nothing is saved here.
            if(CarBody == null || CarBody.Length == 0)
            {
                CarBody = new bool[] { true };
            }
            else
            {
                List<bool> boolList = new List<bool>(CarBody);
                boolList.Add(false);
                CarBody = boolList.ToArray();
            }
        }
        #endregion

        #region Database Operations

        /// <summary>
        /// Reads each flag from EncryptedPlayerPrefs under the category name plus the index, so
        /// Gloves[2] is read from Owned_Gloves2. A missing key gives 1 for index 0 and 0 for any
        /// other index, so with no stored keys only the first item of each category is owned.
        /// </summary>
        public void Load()
        {
            //Attach default delegate
            if(Delegate_DataSave == null)
            {
                Delegate_DataSave = new OnDataSave(OnSave);
            }


            // The loops only fill slots that already exist. The array lengths come from the asset,
            // so stored keys for higher indexes are ignored.
            for (int i = 0; i < CarBody.Length; i++)
            {
                CarBody[i] = System.Convert.ToBoolean(EncryptedPlayerPrefs.GetInt("Owned_CarBody" + i, i == 0 ? 1 : 0));
            }
            for (int i = 0; i < CarTexture.Length; i++)
            {
                CarTexture[i] = System.Convert.ToBoolean(EncryptedPlayerPrefs.GetInt("Owned_CarTexture" + i, i == 0 ? 1 : 0));
            }
            for (int i = 0; i < Wheel.Length; i++)
            {
                Wheel[i] = System.Convert.ToBoolean(EncryptedPlayerPrefs.GetInt("Owned_Wheel" + i, i == 0 ? 1 : 0));
            }
            for (int i = 0; i < Gloves.Length; i++)
            {
                Gloves[i] = System.Convert.ToBoolean(EncryptedPlayerPrefs.GetInt("Owned_Gloves" + i, i == 0 ? 1 : 0));
            }

            for (int i = 0; i < Skids.Length; i++)
            {
                Skids[i] = System.Convert.ToBoolean(EncryptedPlayerPrefs.GetInt("Owned_Skids" + i, i == 0 ? 1 : 0));
            }

            for (int i = 0; i < HiddenLights.Length; i++)
            {
                HiddenLights[i] = System.Convert.ToBoolean(EncryptedPlayerPrefs.GetInt("Owned_HiddenLights" + i, i == 0 ? 1 : 0));
            }


            for (int i = 0; i < TCores.Length; i++)
            {
                TCores[i] = System.Convert.ToBoolean(EncryptedPlayerPrefs.GetInt("Owned_TCores" + i, i == 0 ? 1 : 0));
            }
        }

        /// <summary>
        /// Writes each flag as 1 or 0 under the same keys that Load reads. The delegate runs first,
        /// so it sees the flags before they are written.
        /// </summary>
        public void Save()
        {
            if(Delegate_DataSave == null)
            {
                Delegate_DataSave = new OnDataSave(OnSave);
            }

            Delegate_DataSave();

            for (int i = 0; i < CarBody.Length; i++)
            {
                EncryptedPlayerPrefs.SetInt("Owned_CarBody" + i, System.Convert.ToInt32(CarBody[i]));
            }
            for (int i = 0; i < CarTexture.Length; i++)
            {
                EncryptedPlayerPrefs.SetInt("Owned_CarTexture" + i, System.Convert.ToInt32(CarTexture[i]));
            }
            for (int i = 0; i < Wheel.Length; i++)
            {
                EncryptedPlayerPrefs.SetInt("Owned_Wheel" + i, System.Convert.ToInt32(Wheel[i]));
            }
            for (int i = 0; i < Gloves.Length; i++)
            {
                EncryptedPlayerPrefs.SetInt("Owned_Gloves" + i, System.Convert.ToInt32(Gloves[i]));
            }
            for (int i = 0; i < Skids.Length; i++)
            {
                EncryptedPlayerPrefs.SetInt("Owned_Skids" + i, System.Convert.ToInt32(Skids[i]));
            }
            for (int i = 0; i < HiddenLights.Length; i++)
            {
                EncryptedPlayerPrefs.SetInt("Owned_HiddenLights" + i, System.Convert.ToInt32(HiddenLights[i]));
            }
            for (int i = 0; i < TCores.Length; i++)
            {
                EncryptedPlayerPrefs.SetInt("Owned_TCores" + i, System.Convert.ToInt32(TCores[i]));
            }
        }

        public void SetComponentPossesion(CarComponents comp, int index, bool isPossessed)
        {
            // Negative indexes and those at or past the array length are ignored without error.
            int limitIndex = index < 0 ? int.MaxValue : index;

            // Example: index 2 on a Skids array of length 2 fails the length check, and nothing
            // changes.
            switch(comp)
            {
                case CarComponents.Carbody:
                    {
                        if (limitIndex < CarBody.Length)
                            CarBody[index] = isPossessed;
                    }
                    break;
                case CarComponents.CarTexture:
                    {
                        if (limitIndex < CarTexture.Length)
                            CarTexture[index] = isPossessed;
                    }
                    break;
                case CarComponents.Wheel:
                    {
                        if (limitIndex < Wheel.Length)
                            Wheel[index] = isPossessed;
                    }
                    break;
                case CarComponents.Glove:
                    {
                        if (limitIndex < Gloves.Length)
                            Gloves[index] = isPossessed;
                    }
                    break;
                case CarComponents.Skid:
                    {
                        if (limitIndex < Skids.Length)
                            Skids[index] = isPossessed;
                    }
                    break;
                case CarComponents.HiddenLight:
                    {
                        if (limitIndex < HiddenLights.Length)
                            HiddenLights[index] = isPossessed;
                    }
                    break;
                case CarComponents.TCore:
                    {
                        if (limitIndex < TCores.Length)
                            TCores[index] = isPossessed;
                    }
                    break;
                default:
                    break;
            }

            // Saves even when nothing changed, as with an out-of-range index or an unknown
            // category.
            Save();
        }

        public bool IsOwned(CarComponents comp, int index)
        {
            // Unknown categories and out-of-range indexes, negative ones too, report not owned.
            int limitIndex = index < 0 ? int.MaxValue : index;

            // A valid index returns the flag directly; every other path falls through to the final
            // false.
            switch (comp)
            {
                case CarComponents.Carbody:
                    {
                        if(limitIndex < CarBody.Length)
                            return CarBody[index];
                    }
                    break;
                case CarComponents.CarTexture:
                    {
                        if (limitIndex < CarTexture.Length)
                            return CarTexture[index];
                    }
                    break;
                case CarComponents.Wheel:
                    {
                        if (limitIndex < Wheel.Length)
                            return Wheel[index];
                    }
                    break;
                case CarComponents.Glove:
                    {
                        if (limitIndex < Gloves.Length)
                            return Gloves[index];
                    }
                    break;
                case CarComponents.Skid:
                    {
                        if (limitIndex < Skids.Length)
                            return Skids[index];
                    }
                    break;
                case CarComponents.HiddenLight:
                    {
                        if (limitIndex < HiddenLights.Length)
                            return HiddenLights[index];
                    }
                    break;
                case CarComponents.TCore:
                    {
                        if (limitIndex < TCores.Length)
                            return TCores[index];
                    }
                    break;
                default:
                    break;
            }

            return false;
        }

        /// <summary>
        /// Default target for Delegate_DataSave. It does nothing, so Save only writes the prefs
        /// unless another handler is assigned.
        /// </summary>
        void OnSave()
        {
        }

        #endregion


    }
}
