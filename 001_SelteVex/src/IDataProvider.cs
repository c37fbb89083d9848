/*
 * Asynchronous contract for loading every T, or querying them by optional id and args.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SelteVex {
    public interface IDataProvider<T> {
        Task<IEnumerable<T>> Load();
        /// <summary>
        /// Both parameters default to null, so Query() can be called with no arguments.
        /// </summary>
        Task<IEnumerable<T>> Query(string id = null, object args = null);
    }

}
