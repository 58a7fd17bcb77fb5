/*
 * Layer masks: each value is 1 shifted by the built-in layer's number.
 */
namespace ObveZa.Basic.Tag {
	//.. レイヤーのビットマスク
	public enum UserLayer {
		Default = 1 << 0,
		TransparentFX = 1 << 1,
		IgnoreRaycast = 1 << 2,
		Water = 1 << 4,
	}
}
