using System.IO;
using System.Linq;

public partial class CSLevelData
{
	/// <summary>
	/// Reads LevelData.txt from the data folder: "kind=value" lines, the kinds being group, level,
	/// normal, speed, arena, arena_difficulty and tutorial, each kept in file order.
	/// </summary>
	public CSLevelData()
	{
		ILookup<string, string> entries = File.ReadAllLines( Path.Combine( MobileClient.SystemEnv.GetInstance().DataPath, "LevelData.txt" ) )
			.Where( line => line.IndexOf( '=' ) > 0 && ! line.StartsWith( "#" ) )
			.ToLookup( line => line.Substring( 0, line.IndexOf( '=' ) ).Trim(), line => line.Substring( line.IndexOf( '=' ) + 1 ).Trim() );
		_group_count = ( _groups = entries[ "group" ].ToArray() ).Length;
		_level_count = ( _levels = entries[ "level" ].ToArray() ).Length;
		_normal_game_count = ( _normal_games = entries[ "normal" ].ToArray() ).Length;
		_speed_game_count = ( _speed_games = entries[ "speed" ].ToArray() ).Length;
		_arena_game_count = ( _arena_games = entries[ "arena" ].ToArray() ).Length;
		_arena_difficulty_count = ( _arena_difficulties = entries[ "arena_difficulty" ].ToArray() ).Length;
		_tutorial_game_count = ( _tutorial_games = entries[ "tutorial" ].ToArray() ).Length;
		_instance = this;
	}
}
