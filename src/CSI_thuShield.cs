using UnityEngine;

/// <summary>
/// Thunder shield of the thunder skill: strikes textCount times, 0.72 s apart, each strike killing
/// every enemy on screen; then ends the thundering state and removes itself.
/// </summary>
public class CSI_thuShield : MonoBehaviour {
	DictionarySkillTime skillType;
	int iStrikeLeft;
	float fWait;

	public void InitThuShield(DictionarySkillTime _skillType, int textCount) {
		skillType = _skillType;
		iStrikeLeft = textCount;
		fWait = 0.72f;
	}

	void Update() {
		CSNinja.singleNinja.AddSkillTime(skillType, CSNinja.adjustDeltaTime);
		fWait -= CSNinja.adjustDeltaTime;
		if (fWait > 0f) return;
		if (iStrikeLeft > 0) {
			iStrikeLeft--;
			fWait = 0.72f;
			CSEnemy.KillOnScreen(e => true, 3);
			return;
		}
		CSNinja.singleNinja.isThundering = false;
		CSNinja.singleNinja.NinjaColider.radius = 5f;
		Destroy(gameObject);
	}
}
