using System.Collections.Generic;

namespace System.Resources.Skoda
{
    /// <summary>
    /// The cached translations of one culture, as Newtonsoft.Json writes them to the cache file.
    /// </summary>
    public class CultureResources
    {
        public CultureResources()
        {
            Resources = new Dictionary<string, string>();
        }

        /// <summary>The Last-Modified date of the translations; sent back as If-Modified-Since.</summary>
        public DateTime LastDate { get; set; }

        /// <summary>Key and text of each translated resource.</summary>
        public Dictionary<string, string> Resources { get; set; }
    }
}
