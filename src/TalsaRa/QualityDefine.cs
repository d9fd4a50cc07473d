/*
 * Quality levels from LOW to HIGH, plus a device type list.
 */
namespace TalsaRa {
	public enum Quality {
		LOW = 0,
		MEDIUM,
		HIGH,
	}

	public enum QualityMaxDeviceType {
		NONE = 0,
		IPHONE_5,
	}
}
