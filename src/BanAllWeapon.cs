/*
 * Shows a browsing panel that lists a fixed set of weapons, each at its maximum level, and
 * displays the details of the selected one. Start fills list_AllWeapon from the AllWeaponID table
 * through BanDataManager, passes matching WeaponListData to weaponList and selects the first
 * entry. Taps arrive as list indices through OnTap, and SelectWeapon fills the skill, stats and
 * star widgets. BtnBack reactivates the parent screen, destroys this panel and unloads the
 * textures held in BanResourceTexture.list; OnDestroy also removes the weaponList object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class BanAllWeapon : MonoBehaviour
{

    [Header("uGUI Port Variables")]

    [Header("------------Skill------------")]
    public Image skillImage;
    public uGUISpriteLibrary skillLibrary;
    public Text skillName;
    public Text skillInfo;

    [Header("------------Weapon------------")]
    public DynamicImage textureWeaponName;
    public DynamicImage textureWeapon;

    //uGUI Port Variables
    public Text weaponInfo;
    public DynamicSpriteText weaponLevel;
    public DynamicSpriteText weaponMaxLevel;

    public Text pointBonus;
    public Text critBonus;
    public Text duration;
    public Text skillCountLabel;
    public Text skillCount;

    public Text extraSkill;
    /// <summary>
    /// Property markers indexed by a weapon's protertyIndex; SelectWeapon shows at most one of
    /// them.
    /// </summary>
    public GameObject[] weaponProperties = new GameObject[0];
    /// <summary>
    /// Star icons in display order; SelectWeapon activates a leading run of them.
    /// </summary>
    public GameObject[] weaponStars = new GameObject[0];

    [Header("------------MyData------------")]
    public WeaponList weaponList;

    public List<BanWeapon> list_AllWeapon = new List<BanWeapon>();
    /// <summary>
    /// The weapon currently highlighted; null until the first SelectWeapon, which Start triggers.
    /// </summary>
    private BanWeapon selectedBanWeapon;
    public BanWeaponTemp selectedWeaponTemp;
    /// <summary>
    /// Returns index 0 of list_AllWeapon, not selectedBanWeapon, so Start opens on the first ID of
    /// AllWeaponID.
    /// </summary>
    public BanWeapon GetSelectedWeapon()
    {
        return list_AllWeapon[0];
    }

    [Header("Other Variables")]
    public Transform TrBtnBack;
    public Transform TrParent;

    /// <summary>
    /// Set in Awake, so the most recently awakened panel is the one BanAllWeaponScroll forwards to.
    /// </summary>
    public static BanAllWeapon Instance;

    /// <summary>
    /// The order of this table sets the list order, and so the index each weapon gets and that
    /// OnTap later receives.
    /// </summary>
    int[] AllWeaponID = new int[]{501, 502, 503, 504, 505, 506, 507, 508, 509, 510, 511, 512, 513, 514, 515, 516, 538, 539, 540, 520, 521, 522, 532, 533, 534, 517, 518, 519, 526, 527, 528, 581, 582, 585, 523, 524, 525, 529, 530, 531, 589};

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        StartWeapon();
    }

    private void StartWeapon()
    {
        list_AllWeapon.Clear();
        for (int i = 0; i < AllWeaponID.Length; i++)
        {
            WeaponLocalizationWrapper weapon = BanDataManager.Instance.GetWeapon(AllWeaponID[i]);
            // Each weapon is built at the MaxLevel reported by BanDataManager.
            list_AllWeapon.Add(new BanWeaponTemp(AllWeaponID[i], (int)weapon.MaxLevel, 0).ToBanWeapon());
        }
        for (int i = 0; i < list_AllWeapon.Count; i++)
        {
            // index mirrors the list position, which keeps it equal to the index the scroll list
            // passes back to OnTap.
            list_AllWeapon[i].index = i;
        }
        List<WeaponListData> newList = new List<WeaponListData>();
        foreach (BanWeapon w in list_AllWeapon)
        {
            WeaponListData li = new WeaponListData(w, false, false, false, false, 0, w.owner);
            newList.Add(li);
        }
        weaponList.Initialize(newList);
        SelectWeapon(GetSelectedWeapon());
        // FindIndex matches the same object by reference, so this resolves to 0.
        weaponList.SetSelected(list_AllWeapon.FindIndex(x => x == GetSelectedWeapon()));
    }

    public void SelectWeapon(BanWeapon banWeapon)
    {
        PublicHolder.Instance.GlobalData.Logger(" seleced wepon id is " + banWeapon.weaponID.ToString(), false);
        // Reselecting the current weapon returns here, after the log, and leaves the panel
        // unchanged.
        if (selectedBanWeapon != null)
        {
            if (banWeapon == selectedBanWeapon)
            {
                return;
            }
            selectedBanWeapon.SelectWeapon(false);
        }
        selectedBanWeapon = banWeapon;
        banWeapon.SelectWeapon(true);

        textureWeaponName.SetSprite(banWeapon.namePictureID);
        textureWeapon.SetSprite(banWeapon.weaponPictureID);
        // All markers are hidden first; a negative protertyIndex leaves them all hidden.
        foreach (GameObject w in weaponProperties)
        {
            w.gameObject.SetActive(false);
        }
        if (banWeapon.protertyIndex >= 0)
        {
            weaponProperties[banWeapon.protertyIndex].gameObject.SetActive(true);
        }
        weaponInfo.text = string.Empty + banWeapon.weaponInfo;
        weaponLevel.SetText(string.Empty + banWeapon.curLevel);
        weaponMaxLevel.SetText(string.Empty + banWeapon.maxLevel);

        pointBonus.text = string.Empty + banWeapon.scoreAdd + "%";
        critBonus.text = string.Empty + banWeapon.critOdds + "%";
        duration.text = string.Empty + banWeapon.lastTime + "s";
        skillName.text = string.Empty + banWeapon.skillName + "( Lv." + banWeapon.SkillLevel + " )";
        skillInfo.text = string.Empty + banWeapon.skillInfo;
        skillImage.sprite = skillLibrary.GetSpriteByID(banWeapon.skillType.ToString());
        // A count of zero or less hides both the count and its label.
        if (banWeapon.count <= 0)
        {
            skillCount.gameObject.SetActive(false);
            skillCountLabel.gameObject.SetActive(false);
        }
        else
        {
            skillCount.gameObject.SetActive(true);
            skillCountLabel.gameObject.SetActive(true);
            skillCountLabel.text = banWeapon.countInfo + ":";

            // Counts of 2 or more are rounded with group separators, so 3.6 shows as "4". Counts
            // below 2 keep two decimals, so 0.5 shows as "0.50".
            if (banWeapon.count >= 2f)
            {
                skillCount.text = string.Empty + banWeapon.count.ToString("n0");
            }
            else if (banWeapon.count > 0f)
            {
                skillCount.text = string.Empty + banWeapon.count.ToString("n2");
            }
            else
            {
                skillCount.text = string.Empty + banWeapon.count;
            }
        }

        // Up to 4 stars display as they are, 5 or 6 display as 4, and 7 or more display as 5. For
        // example, star 6 lights the first four entries of weaponStars, and 0 or less lights none.
        int starIndex = banWeapon.star;
        if (starIndex <= 4)
        {
        }
        else if (starIndex <= 6)
        {
            starIndex = 4;
        }
        else if (starIndex <= 9)
        {
            starIndex = 5;
        }
        else
        {
            starIndex = 5;
        }
        for (int i = 0; i < weaponStars.Length; i++)
        {
            if (i < starIndex)
            {
                weaponStars[i].gameObject.SetActive(true);
            }
            else
            {
                weaponStars[i].gameObject.SetActive(false);
            }
        }

    }

    private void AddExtraSkill(ref int tempCount, string addedString)
    {
        if (!string.IsNullOrEmpty(addedString))
        {
            tempCount++;

            extraSkill.text += tempCount + ":";
            extraSkill.text += addedString;
            extraSkill.text += "\n";
        }
    }

    public void OnTap(int index)
    {
        SelectWeapon(list_AllWeapon[index]);
    }

    public void OnHold(int index)
    {
        Debug.Log("BanWeaponSystem hold:" + index);
    }

    public void BtnCat()
	{
		CSBtnManager.singleBtnManager.storeMenu.ShowStore(StoreType.Chest);
	}

	public void BtnBack()
	{
		// The parent screen is reactivated before this panel goes away.
		TrParent.gameObject.SetActive(true);
		CSBtnManager.singleBtnManager.inWeaponScreen = true;
	    CSBtnManager.singleBtnManager.GetNewWeapon();
        // Destroy takes effect at the end of the frame, so the texture cleanup below still runs.
        Destroy(gameObject);

        // free textures
        if (BanResourceTexture.list.Count > 0)
        {
            // Unloads every texture collected in BanResourceTexture.list and empties the list, so
            // a later panel starts with none.
            foreach (Texture2D t in BanResourceTexture.list)
            {
                Resources.UnloadAsset(t);
            }
            BanResourceTexture.list.Clear();
        }
	}

    public void MySetActive(bool b)
    {
        this.gameObject.SetActive(b);
        this.weaponList.gameObject.SetActive(b);
    }
    void OnEnable()
    {
        // Reactivates the list whenever the panel is enabled, matching MySetActive(true).
        weaponList.gameObject.SetActive(true);
    }
    void OnDestroy()
    {
        if (weaponList != null)
        {
            // Removes the list object together with the panel.
            Destroy(weaponList.gameObject);
        }
    }
}
