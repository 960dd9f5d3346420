/*
 * Turns raw numbers and status enums into display text. The two extension methods on long format a
 * byte count or a number of seconds as a short string. The two switch methods map each listed
 * DownloadStatus or UnpackStatus value to its localized resource text and throw for any other
 * value.
 */
using System;
using FileDownloader.Constants;
using FileDownloader.Properties;

namespace FileDownloader.Helper
{
    public static class FormatHelper
    {
        /// <summary>
        /// Steps through units of 1024. Below 1024 it shows the raw count, and below 1024² it shows
        /// whole kilobytes by integer division, so 1536 gives "1 KB". Larger values show megabytes
        /// or gigabytes as floats with two decimals, so 1572864 gives "1.50 MB".
        /// </summary>
        public static string BytesToReadableValue(this long value)
        {
            if (value < 1024)
                return value + " B";

            if (value < 1048576)
                return (value / 1024 + " KB");

            if (value < 1073741824)
                return ((float)value / 1048576).ToString("0.00") + " MB";

            return ((float)value / 1073741824).ToString("0.00") + " GB";
        }

        /// <summary>
        /// Treats the value as seconds, and every test is strictly greater than one unit. So 90000
        /// gives "1d 01h", exactly 86400 gives "24h 00m", and 90 gives "1m " with a trailing space.
        /// One second or less, including zero and negatives, comes back as the bare number.
        /// </summary>
        public static string TimeToReadableValue(this long value)
        {
            TimeSpan dt = TimeSpan.FromSeconds(value);
            if (dt.TotalDays > 1)
                return string.Format("{0}d {1:D2}h", dt.Days, dt.Hours);

            // Uses TotalHours, not the Hours component, so that exactly one day prints 24 rather
            // than 0.
            if (dt.TotalHours > 1)
                return string.Format("{0:D2}h {1:D2}m", (int)dt.TotalHours, dt.Minutes);

            if (dt.TotalMinutes > 1)
                return string.Format("{0}m ", (int)dt.TotalMinutes);

            if (dt.TotalSeconds > 1)
                return string.Format("{0}s ", (int)dt.TotalSeconds);

            return value.ToString();
        }

        /// <summary>
        /// The returned text follows the resource culture, and an integer cast to an unlisted value
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public static string DownloadStatusToString(DownloadStatus status)
        {
            switch (status)
            {
                case DownloadStatus.Initialized:
                    return DownloaderResources.DownloadStatusInitialized;

                case DownloadStatus.Waiting:
                    return DownloaderResources.DownloadStatusWaiting;

                case DownloadStatus.Downloading:
                    return DownloaderResources.DownloadStatusDownloading;

                case DownloadStatus.Pausing:
                    return DownloaderResources.DownloadStatusPausing;

                case DownloadStatus.Paused:
                    return DownloaderResources.DownloadStatusPaused;

                case DownloadStatus.Canceling:
                    return DownloaderResources.DownloadStatusCanceling;

                case DownloadStatus.Canceled:
                    return DownloaderResources.DownloadStatusCanceled;

                case DownloadStatus.Completed:
                    return DownloaderResources.DownloadStatusCompleted;

                case DownloadStatus.Reconnecting:
                    return DownloaderResources.DownloadStatusReconnecting;

                default:
                    throw new ArgumentOutOfRangeException("status");
            }
        }

        /// <summary>
        /// A new UnpackStatus member needs its own case here, or it throws.
        /// </summary>
        public static string UnpackStatusToString(UnpackStatus status)
        {
            switch (status)
            {
                case UnpackStatus.Initialized:
                    return DownloaderResources.UnpackStatusInitialized;

                case UnpackStatus.Waiting:
                    return DownloaderResources.UnpackStatusWaiting;

                case UnpackStatus.Unpacking:
                    return DownloaderResources.UnpackStatusUnpacking;

                case UnpackStatus.Pausing:
                    return DownloaderResources.UnpackStatusPausing;

                case UnpackStatus.Paused:
                    return DownloaderResources.UnpackStatusPaused;

                case UnpackStatus.Canceling:
                    return DownloaderResources.UnpackStatusCanceling;

                case UnpackStatus.Canceled:
                    return DownloaderResources.UnpackStatusCanceled;

                case UnpackStatus.Completed:
                    return DownloaderResources.UnpackStatusCompleted;

                case UnpackStatus.Deleting:
                    return DownloaderResources.UnpackStatusDeleting;

                case UnpackStatus.Formating:
                    return DownloaderResources.UnpackStatusFormating;

                default:
                    throw new ArgumentOutOfRangeException("status");
            }
        }
    }
}
