/// <summary>
/// Texts of the weapon screens, read from the BanString table by id.
/// </summary>
public class BanStringController {
	private static BanStringController _Instance;
	public static BanStringController Instance {
		get {
			if(_Instance == null)
				_Instance = new BanStringController();
			return _Instance;
		}
	}

	public string GetString(int id) {
		return BanDataManager.Instance.GetString(id);
	}
}
