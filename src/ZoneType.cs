/// <summary>
/// Zone of a lot. Saves and prefabs store it as an int, so the order must not change.
/// </summary>
public enum ZoneType
{
	None,
	Residential,
	Business,
	Service,
	Construction,
	Bank,
	Power,
	Airport,
	Port,
	Cityhall,
	Parking
}
