/*
 * Downloads images by id through MobileClient and caches them in memory as ImageSource records,
 * with at most ten downloads running at once. A cache hit returns at once. A miss waits for a
 * semaphore slot, fetches the image, stores the record and evicts the least recently read record
 * when the cache grows past its limit. Exceptions during a fetch are counted per id and retried a
 * limited number of times; other failures return null.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace TorneVex.MobileApp.Services
{
    using System.IO;
    using System.Threading;
    using ElveRo;
    using static ElveRo.MobileClient;

    public static class ImageService
    {
        public class ImageRecord
        {
            ImageSource _Source { get; set; }
            public ImageSource Source
            {
                get
                {
                    // Reading Source marks the record as used now, so eviction treats every read
                    // as recent use, not just the load.
                    LastUsed = DateTime.Now;
                    return _Source;
                }
                set => _Source = value;
            }
            public DateTime LastUsed { get; set; } = DateTime.Now;
            public ImageRecord(ImageSource source)
            {
                Source = source;
            }
        }

        /// <summary>
        /// Eviction runs only after an add pushes the count above this limit, and it removes a
        /// single record: for example, 201 entries drop back to 200.
        /// </summary>
        private const int MaxRecords = 200;

        static SemaphoreSlim semGetImage = new SemaphoreSlim(10);
        /// <summary>
        /// Loads finish on several threads at once, so the cache is a concurrent one; the check and
        /// add across awaits can still download the same id twice.
        /// </summary>
        public static ConcurrentDictionary<Guid, ImageRecord> Images = new ConcurrentDictionary<Guid, ImageRecord>();

        static ConcurrentDictionary<Guid, int> RetryCount = new ConcurrentDictionary<Guid, int>();

        internal static async Task<ImageSource> GetImage(Guid imageId)
        {
            if (Images.ContainsKey(imageId))
            {
                return Images[imageId].Source;
            }

            var retry = false;
            // Waits up to ten seconds for a slot; on timeout nothing is fetched or retried and
            // null is returned.
            if (await semGetImage.WaitAsync(10000))
            {
                try
                {
                    var response = await MobileClient.GetImage(imageId);
                    if (response.OK && response.Content.ImageData != null)
                    {
                        // The factory opens a new MemoryStream over the same byte array on each
                        // call, so the source can be read more than once.
                        Images[imageId] = new ImageService.ImageRecord(ImageSource.FromStream(() => new MemoryStream(response.Content.ImageData)));
                        // A success resets the id's failure count, so the id gets a fresh set of
                        // retries after any later failure.
                        RetryCount[imageId] = 0;

                        if (Images.Count > MaxRecords)
                        {
                            Images.TryRemove(Images.OrderBy(m => m.Value.LastUsed).FirstOrDefault().Key, out _);
                        }

                        return Images[imageId].Source;
                    }
                }
                catch (Exception e)
                {
                    // Only thrown exceptions reach this block; a non-OK response or missing data
                    // falls through to null without a retry. Counts go 1, 2, 3, so one call chain
                    // makes at most four attempts. Once an id's count is 3, later failures return
                    // null until a success resets it.
                    var retries = RetryCount.ContainsKey(imageId) ? RetryCount[imageId] : 0;
                    if (retries < 3)
                    {
                        RetryCount[imageId] = retries + 1;
                        retry = true;
                    }
                }
                finally
                {
                    semGetImage.Release();
                }
            }
            // Retries after giving its slot back, so failing loads don't tie up the slots.
            if (retry)
                return await GetImage(imageId);

            return null;
        }
    }
}
