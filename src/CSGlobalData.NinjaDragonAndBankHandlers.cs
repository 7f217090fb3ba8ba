/*
 * Holds each ninja's data and the handlers the game uses to read and change it, plus
 * currency-exchange parsing and the bank's balances. NinjaProperty keeps a ninja's level, lock
 * flag, skins, weapon and skill-time tables; integers are XOR-masked with GlobalData.myintSecretor
 * and floats are offset by myfloatSecretor, so every read recombines them with the same secret.
 * NinjaHandler points at one entry of GlobalData.NinjaList plus a DragonHandler, forwards reads to
 * it, and adds the paid flows: UnlockNinja charges the bank, RealUnlockNinja then clears the lock,
 * and UpgradeNinja checks both balances, spends them, reports analytics and raises the level.
 * NinjaInUse picks the starting ninja from saved text and falls back when that ninja or its dragon
 * is locked. BankSystem keeps coin and jade totals XORed with its own ulong secret.
 */
using System.Collections.Generic;

public partial class CSGlobalData : UnityEngine.MonoBehaviour {

	/////////////////////////////////////////////////////////////////////////////
	// Ninja
	/////////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// The NinjaProperty class defines a certain Ninja, which stores all its properties.
	/// </summary>
	public partial class NinjaProperty {
		// Constructor
		/// <summary>
		/// The constructor which uses a new ninja default settings.
		/// </summary>
		/// <param name="_nn"> The Ninja's name as its ID.</param>
		/// <param name="_level"> The Ninja's level.</param>
		/// <param name="_weaponID"> The ninja's equipped weapon ID.</param>
		/// <param name="_weaponLv"> The ninja's equipped weapon's level.</param>
		public NinjaProperty(NinjaName _nn, byte _level, int _weaponID, int _weaponLv, byte _skinIndex) 
			: this((int)_nn){
            // The skin index is stored without clamping; the SkinIndex getter guards against
            // out-of-range values later.
            mSkinIndex = _skinIndex;
			weaponID = _weaponID;
			WeaponLevel = _weaponLv;
			// Both lock flag and level are kept XOR-masked with myintSecretor, so a stored 0 ^
			// secret means unlocked; the Level and IsLocked getters XOR again to recover the plain
			// values.
			mIsLocked = 0 ^ PublicHolder.Instance.GlobalData.myintSecretor;
			mLevel = _level ^ PublicHolder.Instance.GlobalData.myintSecretor;
		}
		
		/// <summary>
		/// The constructor which load ninja properties off player data file.
		/// </summary>
		/// <param name="index"> The ninja's ID.</param>
		/// <param name="_lv"> The ninja's level.</param>
		/// <param name="_sd"> The ninja's weapon instance ID.</param>
		/// <param name="_skinIndex"> The ninja's skin index.</param>
		public NinjaProperty(int index, string _lv, string _sd, string _skinIndex)
			: this(index) {
			// Each text field falls back to 0 when it does not parse, so a blank or corrupt save
			// entry yields level 0, weapon instance 0 and base skin 0.
			int _level = 0;
			if(!int.TryParse(_lv, out _level))
				_level = 0;
			ulong hold;
			if(!ulong.TryParse(_sd, out hold))
				hold = 0;
			mWeaponInstID = hold;
			
			byte _index;
			if(!byte.TryParse(_skinIndex, out _index))
				_index = 0;
			mSkinIndex = _index;
			
			
			// A saved level of 0 or less marks the ninja locked; for example "" parses to 0, so
			// the ninja starts locked, while "7" leaves it unlocked at level 7.
			if(_level <= 0)
				mIsLocked = 1 ^ PublicHolder.Instance.GlobalData.myintSecretor;
			else mIsLocked = 0 ^ PublicHolder.Instance.GlobalData.myintSecretor;
			mLevel = _level ^ PublicHolder.Instance.GlobalData.myintSecretor;
		}
		
		// Basic Definition
		/// <summary>
		/// Gets the name.
		/// </summary>
		/// <value>The name.</value>
		public NinjaName Name{
			get{ 
				return name; 
			}
		}

        public string Suffix
        {
            get
            {
                // Builds "<ninja number>_<skin>", for example ninja 3 wearing skin 1 gives "3_1".
                return ((int)name) + "_" + SkinIndex;
            }
        }
		/// <summary>
		/// Gets or sets the level.
		/// </summary>
		/// <value>The level.</value>
		public int Level{
			get{
				// Unmasks the stored level and clamps it to the range 1 to MaxLevel, so a locked
				// ninja stored at level 0 still reads as 1.
				return UnityEngine.Mathf.Clamp(mLevel ^ PublicHolder.Instance.GlobalData.myintSecretor, 1, MaxLevel);
			}
			set{
				// The setter stores the value as given, without masking, so callers such as
				// Upgrade and Unlock pass a value already XORed with myintSecretor.
				mLevel = value;
			}
		}

		/// <summary>
		/// Gets the weapon inst I.
		/// </summary>
		/// <value>The get ninja weapon inst I.</value>
		public ulong WeaponInstID{
			get{ 
				return mWeaponInstID;
			}
			set{
				mWeaponInstID = value;
			}
		}
		
		public int weaponID{
			get{
				return mWeaponID;
			}
			set{
				mWeaponID = value;
			}
		}
		public int WeaponLevel{
			get{
				return mWeaponLevel;
			}
			set{
				mWeaponLevel = value;
			}
		}
		
		
		
