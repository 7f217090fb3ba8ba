using UnityEngine;

/// <summary>
/// Ice sword skill: hands the ninja to the IceBladeController on the same object (which raises the
/// ice blades) and ends after the skill time. A weapon-triggered sword empties the skill bar on end.
/// </summary>
public class CSIceSword : MonoBehaviour {
	bool isWeaponTrigger;
	float fTime;

	public void InitIceBlae(bool _isWeaponTrigger, float _time, bool _isFiveYuanJian) {
		isWeaponTrigger = _isWeaponTrigger;
		fTime = _time;
		IceBladeController c = GetComponent<IceBladeController>();
		c.TrNinja = CSNinja.singleNinja.transform;
		c.SkillTime = _time;
		if (_isFiveYuanJian) {
			c.IceBladeNum *= 2;
		}
	}

	void Update() {
		CSNinja.singleNinja.AddSkillTime(isWeaponTrigger ? DictionarySkillTime.BingJian : DictionarySkillTime.Water, CSNinja.adjustDeltaTime);
		fTime -= CSNinja.adjustDeltaTime;
		if (fTime <= 0f) {
			Destroy(gameObject);
		}
	}

	void OnDestroy() {
		if (isWeaponTrigger && CSNinja.singleNinja != null) {
			CSNinja.singleNinja.skillUpgrade.currentTime = 0.1f;
		}
	}
}
