/*
 * Asks the server to invalidate one cache element by posting it inside a small wrapper body.
 */
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.Server.ApiWrapper
{
	/// <summary>
	/// Request body: the element to invalidate is sent under the ElementToInvalidate property name.
	/// </summary>
	public class InvalidateServerCacheEntity
	{
		public RemoteDesktopManager.ServerCacheElement ElementToInvalidate { get; set; }
	}

	public partial class RDMSWebClient
	{
		public SaveInfoEntity InvalidateCacheElement(RemoteDesktopManager.ServerCacheElement elements)
		{
			return this.PostRequest<InvalidateServerCacheEntity>("/cache/invalidate-element", new InvalidateServerCacheEntity() { ElementToInvalidate = elements });
		}
	}
}
