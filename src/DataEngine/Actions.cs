/*
 * Lists the job states that ProgressProc turns into wait-dialog messages.
 */
namespace DataEngine
{
	public enum Actions
	{
		running,
		canceled,
		complete,
		fileNotFound
	}
}