		public BanWeaponTemp TempWeapon{
			get{
				// Looks up the equipment entry whose instID equals WeaponInstID; when none
				// matches, the shared weaponTemp_Default is used instead.
				BanWeaponTemp bwt =  PublicHolder.Instance.GlobalData.list_BanWeaponWithoutMaterial.Find( 
					delegate(BanWeaponTemp obj) { return obj.instID == WeaponInstID;} );
				if(bwt == null)	
					bwt = PublicHolder.Instance.GlobalData.weaponTemp_Default;
                return bwt;
			}
		}
		public BanWeapon Weapon{
			get{
                // A new BanWeapon is built on every read. A weaponID that passes IsWeaponIDCorrect
                // is built from weaponID and WeaponLevel with instance 0; otherwise the weapon
                // comes from TempWeapon.
                BanWeapon bw = new BanWeapon();
				if(PublicHolder.Instance.GlobalData.IsWeaponIDCorrect(weaponID))
				{
					BanWeaponTemp bwt = new BanWeaponTemp(weaponID, WeaponLevel, (ulong)0);
					bw =  bwt.ToBanWeapon();
				}
				else bw = TempWeapon.ToBanWeapon();
				return bw;
			}
		}
		/// <summary>
		/// Gets the dragon.
		/// </summary>
		/// <value>The dragon.</value>
		public DragonName Dragon{
			get{ return dragon;}
		}
		

			
		/// <summary>
		/// Gets a value indicating whether this instance is locked.
		/// </summary>
		/// <value><c>true</c> if this instance is locked; otherwise, <c>false</c>.</value>
		public bool IsLocked{
			get{
                // When Facebook is in use, the AJMD ninja always reads as unlocked, and this
                // getter also writes the unlocked flag and a masked level of 1 into the stored
                // state.
                if (Name == NinjaName.AJMD && SocialManager.UseFacebook)
                {
                    if(Level <= 0)
                    {
                        mIsLocked = 0 ^ PublicHolder.Instance.GlobalData.myintSecretor;
                        Level = 1 ^ PublicHolder.Instance.GlobalData.myintSecretor;
                    }
                    return false;
                }
                // Any other ninja counts as locked when its unmasked flag is 1 or more.
                return (mIsLocked ^ PublicHolder.Instance.GlobalData.myintSecretor) >= 1; }
		}

		/// <summary>
		/// Gets the type of the unlock.
		/// </summary>
		/// <value>The type of the unlock.</value>
		public UnlockType TypeOfUnlock{
			get{ return unlockType;}
		}
		
		/// <summary>
		/// Gets the unlock cost.
		/// </summary>
		/// <value>The unlock cost.</value>
		public uint UnlockCost{
			// The unlock cost is kept XORed with myuintSecretor and unmasked on every read.
			get{ return iUnlockCost ^ PublicHolder.Instance.GlobalData.myuintSecretor; }
		}
		
		/// <summary>
		/// Gets the have piece.
		/// </summary>
		/// <value>The have piece.</value>
		public uint HavePiece{
			get{ return iHavePiece; }
		}

		/// <summary>
		/// Gets the next level cost.
		/// Didn't cache! Use it wisely.
		/// </summary>
		/// <value>The next level cost.</value>
		public NinjaUpgradeCost NextLevelCost{
			get{
				// At max level the cost is a fresh object with both parts set to masked zero;
				// otherwise the cost comes from CheckUpgradeCost.
				if(IsMaxLevel)
					return new NinjaUpgradeCost(0 ^ PublicHolder.Instance.GlobalData.myintSecretor, 0 ^ PublicHolder.Instance.GlobalData.myintSecretor);
				return CheckUpgradeCost();
			}
		}
		
		/// <summary>
		/// Gets the max level.
		/// </summary>
		/// <value>The max level.</value>
        public byte MaxLevel
        {
            get
            {
                int skinIndex = 0;
                // The number of owned skins selects the level cap, capped at SkinCount: owning one
                // skin reads mMaxLevel[0], owning two reads mMaxLevel[1]. At least one entry in
                // mAllNinjaSkin is expected.
                skinIndex = mAllNinjaSkin.Count;
                if (skinIndex > PublicHolder.Instance.GlobalData.SkinCount)
                    skinIndex = PublicHolder.Instance.GlobalData.SkinCount;
                return (byte)(mMaxLevel[skinIndex - 1] ^ PublicHolder.Instance.GlobalData.myintSecretor);
            }
        }

        public byte GetNinjaMaxLevelByIndex(int _skinIndex)
        {
            // Clamps the skin index into 0 to SkinCount-1 before reading the masked cap table.
            _skinIndex = UnityEngine.Mathf.Clamp(_skinIndex, 0, PublicHolder.Instance.GlobalData.SkinCount - 1);
            return (byte)(mMaxLevel[_skinIndex] ^ PublicHolder.Instance.GlobalData.myintSecretor);
        }

        public byte NinjaStar(byte _skinIndex)
        {
            // Any upgraded skin (index above 0) has a fixed star count by ninja: 6 for Baifa, 5
            // for XiaoShimei and SteveAoki, and 4 for the rest; the base skin uses mNinjaStar.
            if (_skinIndex > 0) {
                if (name == NinjaName.Baifa) {
                    return 6;
                }
                if (name == NinjaName.XiaoShimei || name == NinjaName.SteveAoki) {
                    return 5;
                }
                return 4;
            }
			return mNinjaStar;
		}
		/// <summary>
		/// Gets a value indicating whether this instance is max level.
		/// The ninja must be unlocked first for this to return true.
		/// </summary>
		/// <value><c>true</c> if this instance is max level; otherwise, <c>false</c>.</value>
		public bool IsMaxLevel{ get { return Level >= MaxLevel; }}
		
