/*
 * Holds each level-data list as a count field paired with a string array, and reads them through
 * accessors guarded by that count. Groups, levels, and normal, speed, arena and tutorial games
 * follow the same pattern. Any index outside 0 to count-1 returns an empty string instead of
 * throwing. Arena difficulty entries are parsed on request into arena game index lists. The count
 * fields are what the guards trust, so each must not exceed its array's length.
 */
using UnityEngine;

public partial class CSLevelData
{
	int _group_count;
	string[] _groups;

	int _level_count;
	string[] _levels;

	int _normal_game_count;
	string[] _normal_games;

	int _speed_game_count;
	string[] _speed_games;

	int _arena_game_count;
	string[] _arena_games;

	int _arena_difficulty_count;
	string[] _arena_difficulties;

	int _tutorial_game_count;
	string[] _tutorial_games;

	public static CSLevelData Instance
	{
		get
		{
			return _instance;
		}
	}

	public int GroupCount
	{
		get
		{
			return _group_count;
		}
	}

	public string GetGroup( int _index )
	{
		// The guard checks the stored count, not _groups.Length, so reads stay inside the array
		// only while the count is no larger than the array.
		if ( _index < 0 || _index >= _group_count ) return string.Empty;
		return _groups[ _index ];
	}

	public int LevelCount
	{
		get
		{
			return _level_count;
		}
	}

	public string GetLevel( int _index )
	{
		if ( _index < 0 || _index >= _level_count ) return string.Empty;
		return _levels[ _index ];
	}

	public int NormalGameCount
	{
		get
		{
			return _normal_game_count;
		}
	}

	public string GetNormalGame( int _index )
	{
		if ( _index < 0 || _index >= _normal_game_count ) return string.Empty;
		return _normal_games[ _index ];
	}

	public int SpeedGameCount
	{
		get
		{
			return _speed_game_count;
		}
	}
	
	public string GetSpeedGame( int _index )
	{
		if ( _index < 0 || _index >= _speed_game_count ) return string.Empty;
		return _speed_games[ _index ];
	}

	public int ArenaGameCount
	{
		get
		{
			return _arena_game_count;
		}
	}
	
	public string GetArenaGame( int _index )
	{
		if ( _index < 0 || _index >= _arena_game_count ) return string.Empty;
		return _arena_games[ _index ];
	}

	/// <summary>
	/// Finds the entry that begins with the difficulty and '@', then turns the comma list after it
	/// into ints. Difficulty 2 with entry "2@3,5,x" gives {3, 5, -1}.
	/// </summary>
	public int[] GetArenaGamesByDifficulty( int _difficulty )
	{
		string _match_head = _difficulty.ToString();
		string _match_tail = string.Empty;
		for ( int i = 0 ; i < _arena_difficulty_count ; ++ i )
		{
			string _tail = _arena_difficulties[ i ];
			// The match must sit at position 0. For difficulty 2, "12@..." contains "2@" at index
			// 1 and is skipped, so only an exact leading number matches.
			int _find = _tail.IndexOf( _match_head + '@' );
			if ( _find == 0 )
			{
				_match_tail = _tail.Substring( _match_head.Length + 1 );
				break;
			}
		}
		// Null means either no entry matched or the matched entry had nothing after '@'.
		if ( string.IsNullOrEmpty( _match_tail ) ) return null;
		string[] _texts = _match_tail.Split( ',' );
		int[] _games = new int[ _texts.Length ];
		for ( int _index = 0 ; _index < _texts.Length ; ++ _index )
		{
			if ( ! int.TryParse( _texts[ _index ], out _games[ _index ] ) )
			{
				// Unparsable items become -1 rather than being dropped, so the array length always
				// equals the number of comma-separated items.
				_games[ _index ] = -1;
			}
		}
		return _games;
	}

	public int TutorialGameCount
	{
		get
		{
			return _tutorial_game_count;
		}
	}
	
	public string GetTutorialGame( int _index )
	{
		if ( _index < 0 || _index >= _tutorial_game_count ) return string.Empty;
		return _tutorial_games[ _index ];
	}
}
