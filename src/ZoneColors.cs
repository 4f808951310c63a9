/*
 * Maps each zone type to the tint used to show it. Residential, business and service each get
 * their own color. Bank, power, airport and port share one dark gray, 64/255 in every channel.
 */
using UnityEngine;

public static class ZoneColors
{
	public static Color Residential	= new Color (124f/255f, 191f/255f, 077f/255f);
	public static Color Business	= new Color (040f/255f, 131f/255f, 191f/255f);
	public static Color Service		= new Color (191f/255f, 175f/255f, 000f/255f);

	public static Color Bank		= new Color (64/255f, 64/255f, 64/255f);
	public static Color Power		= new Color (64/255f, 64/255f, 64/255f);
	public static Color Airport		= new Color (64/255f, 64/255f, 64/255f);
	public static Color Port		= new Color (64/255f, 64/255f, 64/255f);

	public static Color TypeColor (ZoneType z)
	{
		switch (z)
		{
			case ZoneType.Residential :	return Residential;
			case ZoneType.Business    :	return Business;
			case ZoneType.Service     :	return Service;
			case ZoneType.Bank        :	return Bank;
			case ZoneType.Power       :	return Power;
			case ZoneType.Airport     :	return Airport;
			case ZoneType.Port        :	return Port;
		}

		// Any zone type not in the switch falls through to black.
		return Color.black;
	}
}