		/// <summary>
		/// Gets or sets the property.
		/// </summary>
		/// <value>The property.</value>
		public PropertyName Property{
			get{
				return mProperty;
			}
			set{
				mProperty = value;
			}
		}

        /// <summary>
        /// 目前忍者的外形
        /// 0为基础外形
        /// 1~3为加强版
        /// </summary>
        public byte SkinIndex
        {
            get {
                // The stored skin is reported only while it is below SkinCount and
                // isNinjaHasUpDress allows this ninja upgraded skins; otherwise the base skin 0 is
                // reported.
                if (mSkinIndex < PublicHolder.Instance.GlobalData.SkinCount && PublicHolder.Instance.GlobalData.isNinjaHasUpDress(name))
                    return mSkinIndex;
                else return 0;
            }
            set {
                // Incoming values are clamped into 0 to SkinCount-1 before being stored.
                mSkinIndex = (byte)UnityEngine.Mathf.Clamp(value, 0, PublicHolder.Instance.GlobalData.SkinCount - 1);
            }
        }

        public List<NinjaUnlockSkinTreasure> GetUnlockSkinTreasue(int _skinIndex)
        {
            // Every skin index, including 1, returns the same first-upgrade treasure list.
            switch(_skinIndex)
            {
                case 1:
                    return mUnlockSkinTreasure1;
                default:
                    return mUnlockSkinTreasure1;
            }
        }
        public List<byte> AllNinjaSkin { get { return mAllNinjaSkin; }}

        public bool IsSkinUnlock(byte _skinIndex)
        {
            // A skin counts as unlocked only when its index has been added to mAllNinjaSkin
            // through AddSkinToNinja.
            return mAllNinjaSkin.Contains(_skinIndex);
        }

        public bool IsSkinTreasureEnough(byte _skinIndex)
        {
            switch (_skinIndex)
            {
                case 1:
                    // For skin 1, every treasure requirement must be covered by the player's
                    // current TreasureAmount; the first short entry returns false. Other skin
                    // indexes have no requirement and return true.
                    for (int i = 0; i < mUnlockSkinTreasure1.Count; ++i)
                    {
                        if (PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(mUnlockSkinTreasure1[i].Treasure) < mUnlockSkinTreasure1[i].TreasureNum)
                            return false;
                    }
                    break;
                default:
                    return true;
            }
            return true;
        }

        public bool IsSkinLevelEnoughToPutOn(int _skinIndex)
        {
            // The base skin can always be worn. Higher indexes are capped at SkinCount-1, and the
            // current level is then compared with that skin's wear level.
            if (_skinIndex == 0)
                return true;
            if (_skinIndex >= PublicHolder.Instance.GlobalData.SkinCount)
                _skinIndex = PublicHolder.Instance.GlobalData.SkinCount - 1;
            return Level >= PutOnSkinLevel(_skinIndex);
        }

        public byte PutOnSkinLevel(int _skinIndex)
        {
            // The wear-level table starts at skin 1, so skin 1 reads entry 0 and skin 2 reads
            // entry 1; out-of-range indexes clamp to the first or last entry.
            return (byte)(mPutOnSkinLevel[UnityEngine.Mathf.Clamp(_skinIndex - 1, 0, mPutOnSkinLevel.Length - 1)] ^ PublicHolder.Instance.GlobalData.myintSecretor);
        }
        public void AddSkinToNinja(byte _skinIndex)
        {
            // Adding a skin that is already owned changes nothing, so the list never holds
            // duplicates.
            if (!mAllNinjaSkin.Contains(_skinIndex))
                mAllNinjaSkin.Add(_skinIndex);
        }
		
		/// <summary>
		/// Fills and returns the shared ninjaUpgradeCost instance, so each call overwrites the
		/// object returned by the previous one.
		/// </summary>
		private NinjaUpgradeCost CheckUpgradeCost(){
			// Below level 60 only coins are charged, read at index Level-1, and jade is set to
			// masked zero. From level 60 jade is added from index Level-60: at level 62 the cost
			// is NextLevelCoinCost[61] plus NextLevelJadeCost[2], with both indexes clamped to
			// their tables.
			if(Level < 60)
				ninjaUpgradeCost.SetCost( NextLevelCoinCost[UnityEngine.Mathf.Clamp(Level - 1, 0, NextLevelCoinCost.Length-1)], 0 ^ PublicHolder.Instance.GlobalData.myintSecretor);
			else ninjaUpgradeCost.SetCost( NextLevelCoinCost[UnityEngine.Mathf.Clamp(Level - 1, 0, NextLevelCoinCost.Length-1)], NextLevelJadeCost[UnityEngine.Mathf.Clamp(Level - 60, 0, NextLevelJadeCost.Length-1)]);

			return ninjaUpgradeCost;
		}
        public List<NinjaUnlockSkinTreasure> UnlockSkinTreasure1 {get {return mUnlockSkinTreasure1;} }

		public int GetUnlockSkillLevel(int _Index)
		{
			// Returns the unmasked level at which skill tier _Index unlocks; the index is clamped
			// into the table's range.
			return mUnlockSkillLevel[UnityEngine.Mathf.Clamp(_Index, 0, mUnlockSkillLevel.Length-1)] ^ PublicHolder.Instance.GlobalData.myintSecretor;
		}

        public bool IsLevelEnoughForSpecialSkill(int _index)
        {
            // Compares the current level with the skin wear level returned by PutOnSkinLevel for
            // the given index.
            return Level >= PutOnSkinLevel(_index);
        }

