// Stand-in for the program's hidden string table, which these sources do not hold. It decodes
// nothing and holds no text for any id: it gives back the id's decimal digits, so that every
// caller runs.
using System.Globalization;

internal static class ResourceLookup
{
	public static string GetString(int id)
	{
		return id.ToString(CultureInfo.InvariantCulture);
	}
}
