namespace System.Resources.Skoda
{
    public delegate void ConfigurationEventHandler(object sender, ConfigurationEventArgs e);

    /// <summary>
    /// Lets a handler of GetConfiguration change the resource manager's settings before Init
    /// reads them.
    /// </summary>
    public class ConfigurationEventArgs : EventArgs
    {
        /// <summary>
        /// config is the wrapper of the section named sectionName, as read so far.
        /// </summary>
        public ConfigurationEventArgs(SkodaResourceManager resourceManager, ConfigurationWrapper config, string sectionName)
        {
            Config = config;
        }

        public ConfigurationWrapper Config { get; private set; }

        public bool Handled { get; set; }
    }
}