        public NinjaSkillType GetSkillLevelIndex(int _skinIndex)
        {
            switch (_skinIndex)
            {
                case 1:
                    // Skin 1 can reach the fourth skill at GetUnlockSkillLevel(2) and the third at
                    // GetUnlockSkillLevel(1); below those thresholds it falls through to the
                    // default case. The default case gives the second skill from
                    // GetUnlockSkillLevel(0) and the first skill otherwise.
                    if (Level >= GetUnlockSkillLevel(2))
                        return NinjaSkillType.ForthSkill;

                    if (Level >= GetUnlockSkillLevel(1))
                        return NinjaSkillType.ThirdSkill;
                    goto default;
                default:
                    if (Level >= GetUnlockSkillLevel(0))
                        return NinjaSkillType.SecondSkill;
                    return NinjaSkillType.FirstSkill;
            }
        }

        public string GetSkillDescribeOnMenu(int _skinIndex, bool isDetail, bool isAllDes)
        {
            // Builds lines of the form "Lv.N - text", one for each non-empty description, joined
            // with newlines. Without isDetail only the text before the first ':' is kept. The base
            // line is always labeled Lv.1, and later lines use the unlock levels from
            // GetUnlockSkillLevel.
            string s = string.Empty;
            //基础秘籍
            string des = mSkillDescribe[0];
            char[] splitC = new char[] { ':' };
            //基础秘籍
            if (_skinIndex == 0 || isAllDes)
            {
                if (!string.IsNullOrEmpty(des))
                {
                    s += "Lv.1 - ";
                    if (!isDetail)
                        s += des.Split(splitC)[0];
                    else s += des;
                }
                //强化秘籍1
                string des1 = mSkillDescribe[1];
                if (!string.IsNullOrEmpty(des1))
                {
                    // A newline is added only when earlier text exists, so the result never starts
                    // with a blank line.
                    if (!string.IsNullOrEmpty(s))
                        s += "\n";

                    if (!isDetail)
                        s += "Lv." + GetUnlockSkillLevel(0) + " - " + des1.Split(splitC)[0];
                    else s += "Lv." + GetUnlockSkillLevel(0) + " - " + des1;
                }
            }
            //强化秘籍2和3
            if (_skinIndex == 1)
            {
                string des2 = mSkillDescribe[2];
                if (!string.IsNullOrEmpty(des2))
                {
                    if (!string.IsNullOrEmpty(s))
                        s += "\n";

                    if (!isDetail)
                        s += "Lv." + GetUnlockSkillLevel(1) + " - " + des2.Split(splitC)[0];
                    else s += "Lv." + GetUnlockSkillLevel(1) + " - " + des2;
                }

                string des3 = mSkillDescribe[3];
                if (!string.IsNullOrEmpty(des3))
                    if (!string.IsNullOrEmpty(des3))
                    {
                        if (!string.IsNullOrEmpty(s))
                            s += "\n";
                        if (!isDetail)
                            s += "Lv." + GetUnlockSkillLevel(2) + " - " + des3.Split(splitC)[0];
                        else s += "Lv." + GetUnlockSkillLevel(2) + " - " + des3;
                    }
            }
            return s;
        }

        public bool isMaterialEnoughForUnlock(int _skinIndex)
        {
            // For skin 1, only the first two treasure requirements are compared with the player's
            // holdings, so the list must contain at least two entries; other skins need no
            // material.
            if (_skinIndex == 1)
            {
                if (mUnlockSkinTreasure1[0].TreasureNum <= PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(mUnlockSkinTreasure1[0].Treasure)
                    && mUnlockSkinTreasure1[1].TreasureNum <= PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(mUnlockSkinTreasure1[1].Treasure))
                    return true;
                else
					return false;
			}
			return true;
		}
		public void Reset(byte _level)
		{
			// A level of 0 locks the ninja. Any other level unlocks it and is capped at MaxLevel
			// before being stored masked.
			if(_level <= 0)
				mIsLocked = 1 ^ PublicHolder.Instance.GlobalData.myintSecretor;
			else {
				mIsLocked = 0 ^ PublicHolder.Instance.GlobalData.myintSecretor;
				if(_level > MaxLevel)
					_level = MaxLevel;
			}
			mLevel = _level ^ PublicHolder.Instance.GlobalData.myintSecretor;				
		}
		
		public float GetMaxSkillTime(SkillName sn)
		{
			// The stored bound is offset, so myfloatSecretor is added back to get the real maximum
			// time.
			return maxSkillBound[(int) sn] + PublicHolder.Instance.GlobalData.myfloatSecretor;
		}
		
		public int GetLevelScoreAdd(){
			// The bonus is 10 larger when the weapon's property matches the ninja's: level 5 gives
			// 14 with a match and 4 without. The Next variants below add one more level.
			if(Weapon.property == Property)
				return Level+9;
			return Level-1;
		}
		public int GetLevelCoinAdd(){
			return Level-1;
		}
		public int GetNextLevelScoreAdd(){
			if(Weapon.property == Property)
				return Level+10;
			return Level;
		}
		public int GetNextLevelCoinAdd(){
			return Level;
		}
		public float GetNextSkillTime(){
			// Every six levels form one round, and the position inside the round selects the skill
			// row: at level 8, (8-1)/6 is 1 and (8-1)%6 is 1, so the result is row 1 base plus row
			// 1 step times 2.
			int skinIndex = (Level -1)/6;
			int skillIndex = (Level - 1) % 6;
			return skillTimeBound[skillIndex][0] + PublicHolder.Instance.GlobalData.myfloatSecretor + (skillTimeBound[skillIndex][1] + PublicHolder.Instance.GlobalData.myfloatSecretor) * (skinIndex + 1);
		}
		
