/*
 * An image reference: its Guid and its position via Order.
 */
using System;

namespace TorneVex.Models.Api
{
	public class UserApiImage : IUserApiImage
	{
		public Guid ID { get; set; }
		public int Order { get; set; } 
	}
}
