/*
 * Runs a weapon upgrade screen: the player picks one weapon, then feeds it up to materialMaxCount
 * other weapons or material items for experience, at 100 coins per material entry.
 * LaterStartWeapon builds and sorts list_Weapon from BanUIController's temp list, hands it to
 * weaponList and calls SelectWeapon, which redraws the panel and empties the material slots. Taps
 * and slot buttons go through SelectMaterial, which edits list_Material and the packed slot cells,
 * then UpdateMaterialExp previews the reachable level into tempToLevel and tempToCurExp.
 * BtnUpgrade runs CheckUpgrade, then either asks the server or calls DoUpgrade directly;
 * DoUpgradeIE consumes the materials, commits the preview to selectedWeaponTemp, rebuilds the list
 * and plays the effects. b_InAnim, started by DoAnim, blocks input while the effects run.
 */
using GameProto;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
public class BanWeaponUpgrade : MonoBehaviour
{
	/// <summary>
	/// The methods below write these values as literals (4, 1.5, 1, 0.9, 0.6, 100) instead of using
	/// these names, so editing a constant here does not change any calculation.
	/// </summary>
	public const int I_WarningStarCount = 4;
	public const float F_SamePropertyMaterialTransRate = 1.5f;
	public const float F_DifferentPropertyMaterialTransRate = 1f;
	public const float F_SamePropertyTransRate = 0.9f;
	public const float F_DifferentPropertyTransRate = 0.6f;
	public const int I_PerMaterialNeedCoin = 100;
	/// <summary>
	/// Assigned in Awake; LaterStartWeapon and DoUpgradeIE read list_Weapon back through it.
	/// </summary>
	public static BanWeaponUpgrade Instance;
	[Header("uGUI Port Variables")]
	[Header("------------Containers------------")]
	public WeaponList weaponList;
	public GameObject upgradeButton;
	public GameObject maxLevelButton;
	public Transform backButton;
	public Transform containerUpgrade;
	[Header("------------Skill------------")]
	public Image skillImage;
	public uGUISpriteLibrary skillLibrary;
	public NotificationControl lotteryNotification;
	public Text skillName;
	[Header("------------Weapon------------")]
	public DynamicImage textureWeaponName;
	public DynamicImage textureWeapon;
	public DynamicSpriteText weaponBonus;
	public DynamicSpriteText weaponCurrentLevel;
	public DynamicSpriteText weaponNextLevel;
	public DynamicSpriteText weaponCurrentMaxLevel;
	public DynamicSpriteText weaponNextMaxLevel;
	public Text pointBonusCurrent;
	public Text pointBonusNext;
	public Text critBonusCurrent;
	public Text critBonusNext;
	[Header("------------Exp------------")]
	public Image expBar;
	public Text expToLevel;
	public Text expToMax;
	public Text expToGain;
	public GameObject cellPrefab;
	public DynamicSpriteText upgradePrice;
	public GameObject[] go_BtnMaterials;
	public BanAlert banAlert;
	public BanWeaponTemp selectedWeaponTemp;
	/// <summary>
	/// Preview results written by UpdateMaterialExp only while the weapon is below max level;
	/// DoUpgradeIE copies them into selectedWeaponTemp, and CheckUpgrade compares tempToLevel with
	/// the current level.
	/// </summary>
	private int tempToLevel;
	private int tempToCurExp;
	[Header("------------MyData------------")]
	public GameObject[] weaponProperties = new GameObject[0];
	public GameObject[] weaponStars = new GameObject[0];
	/// <summary>
	/// Set by LaterStartWeapon, SelectWeapon and the end of DoUpgradeIE; most methods dereference
	/// it, so StartWeapon must have run before any tap or button.
	/// </summary>
	private BanWeapon selectedBanWeapon;
	public float f_MainDelayTime;
	public float f_MaterialDelayTime;
	public float f_WeaponDelayTime;
	public GameObject prefab_FX_Material;
	public GameObject prefab_FX_Weapon;
	[Header("------------Other------------")]
	public int materialMaxCount = 5;
	public List<WeaponListCell> list_WeaponIcon = new List<WeaponListCell>();
	public List<BanWeapon> list_Material = new List<BanWeapon>();
	public List<BanWeapon> list_Weapon = new List<BanWeapon>();
	[HideInInspector]
	public float f_LastAnimTime = (float)-3.4028235E+38;
	public float f_ProcessAnimTime = 2f;
	/// <summary>
	/// True for f_TotalFXTime seconds after DoAnim; with f_MainDelayTime 0.5 and f_ProcessAnimTime
	/// 2, input is ignored for 2.5 seconds.
	/// </summary>
	public bool b_InAnim
	{
		get
		{
			return Time.time < this.f_LastAnimTime + this.f_TotalFXTime;
		}
	}
	public float f_TotalFXTime
	{
		get
		{
			return this.f_MainDelayTime + this.f_ProcessAnimTime;
		}
	}
	/// <summary>
	/// Scales eatExp by whether the item is a material and whether its property matches the
	/// selected weapon, then floors. Example: eatExp 100 gives 150 (material, same), 100 (material,
	/// other), 90 (weapon, same) or 60 (weapon, other). Used as the sort key in SortWeapon; logs
	/// and returns 0 when no weapon is selected.
	/// </summary>
	public int CalculateWeaponEatExp(BanWeapon aBanWeapon)
	{
		if (this.selectedBanWeapon != null)
		{
			if (BanTools.IsMaterial(aBanWeapon.weaponID))
			{
				if (this.selectedBanWeapon.property == aBanWeapon.property)
				{
					return Mathf.FloorToInt((float)aBanWeapon.eatExp * 1.5f);
				}
				return Mathf.FloorToInt((float)aBanWeapon.eatExp * 1f);
			}
			else
			{
				if (this.selectedBanWeapon.property == aBanWeapon.property)
				{
					return Mathf.FloorToInt((float)aBanWeapon.eatExp * 0.9f);
				}
				return Mathf.FloorToInt((float)aBanWeapon.eatExp * 0.6f);
			}
		}
		else
		{
			Debug.Log("you must set selectedBanWeapon first");
			return 0;
		}
	}
	/// <summary>
	/// Registers BtnBack with the back button handler (BtnBack removes it again) and adds the
	/// Default layer to the UI camera's culling mask so effects on that layer show; OnDisable
	/// removes the layer.
	/// </summary>
	private void OnEnable()
	{
		AndroidBackButtonHandler.Instance.AddEvent(new AndroidBackButtonHandler.BackButtonEvent(this.BtnBack));
		Camera.main.GetComponent<CSMainCamera>().TrUICamera.GetComponent<Camera>().cullingMask |= 1 << (LayerMask.NameToLayer("Default") & 31);
		this.lotteryNotification.SetNotificationCount(PublicHolder.Instance.GlobalData.GetTotalKeyNum());
		this.weaponList.gameObject.SetActive(true);
	}
	private void Awake()
	{
		BanWeaponUpgrade.Instance = this;
	}
	/// <summary>
	/// Builds one hidden slot cell per material slot under the matching go_BtnMaterials entry, so
	/// that array needs at least materialMaxCount entries. Cell i later shows the i-th entry of
	/// list_Material.
	/// </summary>
	private void Start()
	{
		this.list_WeaponIcon = new List<WeaponListCell>();
		for (int i = 0; i < this.materialMaxCount; i++)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.cellPrefab);
			gameObject.transform.SetParent(this.go_BtnMaterials[i].transform);
			gameObject.transform.localPosition = new Vector2(0f, 0f);
			gameObject.transform.localScale = Vector3.one;
			RectTransform component = gameObject.GetComponent<RectTransform>();
			component.anchoredPosition = Vector3.zero;
			component.offsetMin = Vector2.zero;
			component.offsetMax = Vector2.zero;
			WeaponListCell component2 = gameObject.GetComponent<WeaponListCell>();
			this.list_WeaponIcon.Add(component2);
			component2.gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// Rebuilds list_Weapon from BanUIController's temp list. Material entries are included only
	/// while owner is above zero; other weapons only when BanTools.HasOwner is false and the entry
	/// is not selectedWeaponTemp.
	/// </summary>
	private void GenerateWeaponData()
	{
		this.list_Weapon.Clear();
		using (List<BanWeaponTemp>.Enumerator enumerator = BanUIController.Instance.list_BanWeaponTemp.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				BanWeaponTemp current = enumerator.Current;
				if (BanTools.IsMaterial(current.id))
				{
					PublicHolder.Instance.GlobalData.Logger("R          is Material", true);
					if (current.owner > 0)
					{
						PublicHolder.Instance.GlobalData.Logger("R    owner " + current.owner, true);
						this.list_Weapon.Add(current.ToBanWeapon());
					}
				}
				else if (!BanTools.HasOwner(current.owner) && current != this.selectedWeaponTemp)
				{
					this.list_Weapon.Add(current.ToBanWeapon());
					PublicHolder.Instance.GlobalData.Logger("R         else ", true);
				}
			}
		}
	}
	/// <summary>
	/// Deferred by 0.01 seconds through Invoke with the method name as a string, so renaming
	/// LaterStartWeapon silently stops the screen from filling.
	/// </summary>
	public void StartWeapon()
	{
		base.Invoke("LaterStartWeapon", 0.01f);
	}
	private void LaterStartWeapon()
	{
		this.GenerateWeaponData();
		// selectedBanWeapon must be set before SortWeapon, because the sort key
		// CalculateWeaponEatExp compares against its property.
		this.selectedBanWeapon = this.selectedWeaponTemp.ToBanWeapon();
		this.SortWeapon();
		// Indices are assigned after sorting so each weapon's index matches its position in the
		// list given to weaponList; OnTap finds weapons by this index.
		for (int i = 0; i < this.list_Weapon.Count; i++)
		{
			this.list_Weapon[i].index = i;
		}
		List<BanWeapon> list = BanWeaponUpgrade.Instance.list_Weapon;
		List<WeaponListData> list2 = new List<WeaponListData>();
		foreach (BanWeapon current in list)
		{
			WeaponListData item = new WeaponListData(current, true, false, true, false, 0, current.owner);
			list2.Add(item);
		}
		this.weaponList.Initialize(list2);
		this.SelectWeapon(this.selectedBanWeapon);
	}
	/// <summary>
	/// Pairwise swap sort that puts materials ahead of ordinary weapons, each group in descending
	/// eat exp. Example: [weapon 60, material 100] becomes [material 100, weapon 60], because a
	/// non-material at i swaps with any material at j. Keys are recomputed per pair since a swap
	/// changes what sits at i.
	/// </summary>
	private void SortWeapon()
	{
		for (int i = 0; i < this.list_Weapon.Count; i++)
		{
			for (int j = i + 1; j < this.list_Weapon.Count; j++)
			{
				BanWeapon banWeapon = this.list_Weapon[i];
				BanWeapon banWeapon2 = this.list_Weapon[j];
				int num = this.CalculateWeaponEatExp(banWeapon);
				int num2 = this.CalculateWeaponEatExp(banWeapon2);
				if (BanTools.IsMaterial(banWeapon.weaponID))
				{
					if (BanTools.IsMaterial(banWeapon2.weaponID) && num < num2)
					{
						this.SwapWeapon(i, j);
					}
				}
				else if (BanTools.IsMaterial(banWeapon2.weaponID))
				{
					this.SwapWeapon(i, j);
				}
				else if (num < num2)
				{
					this.SwapWeapon(i, j);
				}
			}
		}
	}
	private void SwapWeapon(int index1, int index2)
	{
		BanWeapon value = this.list_Weapon[index1];
		this.list_Weapon[index1] = this.list_Weapon[index2];
		this.list_Weapon[index2] = value;
	}
	/// <summary>
	/// Shows the chosen weapon with its next-level fields equal to the current ones until materials
	/// are chosen. Only protertyIndex 0 to 3 lights a property icon, so weaponProperties needs four
	/// entries.
	/// </summary>
	public void SelectWeapon(BanWeapon banWeapon)
	{
		this.selectedBanWeapon = banWeapon;
		this.textureWeaponName.SetSprite(banWeapon.namePictureID);
		this.textureWeapon.SetSprite(banWeapon.weaponPictureID);
		GameObject[] array = this.weaponProperties;
		for (int i = 0; i < array.Length; i++)
		{
			GameObject gameObject = array[i];
			gameObject.SetActive(false);
		}
		if (banWeapon.protertyIndex >= 0 && banWeapon.protertyIndex < 4)
		{
			this.weaponProperties[banWeapon.protertyIndex].gameObject.SetActive(true);
		}
		this.weaponCurrentLevel.SetText(string.Empty + banWeapon.curLevel);
		this.weaponCurrentMaxLevel.SetText(string.Empty + banWeapon.maxLevel);
		this.weaponNextLevel.SetText(string.Empty + banWeapon.curLevel);
		this.weaponNextMaxLevel.SetText(string.Empty + banWeapon.maxLevel);
		this.pointBonusCurrent.text = string.Empty + banWeapon.scoreAdd + "%";
		this.critBonusCurrent.text = string.Empty + banWeapon.critOdds + "%";
		this.pointBonusNext.text = string.Empty + banWeapon.scoreAdd + "%";
		this.critBonusNext.text = string.Empty + banWeapon.critOdds + "%";
		this.skillName.text = string.Empty + banWeapon.skillName;
		this.skillImage.sprite = this.skillLibrary.GetSpriteByID(banWeapon.skillType.ToString());
		// Maps star to lit stars plus a bonus label: up to 4 shows that many stars, 5 or 6 shows 4
		// stars with "+1" or "+2", 7 shows 5 stars, 8 or 9 shows 5 stars with "+1" or "+2".
		// Example: star 8 lights 5 stars and shows "+1".
		int num = banWeapon.star;
		if (num <= 4)
		{
			this.weaponBonus.gameObject.SetActive(false);
		}
		else if (num <= 6)
		{
			this.weaponBonus.gameObject.SetActive(true);
			this.weaponBonus.SetText("+" + (num - 4));
			num = 4;
		}
		else if (num == 7)
		{
			this.weaponBonus.gameObject.SetActive(false);
			num = 5;
		}
		else if (num <= 9)
		{
			this.weaponBonus.gameObject.SetActive(true);
			this.weaponBonus.SetText("+" + (num - 7));
			num = 5;
		}
		else
		{
			Debug.Log("can not come here");
		}
		for (int j = 0; j < this.weaponStars.Length; j++)
		{
			if (j < num)
			{
				this.weaponStars[j].SetActive(true);
			}
			else
			{
				this.weaponStars[j].SetActive(false);
			}
		}
		// UpdateLeftExp also clears list_Material and hides every slot, so switching weapon drops
		// all chosen materials.
		this.UpdateLeftExp();
		if (this.selectedBanWeapon.curLevel >= this.selectedBanWeapon.maxLevel)
		{
			this.upgradeButton.SetActive(false);
			this.maxLevelButton.SetActive(true);
			return;
		}
		this.upgradeButton.SetActive(true);
		this.maxLevelButton.SetActive(false);
	}
	/// <summary>
	/// Toggles a weapon or material in the feed list. A hit on an item already in list_Material
	/// removes one entry; otherwise it is added if a slot is free.
	/// </summary>
	public void SelectMaterial(BanWeapon banWeapon, bool isBtn = false)
	{
		if (this.selectedBanWeapon.curLevel >= this.selectedBanWeapon.maxLevel)
		{
			return;
		}
		// Ignored while the upgrade effects are running, so list_Material stays stable for
		// DoAnimIE and DoUpgradeIE.
		if (this.b_InAnim)
		{
			Debug.LogError("InAnim");
			return;
		}
		// During the weapon guide from level index 2, only weapon 201 can be picked, and only
		// while the guide has not marked the material as chosen; every other pick returns here.
		if (PublicHolder.Instance.GlobalData.isNewWeaponGuide && PublicHolder.Instance.GlobalData.Title.CurrentLevelIndex >= 2)
		{
			if (!CSNinja.singleNinja.theNewWeaponGuide.GetComponent<CSWeaponGuide>().isMetrialChoose && banWeapon.weaponID == 201 && !CSCharacterWeapon.doesNotHaveSnowSword)
			{
				CSNinja.singleNinja.ShowNewWeaponGuide(this.containerUpgrade, 6);
			}
			else
			{
				return;
			}
		}
		// A tap on a material in the list never removes it, so repeated taps add more units; only
		// a slot button (isBtn) removes a material. Ordinary weapons toggle either way.
		bool flag = true;
		if (!isBtn && BanTools.IsMaterial(banWeapon.weaponID))
		{
			flag = false;
		}
		PublicHolder.Instance.GlobalData.Logger("R           SelectMaterial ", true);
		if (flag && this.list_Material.Contains(banWeapon))
		{
			if (BanTools.IsMaterial(banWeapon.weaponID))
			{
				// Gives one unit back. The selected flag is cleared only when fewer than two
				// entries with this id are in the list; the count runs before Remove below, so two
				// or more means a copy stays.
				banWeapon.MaterialCountChange(1);
				if (!this.CheckIfAnySameMaterialID(banWeapon.weaponID))
				{
					banWeapon.SelectMaterial(false);
				}
			}
			else
			{
				banWeapon.SelectMaterial(false);
			}
			// Finds and hides the cell showing this weapon, then shifts each later visible cell
			// one slot left to keep cells packed. Example: slots A, B, C; removing B copies C into
			// slot 1 and hides slot 2.
			int i;
			for (i = 0; i < this.list_WeaponIcon.Count; i++)
			{
				WeaponListCell weaponListCell = this.list_WeaponIcon[i];
				if (weaponListCell.gameObject.activeSelf && weaponListCell.referWeapon == banWeapon)
				{
					weaponListCell.gameObject.SetActive(false);
					break;
				}
			}
			while (i < this.list_WeaponIcon.Count - 1)
			{
				if (this.list_WeaponIcon[i + 1].gameObject.activeSelf)
				{
					this.list_WeaponIcon[i].gameObject.SetActive(true);
					this.list_WeaponIcon[i].Selected = true;
					this.list_WeaponIcon[i].SetData(new WeaponListData(this.list_WeaponIcon[i + 1].referWeapon, false, false, true, true, 0, 0));
					this.list_WeaponIcon[i].SetSelectedAndInactiveState(true, false);
					i++;
				}
				else
				{
					this.list_WeaponIcon[i].gameObject.SetActive(false);
					break;
				}
			}
			// After the shift the last slot is vacated when the list was full, so it is hidden
			// unconditionally.
			this.list_WeaponIcon[this.list_WeaponIcon.Count - 1].gameObject.SetActive(false);
			// Read before Remove: if the list was full, other weapons were shielded when it filled
			// and are unshielded now.
			bool flag2 = this.list_Material.Count >= this.materialMaxCount;
			this.list_Material.Remove(banWeapon);
			this.UpdateMaterialExp();
			if (flag2)
			{
				using (List<BanWeapon>.Enumerator enumerator = this.list_Weapon.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						BanWeapon current = enumerator.Current;
						if (!this.list_Material.Contains(current) && current != this.selectedBanWeapon)
						{
							current.SelectShield(false);
						}
					}
				}
			}
			return;
		}
		if (this.list_Material.Count < this.materialMaxCount)
		{
			// Marks the item selected before the owner check below, so a material with owner 0 is
			// flagged but not added.
			banWeapon.SelectMaterial(true);
			if (BanTools.IsMaterial(banWeapon.weaponID))
			{
				if (banWeapon.owner > 0)
				{
					PublicHolder.Instance.GlobalData.Logger("R     --", true);
					// Takes one unit of the material. The new cell is list_Material.Count because
					// the cells are kept packed from index 0.
					banWeapon.MaterialCountChange(-1);
					WeaponListCell weaponListCell2 = this.list_WeaponIcon[this.list_Material.Count];
					weaponListCell2.gameObject.SetActive(true);
					weaponListCell2.Selected = true;
					weaponListCell2.SetData(new WeaponListData(banWeapon, false, false, true, true, 0, 0));
					this.list_Material.Add(banWeapon);
					this.UpdateMaterialExp();
					// Once the list fills, every other weapon except the selected one is shielded
					// to show that no more can be added.
					if (this.list_Material.Count == this.materialMaxCount)
					{
						using (List<BanWeapon>.Enumerator enumerator2 = this.list_Weapon.GetEnumerator())
						{
							while (enumerator2.MoveNext())
							{
								BanWeapon current2 = enumerator2.Current;
								if (!this.list_Material.Contains(current2) && current2 != this.selectedBanWeapon)
								{
									current2.SelectShield(true);
								}
							}
						}
					}
				}
			}
			else
			{
				WeaponListCell weaponListCell3 = this.list_WeaponIcon[this.list_Material.Count];
				weaponListCell3.gameObject.SetActive(true);
				weaponListCell3.Selected = true;
				weaponListCell3.SetData(new WeaponListData(banWeapon, false, false, true, true, 0, 0));
				this.list_Material.Add(banWeapon);
				this.UpdateMaterialExp();
				if (this.list_Material.Count == this.materialMaxCount)
				{
					using (List<BanWeapon>.Enumerator enumerator3 = this.list_Weapon.GetEnumerator())
					{
						while (enumerator3.MoveNext())
						{
							BanWeapon current3 = enumerator3.Current;
							if (!this.list_Material.Contains(current3) && current3 != this.selectedBanWeapon)
							{
								current3.SelectShield(true);
							}
						}
					}
				}
			}
			// Runs after any add attempt, including a material that was not added.
			this.banAlert.DisableVisible(0.5f);
			return;
		}
		Debug.LogWarning("already max count");
	}
	/// <summary>
	/// Counts entries with this id and returns true for two or more; SelectMaterial calls it before
	/// removing one, so true means a copy remains.
	/// </summary>
	private bool CheckIfAnySameMaterialID(int _weaponID)
	{
		int num = 0;
		for (int i = 0; i < this.list_Material.Count; i++)
		{
			if (this.list_Material[i].weaponID == _weaponID)
			{
				num++;
			}
		}
		return num >= 2;
	}
	/// <summary>
	/// Sums CalculateWeaponEatExp-style values per entry, flooring each separately. Example:
	/// material eatExp 100 with same property (150) plus weapon eatExp 50 with other property (30)
	/// gives 180.
	/// </summary>
	private int CalculateMaterialExp()
	{
		int num = 0;
		using (List<BanWeapon>.Enumerator enumerator = this.list_Material.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				BanWeapon current = enumerator.Current;
				if (BanTools.IsMaterial(current.weaponID))
				{
					if (current.property == this.selectedBanWeapon.property)
					{
						num += Mathf.FloorToInt((float)current.eatExp * 1.5f);
					}
					else
					{
						num += Mathf.FloorToInt((float)current.eatExp * 1f);
					}
				}
				else if (current.property == this.selectedBanWeapon.property)
				{
					num += Mathf.FloorToInt((float)current.eatExp * 0.9f);
				}
				else
				{
					num += Mathf.FloorToInt((float)current.eatExp * 0.6f);
				}
			}
		}
		return num;
	}
	/// <summary>
	/// Previews the result of feeding list_Material. Example: level 3, curExp 20, gain 180, table
	/// Exp(3) 100 and Exp(4) 150: 200 reaches level 4 with 100 left, which is below 150, so
	/// tempToLevel 4 and tempToCurExp 100.
	/// </summary>
	private void UpdateMaterialExp()
	{
		if (this.selectedBanWeapon.curLevel < this.selectedBanWeapon.maxLevel)
		{
			int num = this.CalculateMaterialExp();
			this.expToGain.text = string.Empty + num;
			// Image.fillAmount is clamped to 0..1, so a gain beyond one level shows a full bar.
			this.expBar.fillAmount = (float)(num + this.selectedBanWeapon.curExp) / (float)this.selectedBanWeapon.upgradeExp;
			num += this.selectedBanWeapon.curExp;
			this.tempToLevel = this.selectedBanWeapon.curLevel;
			int num2 = Mathf.FloorToInt((float)BanDataManager.Instance.GetWeaponExp(this.tempToLevel).Exp);
			while (num >= num2)
			{
				this.tempToLevel++;
				// Reaching maxLevel stops the loop and discards leftover experience.
				if (this.tempToLevel >= this.selectedBanWeapon.maxLevel)
				{
					num = 0;
					break;
				}
				num -= num2;
				num2 = Mathf.FloorToInt((float)BanDataManager.Instance.GetWeaponExp(this.tempToLevel).Exp);
			}
			this.tempToCurExp = num;
			this.weaponNextLevel.SetText(string.Empty + this.tempToLevel);
			this.pointBonusNext.text = string.Empty + BanDataManager.Instance.GetScoreAdd(this.tempToLevel, this.selectedBanWeapon.star) + "%";
			this.critBonusNext.text = string.Empty + BanDataManager.Instance.GetCritRate(this.tempToLevel, this.selectedBanWeapon.star) + "%";
		}
		// Price updates even at max level, where the preview above is skipped.
		this.UpdateCoin();
	}
	/// <summary>
	/// Clears only the list and cell visibility; selection and shield flags on the BanWeapon
	/// objects are left as they are.
	/// </summary>
	private void ClearMaterial()
	{
		this.list_Material.Clear();
		using (List<WeaponListCell>.Enumerator enumerator = this.list_WeaponIcon.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				WeaponListCell current = enumerator.Current;
				current.gameObject.SetActive(false);
			}
		}
	}
	private void UpdateCoin()
	{
		// 100 coins per entry; three entries cost 300.
		this.upgradePrice.SetText(string.Empty + (this.list_Material.Count * 100));
	}
	/// <summary>
	/// Resets the panel for the selected weapon. Experience to max sums table Exp from curLevel up
	/// to maxLevel minus one, then subtracts curExp: levels needing 100 and 150 with curExp 20 give
	/// 230.
	/// </summary>
	private void UpdateLeftExp()
	{
		this.ClearMaterial();
		this.expToLevel.text = string.Empty + (this.selectedBanWeapon.upgradeExp - this.selectedBanWeapon.curExp);
		this.expBar.fillAmount = (float)this.selectedBanWeapon.curExp / (float)this.selectedBanWeapon.upgradeExp;
		int num = 0;
		for (int i = this.selectedBanWeapon.curLevel; i < this.selectedBanWeapon.maxLevel; i++)
		{
			num += Mathf.FloorToInt((float)BanDataManager.Instance.GetWeaponExp(i).Exp);
		}
		num -= this.selectedBanWeapon.curExp;
		this.expToMax.text = string.Empty + num;
		this.UpdateCoin();
	}
	/// <summary>
	/// Linear search by the index assigned after sorting; returns null when no weapon has that
	/// index.
	/// </summary>
	private BanWeapon GetWeaponUseIndex(int index)
	{
		using (List<BanWeapon>.Enumerator enumerator = this.list_Weapon.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				BanWeapon current = enumerator.Current;
				if (current.index == index)
				{
					return current;
				}
			}
		}
		return null;
	}
	/// <summary>
	/// Passes isBtn false, so tapping a material in the list adds another unit instead of removing
	/// it.
	/// </summary>
	public void OnTap(int index)
	{
		BanWeapon weaponUseIndex = this.GetWeaponUseIndex(index);
		this.SelectMaterial(weaponUseIndex, false);
	}
	public void OnHold(int index)
	{
		Debug.Log("BanWeaponUpgrade hold:" + index);
	}
	/// <summary>
	/// Online the server request path is taken; offline DoUpgrade runs at once with no ack, which
	/// makes it charge coins locally.
	/// </summary>
	private void ReadyUpgrade()
	{
		if (BanUIController.Instance.b_UseInternet)
		{
			this.RequestUpgrade();
			return;
		}
		this.DoUpgrade(null);
	}
	/// <summary>
	/// Checks in order: effects running, no materials, not enough coins, any material with 4 or
	/// more stars, preview level below current. The star warning's confirm button calls
	/// ReadyUpgrade directly, so the last check is not run on that path.
	/// </summary>
	private bool CheckUpgrade()
	{
		if (this.b_InAnim)
		{
			return false;
		}
		bool flag = false;
		if (this.list_Material.Count > 0)
		{
			flag = true;
		}
		if (!flag)
		{
			BanUIController.Instance.ComeDialogView(BanStringController.Instance.GetString(7), new BanDialogView.YesDelegate(this.DialogOK));
			return false;
		}
		bool flag2 = true;
		// i_Coin is unsigned, so the price is widened to ulong before comparing.
		if (BanUIController.Instance.i_Coin < (ulong)((long)(this.list_Material.Count * 100)))
		{
			flag2 = false;
		}
		if (!flag2)
		{
			BanUIController.Instance.ComeDialogView(BanStringController.Instance.GetString(8), new BanDialogView.YesDelegate(this.DialogBuyCoin), new BanDialogView.NoDelegate(this.DialogOK));
			return false;
		}
		bool flag3 = true;
		using (List<BanWeapon>.Enumerator enumerator = this.list_Material.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				BanWeapon current = enumerator.Current;
				if (current.star >= 4)
				{
					flag3 = false;
					break;
				}
			}
		}
		if (!flag3)
		{
			BanUIController.Instance.ComeDialogView(BanStringController.Instance.GetString(6), new BanDialogView.YesDelegate(this.DialogComfirmStar), new BanDialogView.NoDelegate(this.DialogOK));
			return false;
		}
		if (this.tempToLevel < this.selectedBanWeapon.curLevel)
		{
			BanUIController.Instance.ComeDialogView(BanStringController.Instance.GetString(18), new BanDialogView.YesDelegate(this.DialogOK));
			return false;
		}
		return true;
	}
	private void DialogOK()
	{
		BanUIController.Instance.DestroyDialogView();
	}
	/// <summary>
	/// Online this opens the purchase view; offline it adds 1000 coins directly to the local
	/// balance.
	/// </summary>
	private void DialogBuyCoin()
	{
		if (BanUIController.Instance.b_UseInternet)
		{
			RedUICamera.SetCameraEnable(false);
			CSBtnManager.singleBtnManager.ShowPurchaseView(1);
		}
		else
		{
			BanUIController.Instance.i_Coin += 1000uL;
		}
		BanUIController.Instance.DestroyDialogView();
	}
	private void DialogComfirmStar()
	{
		BanUIController.Instance.DestroyDialogView();
		this.ReadyUpgrade();
	}
	private void RequestUpgrade()
	{
		BanUIController.Instance.WeaponUpgradeRequest();
	}
	/// <summary>
	/// Flags system activity for rereading and hides the weapon guide step before the coroutine
	/// starts.
	/// </summary>
	public void DoUpgrade(WeaponStrengthenAck ack = null)
	{
		PublicHolder.Instance.GlobalData.isNeedReadSystemActivity = true;
		if (PublicHolder.Instance.GlobalData.isNewWeaponGuide && PublicHolder.Instance.GlobalData.Title.CurrentLevelIndex >= 2)
		{
			CSNinja.singleNinja.theNewWeaponGuide.GetComponent<CSWeaponGuide>().HideGuide();
		}
		base.StartCoroutine(this.DoUpgradeIE(ack));
	}
	private IEnumerator DoUpgradeIE(WeaponStrengthenAck ack = null)
	{
		// Started first so its timer matches f_LastAnimTime; DoAnimIE reads list_Material,
		// tempToLevel and selectedBanWeapon after its delay, and this coroutine changes none of
		// them before the full effect time has passed.
		this.DoAnim();
		// With a server ack the bank balance is taken as is; offline the cost is subtracted here.
		if (ack != null)
		{
			BanUIController.Instance.i_Coin = PublicHolder.Instance.GlobalData.Bank.Coins;
		}
		else
		{
			BanUIController.Instance.i_Coin -= (ulong)((long)(this.list_Material.Count * 100));
		}
		BanUIController.Instance.UpdateCoin();
		this.upgradePrice.SetText("0");
		// Removes consumed entries from the shared temp list: a material's temp is removed only
		// once its owner has reached 0, while a fed weapon's temp is always removed.
		using (List<BanWeapon>.Enumerator enumerator = this.list_Material.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				BanWeapon current = enumerator.Current;
				if (BanTools.IsMaterial(current.weaponID))
				{
					if (current.banWeaponTemp.owner == 0)
					{
						BanUIController.Instance.list_BanWeaponTemp.Remove(current.banWeaponTemp);
					}
				}
				else
				{
					BanUIController.Instance.list_BanWeaponTemp.Remove(current.banWeaponTemp);
				}
			}
		}
		// Commits the preview computed by UpdateMaterialExp to the stored weapon before the list
		// is rebuilt.
		this.selectedWeaponTemp.curLevel = this.tempToLevel;
		this.selectedWeaponTemp.curExp = this.tempToCurExp;
		// Same rebuild as LaterStartWeapon, so consumed weapons vanish from the list while the
		// effect plays.
		this.GenerateWeaponData();
		this.SortWeapon();
		for (int i = 0; i < this.list_Weapon.Count; i++)
		{
			this.list_Weapon[i].index = i;
		}
		List<BanWeapon> list = BanWeaponUpgrade.Instance.list_Weapon;
		List<WeaponListData> list2 = new List<WeaponListData>();
		foreach (BanWeapon current2 in list)
		{
			WeaponListData item = new WeaponListData(current2, true, false, true, false, 0, current2.owner);
			list2.Add(item);
		}
		this.weaponList.Initialize(list2);
		// The upgrade sound plays 0.33 seconds in; the second wait covers the rest of
		// f_TotalFXTime.
		yield return new WaitForSeconds(0.33f);
		CSAudioControl.singleAudio.PlayAu_UpgradeWep();
		yield return new WaitForSeconds(this.f_TotalFXTime - 0.33f);
		if (PublicHolder.Instance.GlobalData.isNewWeaponGuide && PublicHolder.Instance.GlobalData.Title.CurrentLevelIndex >= 2)
		{
			CSNinja.singleNinja.ShowNewWeaponGuide(this.backButton, 7);
		}
		// Replaced only now because DoAnimIE reads selectedBanWeapon until the effect ends;
		// SelectWeapon then redraws the panel with the new level.
		this.selectedBanWeapon = this.selectedWeaponTemp.ToBanWeapon();
		this.ClearMaterial();
		this.SelectWeapon(this.selectedBanWeapon);
		yield break;
	}
	public void BtnCat()
	{
		if (this.b_InAnim)
		{
			return;
		}
		CSBtnManager.singleBtnManager.storeMenu.ShowStore(StoreType.Chest);
	}
	/// <summary>
	/// SyncMaterial runs before the animation check, so it happens even when the rest of the back
	/// action is ignored.
	/// </summary>
	public void BtnBack()
	{
		PublicHolder.Instance.GlobalData.SyncMaterial();
		if (this.b_InAnim)
		{
			return;
		}
		if (PublicHolder.Instance.GlobalData.isNewWeaponGuide && PublicHolder.Instance.GlobalData.Title.CurrentLevelIndex >= 2)
		{
			CSNinja.singleNinja.ShowNewWeaponGuide(null, 8);
		}
		CSBtnManager.singleBtnManager.inWeaponScreen = true;
		this.MySetActive(false);
		// Removes the back-button event registered in OnEnable before leaving for the weapon
		// system screen.
		AndroidBackButtonHandler.Instance.RemoveLastEvent();
		BanUIController.Instance.ComeWeaponSystem(this.selectedBanWeapon.banWeaponTemp);
		CSBtnManager.singleBtnManager.GetNewWeapon();
	}
	public void BtnUpgrade()
	{
		// Refreshes the coin balance from the bank so CheckUpgrade tests the current amount.
		BanUIController.Instance.i_Coin = PublicHolder.Instance.GlobalData.Bank.Coins;
		if (this.CheckUpgrade())
		{
			this.ReadyUpgrade();
		}
	}
	public void BtnMaterial1()
	{
		this.BtnFunc(0);
	}
	public void BtnMaterial2()
	{
		this.BtnFunc(1);
	}
	public void BtnMaterial3()
	{
		this.BtnFunc(2);
	}
	public void BtnMaterial4()
	{
		this.BtnFunc(3);
	}
	public void BtnMaterial5()
	{
		this.BtnFunc(4);
	}
	/// <summary>
	/// Slot buttons remove the material shown in that slot; empty slots and clicks during the
	/// effect do nothing.
	/// </summary>
	private void BtnFunc(int index)
	{
		if (this.b_InAnim)
		{
			return;
		}
		if (this.list_WeaponIcon[index].gameObject.activeSelf)
		{
			this.SelectMaterial(this.list_WeaponIcon[index].referWeapon, true);
		}
	}
	/// <summary>
	/// Stamping f_LastAnimTime starts the b_InAnim window; the three coroutines run in parallel,
	/// each after its own delay.
	/// </summary>
	public void DoAnim()
	{
		this.f_LastAnimTime = Time.time;
		base.StartCoroutine(this.DoAnimIE());
		base.StartCoroutine(this.DiappearMaterial());
		base.StartCoroutine(this.DisappearWeapon());
	}
	private IEnumerator DoAnimIE()
	{
		yield return new WaitForSeconds(this.f_MainDelayTime);
		int curLevel = this.selectedBanWeapon.curLevel;
		int targetLevel = this.tempToLevel;
		// One segment per level crossed, plus one for the partial fill of the final level unless
		// it is the max. Example: level 3 to 5 with max 10 gives 3 segments, each
		// f_ProcessAnimTime / 3 seconds.
		int count = targetLevel - curLevel + ((targetLevel >= this.selectedBanWeapon.maxLevel) ? 0 : 1);
		float perTime = this.f_ProcessAnimTime / (float)count;
		float leftTime = perTime;
		int totalExp = this.CalculateMaterialExp();
		int curExp = this.selectedBanWeapon.curExp;
		int allLeftExp = 0;
		for (int checkLevel = curLevel; checkLevel < this.selectedBanWeapon.maxLevel; checkLevel++)
		{
			allLeftExp += Mathf.FloorToInt((float)BanDataManager.Instance.GetWeaponExp(checkLevel).Exp);
		}
		allLeftExp -= this.selectedBanWeapon.curExp;
		// Each outer pass animates one level. Example: needExp 100, curExp 20, 180 to give: 80
		// fits, the bar goes 0.2 to 1.0 and 100 is left for the next level.
		while (totalExp > 0)
		{
			int needExp = Mathf.FloorToInt((float)BanDataManager.Instance.GetWeaponExp(curLevel).Exp);
			int totalExpFrom = totalExp;
			int totalExpTo = totalExp - (needExp - curExp);
			if (totalExpTo < 0)
			{
				totalExpTo = 0;
			}
			int addedExp = totalExpFrom - totalExpTo;
			float expProcessFrom = (float)curExp / (float)needExp;
			float expProcessTo = (float)(curExp + addedExp) / (float)needExp;
			int curLeftExpFrom = needExp - curExp;
			int curLeftExpTo = curLeftExpFrom - addedExp;
			int allLeftExpFrom = allLeftExp;
			int allLeftExpTo = allLeftExpFrom - addedExp;
			// The per-frame loop interpolates bar and counters. Adding perTime to a negative
			// leftTime carries the overshoot into the next segment so the total stays near
			// f_ProcessAnimTime.
			while (leftTime >= 0f)
			{
				leftTime -= Time.deltaTime;
				float process = (perTime - leftTime) / perTime;
				this.expBar.fillAmount = BanTools.ProcessValue(expProcessFrom, expProcessTo, process);
				this.expToGain.text = string.Empty + Mathf.FloorToInt(BanTools.ProcessValue((float)totalExpFrom, (float)totalExpTo, process));
				this.expToLevel.text = string.Empty + Mathf.FloorToInt(BanTools.ProcessValue((float)curLeftExpFrom, (float)curLeftExpTo, process));
				this.expToMax.text = string.Empty + Mathf.FloorToInt(BanTools.ProcessValue((float)allLeftExpFrom, (float)allLeftExpTo, process));
				if (leftTime <= 0f)
				{
					if (curExp + addedExp >= needExp)
					{
						curLevel++;
						curExp = 0;
						this.pointBonusCurrent.text = string.Empty + BanDataManager.Instance.GetScoreAdd(curLevel, this.selectedBanWeapon.star) + "%";
						this.critBonusCurrent.text = string.Empty + BanDataManager.Instance.GetCritRate(curLevel, this.selectedBanWeapon.star) + "%";
						this.weaponCurrentLevel.SetText(string.Empty + curLevel);
					}
					leftTime += perTime;
					allLeftExp = allLeftExpTo;
					// At max level the counters are zeroed, the bar emptied and the remaining gain
					// dropped, matching UpdateMaterialExp discarding leftover.
					if (curLevel >= this.selectedBanWeapon.maxLevel)
					{
						totalExp = 0;
						this.expToGain.text = "0";
						this.expToLevel.text = string.Empty + BanDataManager.Instance.GetWeaponExp(curLevel).Exp;
						this.expToMax.text = "0";
						this.expBar.fillAmount = 0f;
					}
					else
					{
						totalExp = totalExpTo;
					}
					break;
				}
				yield return null;
			}
			yield return null;
		}
		yield break;
	}
	/// <summary>
	/// Shrinks each visible slot over 0.2 seconds and spawns the material effect 10 units toward
	/// the camera, parented to the main camera and destroyed after 3 seconds; the rotation is taken
	/// from prefab_FX_Weapon.
	/// </summary>
	private IEnumerator DiappearMaterial()
	{
		yield return new WaitForSeconds(this.f_MaterialDelayTime);
		using (List<WeaponListCell>.Enumerator enumerator = this.list_WeaponIcon.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				WeaponListCell icon = enumerator.Current;
				if (icon.gameObject.activeSelf)
				{
					MiniItween.ScaleTo(icon.gameObject, Vector3.zero, 0.2f);
					GameObject temp = BanTools.CreateObject(this.prefab_FX_Material, icon.transform.position + Vector3.back * 10f, this.prefab_FX_Weapon.transform.rotation);
					temp.transform.parent = Camera.main.transform;
					UnityEngine.Object.Destroy(temp, 3f);
				}
			}
		}
		yield break;
	}
	/// <summary>
	/// The weapon effect is parented to the main camera and has no destroy timer here.
	/// </summary>
	private IEnumerator DisappearWeapon()
	{
		yield return new WaitForSeconds(this.f_WeaponDelayTime);
		GameObject temp = BanTools.CreateObject(this.prefab_FX_Weapon, this.textureWeapon.transform.position + Vector3.back * 10f, this.prefab_FX_Weapon.transform.rotation);
		temp.transform.parent = Camera.main.transform;
		yield break;
	}
	/// <summary>
	/// Toggles the weapon list together with this screen, since OnEnable only turns the list on.
	/// </summary>
	public void MySetActive(bool b)
	{
		base.gameObject.SetActive(b);
		this.weaponList.gameObject.SetActive(b);
	}
	/// <summary>
	/// Undoes the culling mask change from OnEnable.
	/// </summary>
	private void OnDisable()
	{
		Camera.main.GetComponent<CSMainCamera>().TrUICamera.GetComponent<Camera>().cullingMask &= ~(1 << (LayerMask.NameToLayer("Default") & 31));
	}
}