		public float GetSkillTimePercent(SkillName sn){
			if(sn == SkillName.EscapeSpeed){
				// EscapeSpeed is divided the other way round (maximum over current), because its
				// percentage is measured inverted compared with the other skills.
				return (maxSkillBound[(int)sn] + PublicHolder.Instance.GlobalData.myfloatSecretor) / GetSkillTime(sn);
			}
			return GetSkillTime(sn) / (maxSkillBound[(int) sn] + PublicHolder.Instance.GlobalData.myfloatSecretor);
		}
		public float GetSkillTime(SkillName sn){
			// Each completed six-level round adds one step to every skill, and within a round the
			// skills gain their extra step one per level in the order Boost, Fire, Thunder, Water,
			// AbsorbEnergy. At level 9, (9-1)%6 is 2, so Boost and Fire use 2 steps while Thunder,
			// Water and AbsorbEnergy use 1; EscapeSpeed gains steps only at round boundaries.
			int skinIndex = (Level - 1)/ 6;
			switch(sn){
			case SkillName.Boost:
				if(((Level - 1) % 6) > 0)
					skinIndex++;
				break;
			case SkillName.Fire:
				if(((Level - 1) % 6) > 1)
					skinIndex++;
				break;
			case SkillName.Thunder:
				if(((Level - 1) % 6) > 2)
					skinIndex++;
				break;
			case SkillName.Water:
				if(((Level - 1) % 6) > 3)
					skinIndex++;
				break;
			case SkillName.AbsorbEnergy:
				if(((Level - 1) % 6) > 4)
					skinIndex++;
				break;
			case SkillName.EscapeSpeed:
				break;
			}
			int skillIndex = (int)sn;
			// The result is the skill's base time plus its per-step increment times the step
			// count, with myfloatSecretor added back to both stored floats.
			return skillTimeBound[skillIndex][0] + PublicHolder.Instance.GlobalData.myfloatSecretor + (skillTimeBound[skillIndex][1] + PublicHolder.Instance.GlobalData.myfloatSecretor) * skinIndex;
		}
		
		public void Unlock(){
			// Clears the lock flag, and the level is passed to the raw setter as a masked value.
			mIsLocked = 0 ^ PublicHolder.Instance.GlobalData.myintSecretor;
			if(Level <= 0)
				Level = 1 ^ PublicHolder.Instance.GlobalData.myintSecretor;
			// Unlocking monkey or SteveAoki also asks the tutorial system to check for the
			// MoneyCloud lesson.
			if(name == NinjaName.monkey || name == NinjaName.SteveAoki)
                PublicHolder.Instance.GlobalData.Tutorial.CheckIfNewTeaching(TutorialKind.MoneyCloud);
		}
		public bool Upgrade(byte iUpgrade = 1){
			if(IsMaxLevel)
				return false;
			
			// The target level is clamped to the cap: at level 9 with cap 10, an upgrade of 3
			// lands on 10. It is written masked because the Level setter stores values as given.
			int levelAfterUpgrade = UnityEngine.Mathf.Clamp(Level + iUpgrade, 0, MaxLevel);
			if(levelAfterUpgrade > Level )
			{
				Level = levelAfterUpgrade ^ PublicHolder.Instance.GlobalData.myintSecretor;
				return true;
			}
			return false;
		}
		
		public bool ChangeDragon(DragonName otherDragon, bool isForceChange = false){
			// A forced change assigns the dragon with no lock check and no reassignment of other
			// ninjas.
			if(isForceChange){
				dragon = otherDragon;
				return true;
			}
			// A locked dragon cannot be taken; otherwise any ninja in NinjaList already riding it
			// is given DragonName.Nothing first, so afterwards only this ninja holds that dragon.
			if(PublicHolder.Instance.GlobalData.DragonList[(int)otherDragon].IsLocked)
				return false;
			
			for(int i = 0; i < PublicHolder.Instance.GlobalData.NinjaList.Length; i++)
				if(PublicHolder.Instance.GlobalData.NinjaList[i].Dragon == otherDragon)
					PublicHolder.Instance.GlobalData.NinjaList[i].ChangeDragon(DragonName.Nothing, true);
			dragon = otherDragon;
			return true;
		}
		public bool AddPiece(uint iPiece = 1){
			// Pieces are collected only while the ninja is locked.
			if(!IsLocked)
				return false;
			// Reaching the cost caps the count at UnlockCost and unlocks the ninja: with a cost of
			// 30 and 28 held, adding 5 stores 30 and returns true. Otherwise the pieces are added
			// and false is returned.
			if(iHavePiece + iPiece >= UnlockCost)
			{
				iHavePiece = UnlockCost;
				Unlock();
				return true;
			}
			iHavePiece += iPiece;
			return false;
		}
	}//Ninja Property END
	/// <summary>
	/// This class combine "Ninja Object" and "Dragon Object" together.
	/// This class exposed all information a player should know about a ninja.
	/// </summary>
	public class NinjaInUse : NinjaHandler{
		public NinjaInUse(string str){
			// Text that does not parse, or an id outside 0 to NinjaKind-1, falls back to ninja 0.
			int iNinja = 0;
			if(!int.TryParse(str, out iNinja))
				iNinja = -1;
			if(iNinja < 0 || iNinja >= PublicHolder.Instance.GlobalData.NinjaKind)
				iNinja = 0;
			HandleNinja((NinjaName)iNinja);
			// A locked saved ninja is replaced by XiaoHei.
			if(IsLocked)
				HandleNinja(NinjaName.XiaoHei);
			// When the dragon in use is locked, the ninja's dragon is forcibly cleared to Nothing
			// and the dragon handler is pointed at it.
			if(dh.IsLocked){
				np.ChangeDragon(DragonName.Nothing, true);
				dh.HandleDragon(np.Dragon);
			}
		}
		public override string ToString(){
			return ((int)NinjaName).ToString();
		}
		public void ChangeNinja(NinjaName name){
			// Switching ninjas rebinds the dragon handler to GlobalData.DragonInuse. When that
			// dragon is locked, the ninja's dragon is cleared the same way as in the constructor.
			HandleNinja(name);
			if(dh.IsLocked){
				np.ChangeDragon(DragonName.Nothing, true);
				dh.HandleDragon(np.Dragon);
			}
		}
		
