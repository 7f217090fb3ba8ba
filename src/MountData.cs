/// <summary>
/// Plain holder for one mount's string id and its locked and selected flags.
/// </summary>
public class MountData {
	public string id = "1";
	public bool locked = true;
	public bool selected = true;

	public MountData(string id, bool locked, bool selected) {
		this.id = id;
		this.locked = locked;
		this.selected = selected;
	}
}
