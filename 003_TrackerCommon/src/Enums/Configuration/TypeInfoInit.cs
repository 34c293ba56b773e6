/*
 * Kinds of startup data; AppInitInfo.Data pairs one with its string.
 */
namespace Tracker.Common.Enums.Configuration
{
	public enum TypeInfoInit
	{
		Null = 0,
		AlertId = 1
	}
}
