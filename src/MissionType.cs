/// <summary>
/// What a mission counts; None means no active mission.
/// </summary>
public enum MissionType
{
	None,
	HaveNumCars,
	HaveNumPlanes,
	HaveNumBoats,
	HaveNumFabs,
	BuildLvlBank,
	BuildLvlLot,
	BuildLvlPower,
	PopulationReached,
	CarBonusesCollected,
	PlaneBonusesCollected,
	BoatBonusesCollected,
	BuildingsConstructed,
	BuyLand
}
