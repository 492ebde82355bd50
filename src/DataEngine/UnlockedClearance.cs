using System;

namespace DataEngine
{
	public class UnlockedClearance
	{
		[ServiceStack.DataAnnotations.AutoIncrementAttribute]
		public int Id { get; set; }

		/// <summary>
		/// Indexed foreign key to Clearance. Deleting or changing a clearance's key cascades to
		/// these rows.
		/// </summary>
		[ServiceStack.DataAnnotations.IndexAttribute]
		[ServiceStack.DataAnnotations.ForeignKeyAttribute(typeof(Clearance), OnDelete = "CASCADE", OnUpdate = "CASCADE")]
		public int ClearanceId { get; set; }

		public DateTime Date { get; set; }

		public bool Locked { get; set; }
	}
}
