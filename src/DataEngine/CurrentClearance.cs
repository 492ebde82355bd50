/*
 * A table row that references one Clearance and is deleted or re-keyed along with it by cascade.
 */
using ServiceStack.DataAnnotations;

namespace DataEngine
{
	public class CurrentClearance
	{
		[AutoIncrement]
		public int Id { get; set; }
		[ForeignKey( typeof( Clearance ), OnDelete = "CASCADE", OnUpdate = "CASCADE" )]
		public int ClearanceId { get; set; }
	}
}
