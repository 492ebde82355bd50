/*
 * Stores a labelled command as one text line in the form description%hex bytes, which Parse
 * reverses. For example, "Reset%0A,FF" gives bytes 10 and 255. Hex only changes how ToString shows
 * the bytes.
 */
using System;

namespace DataEngine
{
	public class ComboItem
	{
		public string Descr;
		public Byte[] Command;
		public bool Hex;

		public static ComboItem Parse( string str )
		{
			var ret = new ComboItem();
			var azs = str.Split( '%' );
			ret.Descr = azs[0];
			ret.Command = CommandContainer.ConvertStringToBytes( true, azs[1] );
			return ret;
		}
		public string ToLine()
		{
			return Descr + "%" + CommandContainer.ConvertBytesToString( Command, true );
		}
		public override string ToString()
		{

			var dataStr = CommandContainer.ConvertBytesToString( Command, Hex );
			return this.Descr + "= [" + dataStr;
		}
	}
}