		public float GetWeaponSkillTime(){
			return np.Weapon.lastTime;
		}
		public int GetWeponBaseSkill()
		{
			return np.Weapon.skillBaseEnergy;
		}
	}//NinjaInUse END
	
	/// <summary>
	/// This class is the entry point of accessing Ninja related data,
	/// and should be used to access sure.
	/// </summary>
	public class NinjaHandler{
		/// <summary>
		/// This holds a reference to an entry of GlobalData.NinjaList, so changes made through the
		/// handler land in the global list.
		/// </summary>
		protected NinjaProperty np;
		protected DragonHandler dh = new DragonHandler();
		
		public NinjaHandler(){
		
		}
		public bool HandleNinja(NinjaName name){
			int iName = (int)name;
			// An out-of-range name returns false and keeps the previously handled ninja and
			// dragon.
			if(iName < 0 || iName >= PublicHolder.Instance.GlobalData.NinjaList.Length)
				return false;
			
			np = PublicHolder.Instance.GlobalData.NinjaList[iName];
			// The dragon handler follows the global DragonInuse, not the dragon stored on this
			// ninja.
			dh.HandleDragon(PublicHolder.Instance.GlobalData.DragonInuse);
			return true;
		}
		public void HandleNinja(NinjaProperty _np, DragonProperty _dp){
			np = _np;
			dh.HandleDragon(_dp);
		}
        public byte SkinIndex {get{return np.SkinIndex;}set{np.SkinIndex = value;}}

        public byte PutOnSkinLevel(int _skinIndex)
        {
            return np.PutOnSkinLevel(_skinIndex);
        }
        public bool IsLocked { get{return np.IsLocked;} }
		public UnlockType TypeOfUnlock { get{ return np.TypeOfUnlock; } }
		public uint UnlockCost { get{ return np.UnlockCost; } }
		public uint HavePiece { get{ return np.HavePiece; } }
        public bool IsSkinUnlock(byte _skinIndex)
        {
            return np.IsSkinUnlock(_skinIndex);
        }
        public void AddSkinToNina(byte _skinIndex)
        {
            np.AddSkinToNinja(_skinIndex);
        }
        public bool IsSkinTreasureEnough(byte _skinIndex)
        {
            return np.IsSkinTreasureEnough(_skinIndex);
        }
        public bool IsSkinLevelEnoughToPutOn(byte _skinIndex)
        {
            return np.IsSkinLevelEnoughToPutOn(_skinIndex);
        }
        
		public int GetUnlockSkillLevel(int _skinIndex)
		{
			return np.GetUnlockSkillLevel(_skinIndex);
		}
        public bool IsLevelEnoughForSpecialSkill(int _index)
        {
            return np.IsLevelEnoughForSpecialSkill(_index);
        }
        public NinjaSkillType GetSkillLevelIndex(int _skinIndex)
        {
            return np.GetSkillLevelIndex(_skinIndex);
        }
		public bool isMaterialEnoughForUnlock(int _skinIndex)
        {
			return np.isMaterialEnoughForUnlock(_skinIndex);
		}
		
		public bool IsMaxLevel { get { return np.IsMaxLevel;} }
		public NinjaUpgradeCost NextLevelCost { get{ return np.NextLevelCost;} }
		public NinjaUpgradeCost GetNextLevelCost() {return np.NextLevelCost;}
		public byte NinjaMaxLevel {get{ return np.MaxLevel;}}    
        public byte GetNinjaMaxLevelByIndex(int _skinIndex)
        {
            return np.GetNinjaMaxLevelByIndex(_skinIndex);
        }
        public byte NinjaStar(byte _skinIndex) { return np.NinjaStar(_skinIndex); }
		public NinjaProperty NinjaExists { get{ return np; }}
		public NinjaName NinjaName { get {return np.Name;} }
        public string Suffix { get { return np.Suffix; } }
        /// <summary>
        /// The weapon's skillType is shifted down by one to index SwordName.
        /// </summary>
        public SwordName SwordName { get {return (SwordName)(np.Weapon.skillType -1);} }
		public BanWeapon Weapon { get { return np.Weapon; } }
		public ulong WeaponInstID { get {return np.WeaponInstID;} set{ np.WeaponInstID = value;} }
		public DragonName DragonName { get {return dh.Name;} }
		public byte NinjaLevel { get {return (byte)np.Level;} }
		public byte DragonLevel { get {return dh.Level;} }
		public PropertyName Property { get { return np.Property; } }

	
		public List<NinjaUnlockSkinTreasure> GetUnlockSkinTreasue(int _skinIndex)
		{
			return np.GetUnlockSkinTreasue(_skinIndex);
		}
		
		public string GetSkillDescribeOnMenu(int _skinIndex, bool isDetail, bool isAllDes)
		{
			return np.GetSkillDescribeOnMenu(_skinIndex, isDetail, isAllDes);
		}
		public void Reset(byte _level){
			np.Reset(_level);
		}
		public bool AddPieceToNinja(uint iPieceAmount = 1){
			return np.AddPiece(iPieceAmount);
		}

