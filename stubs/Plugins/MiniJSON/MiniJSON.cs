// Stands in for MiniJSON: src only imports the namespace (`using MiniJSON;`), so only the namespace is needed.
namespace MiniJSON
{
	internal static class Json
	{
	}
}
