namespace System.Resources.Skoda
{
    public delegate void GetStringEventHandler(object sender, GetStringEventArgs e);

    /// <summary>
    /// Lets a handler of GetStringEvent supply the text of a key; a handled event wins over the
    /// cache and resx.
    /// </summary>
    public class GetStringEventArgs : EventArgs
    {
        public GetStringEventArgs(SkodaResourceManager resourceManager, string key)
        {
            Key = key;
        }

        public string Key { get; private set; }

        public string Translation { get; set; }

        public bool Handled { get; set; }
    }
}
