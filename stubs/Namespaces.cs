// Stand-in for outside namespaces that the game's files only name in `using` lines (BLUE.LEGO.API,
// BLUE.LEGO.Standards.Authentication.LUF, muse.testUtils, mivadorUtils): nothing from them is used.
// C# rejects `using X;` unless X holds a type, so each gets an internal placeholder type, used by nothing.

namespace BLUE.LEGO.API
{
	internal static class UsingPlaceholder { }
}

namespace BLUE.LEGO.Standards.Authentication.LUF
{
	internal static class UsingPlaceholder { }
}

namespace muse.testUtils
{
	internal static class UsingPlaceholder { }
}

namespace mivadorUtils
{
	internal static class UsingPlaceholder { }
}
