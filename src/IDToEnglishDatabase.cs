/*
 * Fixed, process-wide lookup tables that turn integer IDs into English names, one dictionary per
 * kind of ID. All four are public static fields built by collection initializers on first use of
 * the class. Any code can read them without an instance, and any code can also change them.
 */
using System.Collections.Generic;

/// <summary>
/// Keys inside each initializer must be unique. The initializer calls Add, which throws
/// ArgumentException on a duplicate, and that surfaces as a TypeInitializationException the first
/// time the class is touched.
/// </summary>
public class IDToEnglishDatabase
{
	/// <summary>
	/// Keys run 0 through 8 with no gaps. Reading any other key with the indexer throws
	/// KeyNotFoundException, while TryGetValue returns false instead.
	/// </summary>
	public static Dictionary<int, string> ninjas = new Dictionary<int, string> {
		{ 0, "Shadow" },
		{ 1, "Clucky" },
		{ 2, "Steel" },
		{ 3, "Ari" },
		{ 4, "Wukong" },
		{ 5, "Ghost" },
		{ 6, "Shock" },
		{ 7, "Yuxue" },
		{ 8, "Steve Aoki" },
	};

	/// <summary>
	/// Only four keys: 0, 3, 6 and 8. Each of them is also a key of ninjas, and the other ninjas
	/// keys have no entry here.
	/// </summary>
	public static Dictionary<int, string> ninjaSkins = new Dictionary<int, string> {
		{0,"Shadowflame"},
		{3,"Kitari"},
		{6,"Awe"},
		{8,"Super Steve"},
	};

	/// <summary>
	/// Keys run 0 through 11 in order. The entry for 11 is spread over several lines but is an
	/// ordinary key-value pair.
	/// </summary>
	public static Dictionary<int, string> titles = new Dictionary<int, string> {
		{0,"Unproven"},
		{1,"Student"},
		{2,"Initiate"},
		{3,"Generalist"},
		{4,"Scout"},
		{5,"Vanguard"},
		{6,"Specialist"},
		{7,"Instructor"},
		{8,"Leader"},
		{9,"Elite"},
		{10,"King"},{
		11,"LiuDaoXianRen"
		}
	};

	/// <summary>
	/// Keys fall in bands: 1–4, 101–110, 201–205, 301–302, 401–405, 501–591, 1001–1002 and
	/// 1101–1104. They are listed out of numeric order, which does not affect lookup. The 500 band
	/// skips 535–537, 561–562 and 577–578. In that band, a name ending in +1 or +2 has its own ID
	/// apart from its base name, as 504 and 541 show.
	/// </summary>
	public static Dictionary<int, string> database = new Dictionary<int, string> {
		{1, "Jade"},
		{2, "Silver"},
		{3, "Honor"},
		{4, "Goldfish"},
		{101, "Charge"},
		{102, "Scroll of Decoy"},
		{103, "Thunder Orb"},
		{104, "Fire Orb"},
		{105, "Wind Orb"},
		{106, "Phoenix Feather"},
		{107, "Water Orb"},
		{108, "Silver Key"},
		{109, "Gold Key"},
		{110, "Wind Sash"},
		{201, "Hammer"},
		{202, "Wind Hammer"},
		{203, "Thunder Hammer"},
		{204, "Fire Hammer"},
		{205, "Water Hammer"},
		{1001, "Leg of Lamb"},
		{1002, "Milk"},
		{1101, "Soul Stone"},
		{1102, "Fire Stone"},
		{1103, "Water Bell"},
		{1104, "Wind Feather"},
		{301, "Bamboo Shadow"},
		{302, "Maple Sunset"},
		{401, "Pendragon"},
		{402, "Celadon"},
		{403, "Tiny"},
		{404, "Phoenix"},
		{405, "Fang"},
		{501, "Katana"},
		{502, "Ninja Blade"},
		{503, "Odachi"},
		{504, "Muramasa"},
		{505, "Snow Sword"},
		{506, "Ice Sword"},
		{507, "Glacius"},
		{508, "Frosthorn"},
		{509, "Fire Sword"},
		{510, "Flame Sword"},
		{511, "Molten Fury"},
		{512, "Flametongue"},
		{513, "Spark Sword"},
		{514, "Bolt Sword"},
		{515, "Storm Sword"},
		{516, "Arclight"},
		{517, "Deepstar"},
		{518, "Nebulus"},
		{519, "Galaxion"},
		{520, "Magic Brush"},
		{521, "Arcane Brush"},
		{522, "Ancient Brush"},
		{523, "Halo Blade"},
		{524, "Divine Blade"},
		{525, "Angelis"},
		{526, "Pitch Black"},
		{527, "Nightshade"},
		{528, "Shadowfang"},
		{529, "NinFone"},
		{530, "NinFone 3G"},
		{531, "NinFone 8S"},
		{532, "Ember Sword"},
		{533, "Darkflame"},
		{534, "Demonflame"},
		{538, "Revenant"},
		{539, "Widowmaker"},
		{540, "Gravemaker"},
		{541, "Muramasa +1"},
		{542, "Muramasa +2"},
		{543, "Frosthorn +1"},
		{544, "Frosthorn +2"},
		{545, "Flametongue +1"},
		{546, "Flametongue +2"},
		{547, "Arclight +1"},
		{548, "Arclight +2"},
		{549, "Nebulus +1"},
		{550, "Nebulus +2"},
		{551, "Arcane Brush +1"},
		{552, "Arcane Brush +2"},
		{553, "Divine Blade +1"},
		{554, "Divine Blade +2"},
		{555, "Nightshade +1"},
		{556, "Nightshade +2"},
		{557, "NinFone 3G +1"},
		{558, "NinFone 3G +2"},
		{559, "Darkflame +1"},
		{560, "Darkflame +2"},
		{563, "Widowmaker +1"},
		{564, "Widowmaker +2"},
		{565, "Galaxion +1"},
		{566, "Galaxion +2"},
		{567, "Ancient Brush +1"},
		{568, "Ancient Brush +2"},
		{569, "Angelis +1"},
		{570, "Angelis +2"},
		{571, "Shadowfang +1"},
		{572, "Shadowfang +2"},
		{573, "NinFone 8S +1"},
		{574, "NinFone 8S +2"},
		{575, "Demonflame +1"},
		{576, "Demonflame +2"},
		{579, "Gravemaker +1"},
		{580, "Gravemaker +2"},
		{581, "Ice Breaker"},
		{582, "Below Zero"},
		{583, "Below Zero +1"},
		{584, "Below Zero +2"},
		{585, "Absolute Zero"},
		{586, "Absolute Zero +1"},
		{587, "Absolute Zero +2"},
		{588, "Mystic Sword"},
		{589, "Aoki Blade"},
		{590, "Aoki Blade +1"},
		{591, "Aoki Blade +2"},
	};
}
