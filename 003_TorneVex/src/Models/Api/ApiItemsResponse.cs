/*
 * A batch of user items, deserialized through UserApiItemConverter, plus a MoreToLoad flag.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using TorneVex.Types.Utils;

namespace TorneVex.Models.Api
{
	public class ApiItemsResponse
	{
		[JsonConverter(typeof(UserApiItemConverter))]
		public IEnumerable<IUserApiUserItem> Items;
		public bool MoreToLoad;
	}
}
