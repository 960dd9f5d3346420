/*
 * Checks the file-size service client and the form's size check. The first test answers a SOAP
 * call with fixed sizes and checks both the parsed result and the url sent in the request. The
 * second calls the form's private CheckFileSize through reflection, once with sizes already set
 * and once with none, so the unreachable service must be asked.
 */
using System;
using System.IO;
using System.Reflection;
using FileDownloader.itpService;
using Xunit;

namespace FileDownloader.Tests
{
    public class SizeCheckTests
    {
        [Fact]
        public void CheckFileSizeReturnsTheSizesTheServiceSent()
        {
            string request = null;
            var server = new TestServer(context =>
            {
                // The request body is kept so the test can check that the url went out in a url
                // element.
                request = new StreamReader(context.Request.InputStream).ReadToEnd();
                TestServer.Send(context, 200, "text/xml; charset=utf-8",
                    "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>" +
                    "<CheckFileSizeResponse xmlns=\"http://tempuri.org/\"><CheckFileSizeResult><Found>true</Found><CompressedSize>4194956</CompressedSize>" +
                    "<Size>4194334</Size></CheckFileSizeResult></CheckFileSizeResponse></soap:Body></soap:Envelope>");
            });
            using (server)
            {
                // Url is redirected to the test server. The 5 s timeout bounds a hung call.
                var sizes = new InfotainmentService { Url = server.Prefix + "service", Timeout = 5000 }.CheckFileSize("http://updates-cdn.example/a.zip");
                Assert.True(sizes.Found);
                Assert.Equal(4194956, sizes.CompressedSize);
                Assert.Equal(4194334, sizes.Size);
                Assert.Contains("<url>http://updates-cdn.example/a.zip</url>", request);
            }
        }

        [Fact]
        public void MainFormsSizeCheckFailsOnAWrongSizeAndPassesWhenTheServiceIsUnreachable()
        {
            var file = Path.GetTempFileName();
            File.WriteAllBytes(file, new byte[100]);
            var uri = new Uri(Params.FileToDownload.Url);
            var fileSize = typeof(MainForm).GetField("_fileSize", BindingFlags.Instance | BindingFlags.NonPublic);
            var checkFileSize = typeof(MainForm).GetMethod("CheckFileSize", BindingFlags.Instance | BindingFlags.NonPublic);
            using (var form = new MainForm())
            {
                fileSize.SetValue(form, new FileSizes { Found = true, CompressedSize = 101, Size = 200 });
                // The third argument is CheckFileSize's out parameter. Invoke writes its result
                // back into this array.
                var arguments = new object[] { uri, file, 0L };
                // The 100-byte file does not match the CompressedSize of 101, so the check fails
                // and reports 101 as the expected size.
                Assert.False((bool)checkFileSize.Invoke(form, arguments));
                Assert.Equal(101L, arguments[2]);

                // The test settings point ItpServiceUrl at a closed port.
                fileSize.SetValue(form, null);
                arguments = new object[] { uri, file, 0L };
                // With no sizes known and the service unreachable, the check passes and the out
                // value is -1.
                Assert.True((bool)checkFileSize.Invoke(form, arguments));
                Assert.Equal(-1L, arguments[2]);
            }
            File.Delete(file);
        }
    }
}
