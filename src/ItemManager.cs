/*
 * Keeps one persistent manager that downloads the item feed, builds item models with sprites from
 * cached asset bundles, and fills the pre-game store UI. Start marks the object to survive scene
 * loads and starts the consumable download coroutine, which sets hasLoadedConsumables when it
 * ends. Update then builds the store cells once, in the first frame where scene index 1 is active
 * and that flag is set. The static lists hold the loaded items for the whole process, and the
 * Retrieve methods hand them out directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using SimpleJSON;

public class ItemManager : MonoBehaviour {
	/// <summary>
	/// Static, so the items outlive scenes and instances. Nothing here clears them, so another
	/// LoadItems call appends a second copy.
	/// </summary>
	static List<ConsumableItem> consumableItems = new List<ConsumableItem>();
	static List<NinjaItem> ninjaItems = new List<NinjaItem>();
	static List<SkinItem> skinItems = new List<SkinItem>();
	static List<WeaponItem> weaponItems = new List<WeaponItem>();
	static List<MountItem> mountItems = new List<MountItem>();
    
    private static ItemManager instance;
	/// <summary>
	/// Guard that keeps the store cells from being built more than once.
	/// </summary>
	private bool hasInstantiatedItems = false;
	/// <summary>
	/// Set when the consumable coroutine ends, whether or not the feed request succeeded.
	/// </summary>
	private bool hasLoadedConsumables = false;

	/// <summary>
	/// Returns the cached component. Otherwise it finds a GameObject named ItemManager and adds the
	/// component if absent, or creates that object when none exists.
	/// </summary>
	public static ItemManager GetInstance() {

		if (instance == null) {
			if (GameObject.Find ("ItemManager")!=null) {
				GameObject a = GameObject.Find ("ItemManager");
				if (a.GetComponent<ItemManager> () == null) {
					instance = a.AddComponent<ItemManager> ();
				} else {
					instance = a.GetComponent<ItemManager> ();
				}
			} else {
				GameObject a = new GameObject ();
				a.name = "ItemManager";
				instance = a.AddComponent<ItemManager> ();
			}
		}
		return instance;
	}

	// Use this for initialization
	void Start () {
		// Keeps this object when later scenes load, so the loaded lists' owner and its UI guard
		// survive.
		GameObject.DontDestroyOnLoad (this.gameObject);
		LoadItems ();
	}
	
	// Update is called once per frame
	void Update () {
        // Polls every frame until consumables are loaded and scene index 1 is active.
        // InstantiateUGUIItems then sets the guard, so this fires once.
        if (!hasInstantiatedItems && hasLoadedConsumables && Application.loadedLevel == 1)
        {
            InstantiateUGUIItems();
        }
	}

    /// <summary>
    /// Each Retrieve method returns the live static list, so callers see items as they finish
    /// loading.
    /// </summary>
    public List<ConsumableItem> RetrieveConsumableItems()
    {
        return consumableItems;
    }

    public List<NinjaItem> RetrieveNinjas()
    {
        return ninjaItems;
    }

    public List<SkinItem> RetrieveSkins()
    {
        return skinItems;
    }

    public List<WeaponItem> RetrieveWeapons()
    {
        return weaponItems;
    }

    public List<MountItem> RetrieveMounts()
    {
        return mountItems;
    }

    /// <summary>
    /// The flag is set before the coroutine starts, so repeat calls do nothing.
    /// </summary>
    public void InstantiateUGUIItems()
    {
        if (hasInstantiatedItems == false)
        {
            hasInstantiatedItems = true;
            StartCoroutine(InstantiateConsumables());
        }
    }

    IEnumerator InstantiateConsumables()
    {
        foreach (ConsumableItem c in consumableItems)
        {
            // The prefab path is relative to a Resources folder.
            GameObject go = Instantiate(Resources.Load("ItemUGUIPrefabs/Container_Cell_PreGameItem")) as GameObject;
            // Parents each cell under the first child of the first child of
            // Container_PreGameStore, which must exist in the active scene.
            go.transform.parent = GameObject.Find("Container_PreGameStore").transform.GetChild(0).GetChild(0);
            // Setting transform.parent keeps the world transform, so the local scale is reset to 1
            // to show the cell at prefab size.
            go.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

            // Children are found by index: 3 is the name image, 5 the icon, 6/1 the price text, 8
            // the description and 1 the button. Reordering the prefab's children breaks these
            // lookups.
            go.transform.GetChild(3).GetComponent<Image>().sprite = c.itemNameSprite;

            go.transform.GetChild(5).GetComponent<Image>().sprite = c.itemIcon;

            go.transform.GetChild(6).GetChild(1).GetComponent<DynamicSpriteText>().SetText(c.price.ToString());

            go.transform.GetChild(8).GetComponent<Text>().text = c.description;

            // Set onClickListener
            go.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(() =>
            {
                ClickCustomItem(999, c.itemID, c.price);
            });
        }
        // Yields once, after every cell has been created in the same frame.
        yield return 0;
    }

    void ClickCustomItem(int i, int id, int c)
    {
    }

    IEnumerator InstantiateNinjas()
    {
        yield return 0;
    }

    IEnumerator InstantiateSkins()
    {
        yield return 0;
    }

    IEnumerator InstantiateWeapons()
    {
        yield return 0;
    }

    IEnumerator InstantiateMounts()
    {
        yield return 0;
    }
    
    /// <summary>
    /// Starts only the consumable download.
    /// </summary>
    public void LoadItems()
    {
        StartCoroutine(LoadConsumableItems());
    }

    /// <summary>
    /// Downloads the consumable feed, then loads each entry's asset bundle one at a time before
    /// moving to the next entry.
    /// </summary>
    IEnumerator LoadConsumableItems()
    {
        Debug.Log("Loading Consumable Items");
        string _url = "feed-server.example/feed?type=consumable";
        WWW downloadString = new WWW(_url);
        yield return downloadString;
        if (downloadString.error == null)
        {
            var N = JSON.Parse(downloadString.text);
            for (int i = 0; i < N.Count; i++)
            {
                // Each entry's metadata field is itself a JSON string, so it is parsed a second
                // time.
                var metadata = JSON.Parse(N[i]["metadata"]);
                int price = metadata["price"].AsInt;
                string description = (string)metadata["description"];
                int name_index = metadata["name_index"].AsInt;
                int skill_index = metadata["skill_index"].AsInt;
                float base_time = metadata["base_time"].AsFloat;
                int itemID = N[i]["item_id"].AsInt;
                // Consumable entries give assets as an array, and the first element is used.
                string bundleURL = (string)N[i]["assets"][0]["resource"];
                int version = N[i]["assets"][0]["version"].AsInt;

                // Wait for the Caching system to be ready
                while (!Caching.ready)
                    yield return null;

                // Load the first asset bundle.
                WWW www = WWW.LoadFromCacheOrDownload(bundleURL, version);
                // Waits for the bundle; a cached bundle with the same version is reused instead of
                // downloaded again.
                yield return www;
                // A failed bundle skips only that item; the remaining entries still load.
                if (www.error != null)
                {
                    Debug.LogError("WWW download had an error:" + www.error);
                    continue;
                }

                // ConsumableItem pulls its sprites out of the bundle in its constructor, so the
                // bundle must be loaded by this point.
                consumableItems.Add(new ConsumableItem(itemID, price, description, name_index, skill_index, base_time, www.assetBundle));
            }
        }
        // Set after the loop even when the feed request failed, so the UI step still runs with
        // whatever items loaded.
        hasLoadedConsumables = true;
    }

    /// <summary>
    /// Same download-then-bundle flow as the consumable loader, reading movement values from the
    /// metadata.
    /// </summary>
    IEnumerator LoadNinjaItems()
    {
        string _url = "feed-server.example/feed?type=ninja";
        WWW downloadString = new WWW(_url);
        yield return downloadString;
        if (downloadString.error == null)
        {
            var N = JSON.Parse(downloadString.text);
            for (int i = 0; i < N.Count; i++)
            {
                var metadata = JSON.Parse(N[i]["metadata"]);
                int pictureID = metadata["picture_id"].AsInt;
                int namePictureID = metadata["name_picture_id"].AsInt;
                int movementType = metadata["movement_type"].AsInt;
                float rate = metadata["rate"].AsFloat;
                // Reads resource and version straight from assets, so this feed must give assets
                // as a single object.
                string bundleURL = (string)N[i]["assets"]["resource"];
                int version = N[i]["assets"]["version"].AsInt;

                // Wait for the Caching system to be ready
                while (!Caching.ready)
                    yield return null;

                // Load the first asset bundle.
                WWW www = WWW.LoadFromCacheOrDownload(bundleURL, version);
                yield return www;
                if (www.error != null)
                {
                    Debug.LogError("WWW download had an error:" + www.error);
                    continue;
                }

                ninjaItems.Add(new NinjaItem(pictureID, namePictureID, movementType, rate));
            }
        }
    }

    /// <summary>
    /// Same flow, reading the move and boost modifiers from the metadata.
    /// </summary>
    IEnumerator LoadSkinItems()
    {
        string _url = "feed-server.example/feed?type=skin";
        WWW downloadString = new WWW(_url);
        yield return downloadString;
        if (downloadString.error == null)
        {
            var N = JSON.Parse(downloadString.text);
            for (int i = 0; i < N.Count; i++)
            {
                var metadata = JSON.Parse(N[i]["metadata"]);
                int pictureID = metadata["picture_id"].AsInt;
                int namePictureID = metadata["name_picture_id"].AsInt;
                float moveRate = metadata["move_rate_add"].AsFloat;
                float boostTime = metadata["boost_time_add"].AsFloat;
                string bundleURL = (string)N[i]["assets"]["resource"];
                int version = N[i]["assets"]["version"].AsInt;

                // Wait for the Caching system to be ready
                while (!Caching.ready)
                    yield return null;

                // Load the first asset bundle.
                WWW www = WWW.LoadFromCacheOrDownload(bundleURL, version);
                yield return www;
                if (www.error != null)
                {
                    Debug.LogError("WWW download had an error:" + www.error);
                    continue;
                }

                skinItems.Add(new SkinItem(pictureID, namePictureID, moveRate, boostTime));
            }
        }
    }

    /// <summary>
    /// Same flow; the nine metadata integers map in order onto the WeaponItem constructor.
    /// </summary>
    IEnumerator LoadWeaponItems()
    {
        string _url = "feed-server.example/feed?type=weapon";
        WWW downloadString = new WWW(_url);
        yield return downloadString;
        if (downloadString.error == null)
        {
            var N = JSON.Parse(downloadString.text);
            for (int i = 0; i < N.Count; i++)
            {
                var metadata = JSON.Parse(N[i]["metadata"]);
                int pictureID = metadata["picture_id"].AsInt;
                int namePictureID = metadata["name_picture_id"].AsInt;
                int star = metadata["star"].AsInt;
                int maxLevel = metadata["max_level"].AsInt;
                int skillID = metadata["skill_id"].AsInt;
                int targetID = metadata["target_id"].AsInt;
                int advUseWeaponID = metadata["adv_use_weapon_id"].AsInt;
                int advUseWeaponCount = metadata["adv_use_weapon_count"].AsInt;
                int initialEXP = metadata["initial_exp"].AsInt;
                string bundleURL = (string)N[i]["assets"]["resource"];
                int version = N[i]["assets"]["version"].AsInt;

                // Wait for the Caching system to be ready
                while (!Caching.ready)
                    yield return null;

                // Load the first asset bundle.
                WWW www = WWW.LoadFromCacheOrDownload(bundleURL, version);
                yield return www;
                if (www.error != null)
                {
                    Debug.LogError("WWW download had an error:" + www.error);
                    continue;
                }

                weaponItems.Add(new WeaponItem(pictureID, namePictureID,star,maxLevel,skillID,targetID,advUseWeaponID,advUseWeaponCount,initialEXP));
            }
        }
    }

    /// <summary>
    /// Same flow, reading a base score and distance plus two score-and-money pairs.
    /// </summary>
    IEnumerator LoadMountItems()
    {
        string _url = "feed-server.example/feed?type=mount";
        WWW downloadString = new WWW(_url);
        yield return downloadString;
        if (downloadString.error == null)
        {
            var N = JSON.Parse(downloadString.text);
            for (int i = 0; i < N.Count; i++)
            {
                var metadata = JSON.Parse(N[i]["metadata"]);
                int pictureID = metadata["picture_id"].AsInt;
                int namePictureID = metadata["name_picture_id"].AsInt;
                int scoreAdd = metadata["score_add"].AsInt;
                int distance = metadata["distance"].AsInt;

                int scoreAdd1 = metadata["score_add1"].AsInt;
                int moneyAdd1 = metadata["money_add1"].AsInt;

                int scoreAdd2 = metadata["score_add2"].AsInt;
                int moneyAdd2 = metadata["money_add2"].AsInt;

                string bundleURL = (string)N[i]["assets"]["resource"];
                int version = N[i]["assets"]["version"].AsInt;

                // Wait for the Caching system to be ready
                while (!Caching.ready)
                    yield return null;

                // Load the first asset bundle.
                WWW www = WWW.LoadFromCacheOrDownload(bundleURL, 2);
                yield return www;
                if (www.error != null)
                {
                    Debug.LogError("WWW download had an error:" + www.error);
                    continue;
                }

                mountItems.Add(new MountItem(pictureID,namePictureID,scoreAdd,distance,scoreAdd1,moneyAdd1,scoreAdd2,moneyAdd2));
            }
        }
    }
}
