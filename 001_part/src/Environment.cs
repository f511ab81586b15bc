using UnityEngine;

// The device family, told by screen resolution; the map's zoom and focus are tuned per family.
public class Environment
{
	public enum DeviceType
	{
		OTHER, IPHONE3G, IPhone = IPHONE3G, IPHONE4, IPhone4 = IPHONE4, IPHONE5, IPhone5 = IPHONE5,
		IPAD2, IPad = IPAD2, NEWIPAD, NewIPad = NEWIPAD
	}

	public static DeviceType currentDeviceType
	{
		get
		{
			int w = Mathf.Max(Screen.width, Screen.height), h = Mathf.Min(Screen.width, Screen.height);
			if (w == 480 && h == 320) return DeviceType.IPHONE3G;
			if (w == 960 && h == 640) return DeviceType.IPHONE4;
			if (w == 1136 && h == 640) return DeviceType.IPHONE5;
			if (w == 1024 && h == 768) return DeviceType.IPAD2;
			if (w == 2048 && h == 1536) return DeviceType.NEWIPAD;
			return DeviceType.OTHER;
		}
	}
}
