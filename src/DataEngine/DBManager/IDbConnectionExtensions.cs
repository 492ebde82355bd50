using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace DataEngine.DBManager
{
	public static class IDbConnectionExtensions
	{
		public static List<string> GetColumnNames( this IDbConnection db, string tableName )
		{
			var columns = new List<string>();
			using ( var cmd = db.CreateCommand() )
			{
				// The name is wrapped in double quotes and embedded quotes are doubled, so my"tab
				// becomes "my""tab".
				var quotedName = "\"" + ( tableName ?? string.Empty ).Replace( "\"", "\"\"" ) + "\"";
				cmd.CommandText = string.Format( @" PRAGMA table_info({0});", quotedName );
				var reader = cmd.ExecuteReader();
				while ( reader.Read() )
				{
					var ordinal = reader.GetOrdinal( "name" );
					columns.Add( reader.GetString( ordinal ) );
				}
				reader.Close();
			}
			return columns;
		}
	}
}
