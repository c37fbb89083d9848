/*
 * Declares an asynchronous store for items of any type T, looked up and deleted by string id; each
 * write returns a success flag.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TorneVex.MobileApp.Services
{
	public interface IDataStore<T>
	{
		Task<bool> AddItemAsync(T item);
		Task<bool> UpdateItemAsync(T item);
		Task<bool> DeleteItemAsync(string id);
		Task<T> GetItemAsync(string id);
		Task<IEnumerable<T>> GetItemsAsync(bool forceRefresh = false);
	}
}
