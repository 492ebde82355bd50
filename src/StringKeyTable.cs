/// <summary>
/// Holds a static array of thirteen strings, each the result of a StringLookup.db call, filled when
/// the class is first used.
/// </summary>
public sealed class StringKeyTable
{
	public StringKeyTable()
	{
	}
	public static string[] StringKeys = new string[] {
		StringLookup.db(-1592516106),
		StringLookup.db(-1592516129),
		StringLookup.db(-1592516290),
		StringLookup.db(-1592516339),
		StringLookup.db(-1592516331),
		StringLookup.db(-1592516225),
		StringLookup.db(-1592516274),
		StringLookup.db(-1592516286),
		StringLookup.db(-1592516440),
		StringLookup.db(-1592516422),
		StringLookup.db(-1592516470),
		StringLookup.db(-1592516456),
		StringLookup.db(-1592516372)
	};
}
