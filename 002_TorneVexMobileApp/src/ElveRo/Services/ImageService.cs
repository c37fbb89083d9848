/*
 * Fetches image bytes by id and caches them in a process-wide static dictionary. Failed fetches
 * are retried after a delay.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElveRo.Services
{
    public static class ImageService
    {
        public static Dictionary<Guid, byte[]> Images = new Dictionary<Guid, byte[]>();
        static Dictionary<Guid, int> RetryCount = new Dictionary<Guid, int>();
        public static async Task<byte[]> GetImageData(Guid imageId)
        {
            if (Images.ContainsKey(imageId))
                return Images[imageId];

            // Reached only on a cache miss. Each success replaces the cached bytes and resets the
            // retry counter.
            var res = await MobileClient.GetImage(imageId);

            if (res.OK)
            {
                // If Content or its data throws here, control falls through to the retry path.
                try
                {
                    Images[imageId] = res.Content.ImageData;
                    RetryCount[imageId] = 0;
                    return Images[imageId];
                }
                catch
                {

                }
            }

            var retryCount = RetryCount.ContainsKey(imageId) ? RetryCount[imageId] : 0;
            // The counter persists across calls and is reset only on success. A failure moves it
            // 0→1→2→3, giving four attempts, then an empty array comes back. Later calls for that
            // id then get a single attempt.
            if (retryCount < 3)
            {
                RetryCount[imageId] = retryCount + 1;
                await Task.Delay(500);
                return await GetImageData(imageId);
            }
            return new byte[] { };

        }
    }
}
