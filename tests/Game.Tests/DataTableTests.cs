/*
 * Weapon 501 evolves into 502, whose previous weapon is 501, while 501's previous is 0; 501's
 * skill and addition entry 5 load from the shipped tables.
 */
using Xunit;

[Collection("engine")]
public class DataTableTests {
	[Fact]
	public void BanDataManagerLoadsTheShippedTablesAndFollowsTheEvolveChain() {
		BanDataManager data = BanDataManager.Instance;

		WeaponLocalizationWrapper katana = data.GetWeapon(501);
		Assert.Equal(502u, katana.TargetWeaponID);
		Assert.Equal(501, data.GetPrivousWeapon(502));
		Assert.Equal(0, data.GetPrivousWeapon(501));
		Assert.NotNull(data.GetWeaponPropertyAddition(5));
		Assert.NotNull(data.GetSkill((int)katana.SkillID));
	}
}
