// Stands in for CRI Middleware's SiliconStudio.CRIMiddleware: src only imports the namespace.
namespace SiliconStudio.CRIMiddleware
{
	internal static class CriMiddleware
	{
	}
}
