/*
 * Supplies the address of the single archive to fetch, exposed through one static read-only
 * property.
 */
namespace FileDownloader.Params
{
    public class FileToDownload
    {
        private const string destinationUrl = "http://updates-cdn.example/base/maps/HIGH12_P169_EU_2018_2019.zip";
        
        public static string Url
        {
            get
            {
                // When the constant begins with "###", the fixed fallback address below is
                // returned in its place.
                if (destinationUrl.StartsWith("###"))
                {
                    return @"http://updates-cdn.example/base/firmwares/MIB_High_ BT_ parrot_update_3_73_0.zip";
                }
                else
                {
                    return destinationUrl;
                }
            }
        }
    }
}
