// Stand-in for Unity's obsolete WWW download class: http(s) URLs are fetched with a real GET through
// HttpClient, file:// URLs are read from disk. Unity itself is not on these machines.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        private static readonly HttpClient client = new HttpClient();
        private readonly Task<byte[]> download;

        /// <summary>Starts downloading the URL; yield the WWW to wait until it is done.</summary>
        public WWW(string url)
        {
            // On the thread pool, so the download never waits for the thread that runs the frames.
            download = Task.Run(() => Fetch(url));
        }

        public bool isDone => download.IsCompleted;

        public override bool keepWaiting => !isDone;

        /// <summary>Why the download failed; null while it runs and after a success.</summary>
        public string error => download.IsFaulted ? download.Exception.GetBaseException().Message : null;

        /// <summary>The downloaded text (UTF-8, byte order mark dropped); empty until done or on failure.</summary>
        public string text
        {
            get
            {
                if (!download.IsCompletedSuccessfully) return "";
                using (var reader = new StreamReader(new MemoryStream(download.Result), Encoding.UTF8, true))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        /// <summary>Replaces the texture's contents with the downloaded PNG or JPG image.</summary>
        public void LoadImageIntoTexture(Texture2D texture)
        {
            if (download.IsCompletedSuccessfully) texture.LoadImage(download.Result);
        }

        private static async Task<byte[]> Fetch(string url)
        {
            var uri = new Uri(url);
            if (uri.IsFile) return await File.ReadAllBytesAsync(uri.LocalPath);
            if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps) throw new NotSupportedException("Unsupported protocol " + uri.Scheme);
            using (HttpResponseMessage response = await client.GetAsync(uri))
            {
                if (!response.IsSuccessStatusCode) throw new HttpRequestException((int)response.StatusCode + " " + response.ReasonPhrase);
                return await response.Content.ReadAsByteArrayAsync();
            }
        }
    }
}
