/*
 * Converts command bytes to and from comma-separated hex or decimal text, and carries one command
 * with its description and protocol flag under an instruction ID.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GenericSaveForm;

namespace DataEngine
{
	[Serializable]
	public class CommandContainer : ICommonItem
	{
		public string Description = System.String.Empty;
		public Byte[] Command;
		public bool IsCCtalk;
		private long _ItemID = 0;

		public CommandContainer()
		{
		}
		public static Random rand = new Random();
		public static int GetRand()
		{
			return rand.Next();
		}
		public static Byte[] ConvertStringToBytes( bool Hex, string comd )
		{
			if ( string.IsNullOrEmpty( comd ) )
			{
				return null;
			}
			// Spaces are stripped and empty fields are skipped, so "0A, FF,," in hex mode yields
			// {10, 255}. A field that is not a valid byte makes byte.Parse throw.
			comd = comd.Replace( " ", "" );
			var azs = comd.Split( ',' );
			var lst_bytes = new List<byte>();
			foreach ( var az in azs )
			{
				if ( string.IsNullOrEmpty( az ) ) continue;
				if ( Hex == true )
				{
					var res = byte.Parse( az, NumberStyles.HexNumber, CultureInfo.InvariantCulture );
					lst_bytes.Add( res );
				}
				else
				{
					var res = byte.Parse( az );
					lst_bytes.Add( res );

				}
			}
			return lst_bytes.ToArray();
		}
		public static string ConvertBytesToString( Byte[] barr, bool Hex )
		{
			string ret = null;
			foreach ( var ba in barr )
			{
				string szet = null;
				if ( Hex == true )
				{
					szet = ba.ToString( "X2" );
				}
				else
				{
					szet = ba.ToString();
				}
				ret = ret + szet + ",";
			}
			if ( ret != null )
			{
				// Each byte appends a comma, and the trailing one is cut here. An empty array
				// leaves ret null, so null is returned.
				ret = ret.Substring( 0, ret.Length - 1 ); //Mindig cvesszó lesz a végén
			}
			return ret;
		}
		public long InstructionId
		{
			get { return _ItemID; }
			set { _ItemID = value; }
		}
	}
}