		public float GetSkillTime(SkillName sn){
			return np.GetSkillTime(sn);
		}

		public float GetNextSkillTime(){
			return np.GetNextSkillTime();
		}

		public float GetSkillTimePercent(SkillName sn){
			return np.GetSkillTimePercent(sn);
		}
		
		public int GetLevelScoreAdd(){
			return np.GetLevelScoreAdd();
		}
		public int GetLevelCoinAdd(){
			return np.GetLevelCoinAdd();
		}
		public int GetNextLevelScoreAdd(){
			return np.GetNextLevelScoreAdd();
		}
		public int GetNextLevelCoinAdd(){
			return np.GetNextLevelCoinAdd();
		}


		
		public int GetWeaponScoreAdd(){
			return (int)np.Weapon.scoreAdd;
		}
		public int GetSpecialKillRate(){
			return (int)np.Weapon.critOdds;
		}
		public int GetNinjaScoreAdd(){
			return np.GetLevelScoreAdd();
		}
		public int GetTotalCoinAdd(){
			return np.GetLevelCoinAdd();
		}
		
		
		/// <summary>
		/// This step only handles payment; the lock is cleared separately by RealUnlockNinja. Coin
		/// or jade unlocks fail when UseCoin2 or UseJade2 refuses, and otherwise show a purchase
		/// hint (1 for coins, 0 for jade). Piece unlocks return whether the ninja is still locked.
		/// An already unlocked ninja, or any other unlock type, returns true with no charge.
		/// </summary>
		public bool UnlockNinja(){
			if(IsLocked){
				switch(TypeOfUnlock){
				case UnlockType.ByCoin:
                    if(!PublicHolder.Instance.GlobalData.Bank.UseCoin2(UnlockCost, "1"))
						return false;
                    CSBtnManager.singleBtnManager.InitPurchaseHint(1);
					break;
				case UnlockType.ByJade:
				if(!PublicHolder.Instance.GlobalData.Bank.UseJade2(UnlockCost, "2"))
						return false;
                    CSBtnManager.singleBtnManager.InitPurchaseHint(0);
					break;
				case UnlockType.ByPiece:
					return np.IsLocked;
				}
			}
			return true;
		}
		
		public void RealUnlockNinja(){
			np.Unlock();
        }
		
		public bool UpgradeNinja(){
			if(IsMaxLevel || IsLocked)
				return false;
			NinjaUpgradeCost nuc = GetNextLevelCost();
			// Both balances are checked before either is spent, so a shortfall in one currency
			// spends nothing.
			if(PublicHolder.Instance.GlobalData.Bank.Coins >= nuc.Coin && PublicHolder.Instance.GlobalData.Bank.Jades >= nuc.Jade){
				PublicHolder.Instance.GlobalData.Bank.UseCoin2(nuc.Coin, "2");
				PublicHolder.Instance.GlobalData.Bank.UseJade2(nuc.Jade, "2");

				// The name is looked up by id in IDToEnglishDatabase, and the id used is that of
				// GlobalData.ninjaHandler rather than this handler's ninja.
				string tempName = PublicHolder.Instance.GlobalData.ninjaHandler.NinjaName + string.Empty;
				IDToEnglishDatabase.ninjas.TryGetValue((int)PublicHolder.Instance.GlobalData.ninjaHandler.NinjaName, out tempName);

				Dictionary<string, string> eventProperty = new Dictionary<string, string>();
				eventProperty.Add("event", "transaction");
				eventProperty.Add("event_type", "upgrade");
				eventProperty.Add("event_subtype", "character");
				eventProperty.Add("item_name", tempName);
				// These level fields are recorded before np.Upgrade runs, so level_new is the
				// current level plus one.
				eventProperty.Add("level_base", NinjaLevel + string.Empty);
				eventProperty.Add("level_new", (NinjaLevel + 1) + string.Empty);

				// Spent amounts are logged as negative changes; only a jade spend also sends an
				// Adjust event.
				if(nuc.Jade > 0)
				{
					eventProperty.Add("hc1_change", -nuc.Jade + string.Empty);
					com.adjust.sdk.AdjustEvent adjustEvent = new com.adjust.sdk.AdjustEvent("ADJUST_EVENT_TOKEN"); // Jade transaction
					com.adjust.sdk.Adjust.trackEvent(adjustEvent);
				}
				if(nuc.Coin > 0)
					eventProperty.Add("sc1_change", -nuc.Coin + string.Empty);

				tempName = tempName.Trim();
				// Spaces in the name become underscores so it can form part of the Swrve event
				// name.
				tempName = tempName.Replace(" ", "_");
				SwrveComponent.Instance.SDK.NamedEvent("transaction.character_upgrade." + tempName, eventProperty);

			}
			else return false;
			
			np.Upgrade();
			return true;
		}
		public bool ChangeDragon(DragonName name){
			// On success the dragon handler is rebound to the ninja's new dragon; a refused change
			// leaves both as they were.
			if(np.ChangeDragon(name)){
				dh.HandleDragon(np.Dragon);
				return true;
			}
			return false;
		}
	}//NinjaHandler END
	
