using UnityEngine;

/// <summary>Blade standing on the road. Height (1 to 3) sets where an impaled ninja hangs; theBlade holds the PackedSprite.</summary>
public class CSEnemy_Blade : CSEnemy {
	public int Height = 1;
	public GameObject theBlade;
}
