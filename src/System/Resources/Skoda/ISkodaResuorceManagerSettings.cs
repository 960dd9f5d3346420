namespace System.Resources.Skoda
{
    /// <summary>
    /// What a SkodaResourceManager needs to know of the application whose texts it serves.
    /// </summary>
    public interface ISkodaResuorceManagerSettings
    {
        /// <summary>The application's GUID at the translation service; it also names the cache file.</summary>
        string AppGuid { get; }

        /// <summary>The resource (resx) name at the translation service.</summary>
        string ResourceNamespace { get; }

        /// <summary>The name of the application configuration section that ConfigurationWrapper reads.</summary>
        string ConfigurationSectionName { get; }
    }
}