	public class DragonHandler{
		protected DragonProperty dp;
		public DragonHandler(){
			
		}
		public bool HandleDragon(DragonName name){
			int iName = (int)name;
			// An out-of-range dragon name returns false and keeps the previous DragonProperty.
			if(iName < 0 || iName >= PublicHolder.Instance.GlobalData.DragonList.Length)
				return false;
			dp = PublicHolder.Instance.GlobalData.DragonList[iName];
			return true;
		}
		public void HandleDragon(DragonProperty _dp){
			dp = _dp;
		}
		public bool IsLocked {get{return dp.IsLocked;}}
		public UnlockType TypeOfUnlock { get{ return dp.TypeOfUnlock; }}
		public uint UnlockCost { get{ return dp.UnlockCost; }}
		public uint HavePiece { get{ return dp.HavePiece; }}
		public DragonName Name { get{ return dp.Name;}}
		public byte Level { get{ return dp.Level;}}
		public int FlyDistance {get{return dp.FlyDistance;}}
		public int DragonScoreAdd(bool isTotalScore = true){
			return dp.DragonScoreAdd(isTotalScore);
		}
		/// <summary>
		/// Only checks whether the unlock is affordable and spends nothing. Results: -1 already
		/// unlocked, 0 affordable, -2 short of coins, -3 short of jade, -4 short of pieces, -5
		/// short of fish, -6 unknown unlock type. Shortfalls in coins or jade are also reported to
		/// SwrveGameMetricCalculator: with jade 40 and cost 50 it logs "jade" and returns -3.
		/// </summary>
		public int CheckUnlockCondition(){
			if(IsLocked){
				switch(TypeOfUnlock){
				case UnlockType.ByCoin:
                    if (!(PublicHolder.Instance.GlobalData.Bank.Coins >= UnlockCost))
                    {
						SwrveGameMetricCalculator.Instance.RoadblockedPurchase("silver");
					}
                    return (PublicHolder.Instance.GlobalData.Bank.Coins < UnlockCost) ? -2 : 0;
				case UnlockType.ByJade:
                    if (!(PublicHolder.Instance.GlobalData.Bank.Jades >= UnlockCost))
                    {
						SwrveGameMetricCalculator.Instance.RoadblockedPurchase("jade");
					}
                    return (PublicHolder.Instance.GlobalData.Bank.Jades < UnlockCost) ? -3 : 0;
				case UnlockType.ByPiece:
					return (HavePiece < UnlockCost) ? -4 : 0;
				case UnlockType.ByFish:
                    return (PublicHolder.Instance.GlobalData.Bank.Fishs < UnlockCost) ? -5 : 0;
				default:
					return -6;
				}
			}
			else return -1;
		}
		public void UnlockDragon(){
			// Unlocking an already unlocked dragon does nothing.
			if(IsLocked)
			{
				dp.Unlock();
			}
		}
	}
	
	
	/////////////////////////////////////////////////////////////////////////////
	// Currency Exchange
	/////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// 幸运转盘购买货币的各类价格
    /// </summary>
	public class CurrencyExchange{
	  public CurrencyExchange(int iCount, string str){
			// Reads count pairs from str with repeated GetNext calls on ',', alternating between
			// from and to values, so for count 2 the tokens fill from[0], to[0], from[1], to[1].
			count = iCount;
			fromCurrrency = new string[count];
			toCurrrency = new string[count];
			for(int i = 0; i < count; i++)
			{
				fromCurrrency[i] = PublicHolder.Instance.GlobalData.GetNext(ref str, ',');
				toCurrrency[i] = PublicHolder.Instance.GlobalData.GetNext(ref str, ',');
			}
		}
		private int count;
		public int Count {
			get{return count;}
		}
		private string[] fromCurrrency;
		private string[] toCurrrency;
		/// <summary>
		/// Both accessors throw for an index outside 0 to Count-1.
		/// </summary>
		public string GetFrom(int i){
			if(i < 0 || i >= count)
				throw new System.Exception("CurrencyExchange.GetFrom: input i is not in [0, count - 1]");
			return fromCurrrency[i];
		}
		public string GetTo(int i){
			if(i < 0 || i >= count)
				throw new System.Exception("CurrencyExchange.GetTo: input i is not in [0, count - 1]");
			return toCurrrency[i];
		}
	}
	
	/////////////////////////////////////////////////////////////////////////////
	// BankSystem
	/////////////////////////////////////////////////////////////////////////////
	public partial class BankSystem{
		private ulong ulongSecretor;
		public BankSystem(ulong _ulongSecretor, string _coin, string _jade){
			// Each balance that does not parse becomes 0 and is then XORed with the secret: coin
			// text "150" is stored as 150 ^ secret, and Coins XORs again to return 150.
			ulongSecretor = _ulongSecretor;
			ulong resultC = 0;
			if(!ulong.TryParse(_coin, out resultC))
				resultC = 0;
			ulEncrypedCoin = resultC ^ _ulongSecretor;
			
			
			ulong resultJ = 0;
			if(!ulong.TryParse(_jade, out resultJ))
				resultJ = 0;
			ulEncrypedJade = resultJ ^ ulongSecretor;
		}
		public delegate void NotifyMe();
		/// <summary>
		/// Declared for balance-change listeners; this part of the class does not raise it.
		/// </summary>
		public event NotifyMe valueChange;
		private CodeStage.AntiCheat.ObscuredTypes.ObscuredULong ulEncrypedCoin;
		public ulong Coins{
			get{return ulEncrypedCoin ^ ulongSecretor;}
		}
		private CodeStage.AntiCheat.ObscuredTypes.ObscuredULong ulEncrypedJade;
		public ulong Jades{
			get{return ulEncrypedJade ^ ulongSecretor;}
		}
		private CodeStage.AntiCheat.ObscuredTypes.ObscuredULong ulEncrypedCup;
		public ulong Cups{
			get{return ulEncrypedCup ^ ulongSecretor;}
		}
	}
}
