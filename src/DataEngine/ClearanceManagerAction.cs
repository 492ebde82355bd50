/*
 * Names two actions as enum values: Save is 0 and Select is 1.
 */
namespace DataEngine
{
	public enum ClearanceManagerAction
	{
		Save,
		Select
	}
}
