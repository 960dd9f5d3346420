namespace FileDownloader.itpService
{
    /// <summary>
    /// SOAP client of the vendor's infotainment administration service, in the form of a
    /// generated web service proxy. MainForm sets Url and Timeout.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name = "InfotainmentServiceSoap", Namespace = "http://tempuri.org/")]
    public partial class InfotainmentService : System.Web.Services.Protocols.SoapHttpClientProtocol
    {
        /// <summary>
        /// Asks the service for the sizes of the package at url: the zip's own length and the
        /// total length of its unpacked files.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/CheckFileSize", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public FileSizes CheckFileSize(string url)
        {
            object[] results = this.Invoke("CheckFileSize", new object[] { url });
            return ((FileSizes)(results[0]));
        }
    }

    /// <summary>
    /// The service's answer to CheckFileSize; Found is false for a package it does not know.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://tempuri.org/")]
    public partial class FileSizes
    {
        private bool foundField;

        private long compressedSizeField;

        private long sizeField;

        public bool Found
        {
            get { return this.foundField; }
            set { this.foundField = value; }
        }

        public long CompressedSize
        {
            get { return this.compressedSizeField; }
            set { this.compressedSizeField = value; }
        }

        public long Size
        {
            get { return this.sizeField; }
            set { this.sizeField = value; }
        }
    }
}
