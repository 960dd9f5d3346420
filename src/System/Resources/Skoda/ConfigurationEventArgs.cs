namespace System.Resources.Skoda
{
    public delegate void ConfigurationEventHandler(object sender, ConfigurationEventArgs e);

    /// <summary>
    /// Lets a handler of GetConfiguration change the resource manager's settings before Init
    /// reads them.
    /// </summary>
    public class ConfigurationEventArgs : EventArgs
    {
        public ConfigurationEventArgs(SkodaResourceManager resourceManager, ConfigurationWrapper config, string sectionName)
        {
            ResourceManager = resourceManager;
            Config = config;
            SectionName = sectionName;
        }

        public SkodaResourceManager ResourceManager { get; private set; }

        public ConfigurationWrapper Config { get; private set; }

        public string SectionName { get; private set; }

        public bool Handled { get; set; }
    }
}
