// Store tabs; Jade, Silver and Energy keep the tab numbers of the purchase views (0, 1, 2).
public enum StoreType {
	Jade,
	Silver,
	Energy,
	Chest,
	Lottery
}
