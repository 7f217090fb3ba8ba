/*
 * A list cell that displays one MountData. On refresh it looks up the head sprite by the data's id
 * and switches the two marker images. A click parses the id as an integer and asks the scene's
 * MountUIController to show that mount.
 */
using UnityEngine;
using UnityEngine.UI;

public class MountCell : UICell<MountCell, MountData> {
	
	public uGUISpriteLibrary dragonHeads;
	public Image dragonHead;
	
	public Image locked;
	public Image unlocked;
	
	protected override void _Refresh() {
		base._Refresh();
		if(Data != null) {
			if(dragonHead != null && dragonHeads != null) {
				dragonHead.sprite = dragonHeads.GetSpriteByID(Data.id);
			}
			
			if(locked != null && unlocked != null) {
				if(Data.locked) {
					locked.gameObject.SetActive(true);
				} else {
					locked.gameObject.SetActive(false);
				}
				
				// The unlocked image follows Data.selected and is set independently of
				// Data.locked.
				if(Data.selected) {
					unlocked.gameObject.SetActive(true);
				} else {
					unlocked.gameObject.SetActive(false);
				}
			}
		}
	}
	
	public void ClickDragon() {
		if(MountUIController.SceneInstance != null) {
			int mountIndex = 0;
			// Ids that do not parse as integers are ignored.
			if(int.TryParse(Data.id, out mountIndex)) {
				MountUIController.SceneInstance.ShowDragon(mountIndex, true);
			}
		}
	}
}
