/*
 * Signatures for a parameterless work item and a request handler returning reply bytes.
 */
namespace BelneVel.DiscoveryService.Implementation
{
	internal delegate void ProcessAsync();

	internal delegate byte[] ProcessRequest(Request req);
}
