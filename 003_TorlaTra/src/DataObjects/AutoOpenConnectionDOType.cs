/*
 * Plain holder pairing a user ID with a connection GUID.
 */
namespace TorlaTra.DataObjects
{
	internal class AutoOpenConnectionDOType
	{
		public AutoOpenConnectionDOType()
		{
		}
		
		public string UserID;
		public string ConnectionGuid;
	}
}
