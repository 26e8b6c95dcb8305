/*
 * Registers a fake browser under the machine's StartMenuInternet key, reads the list, then deletes
 * the key tree and reads again. The counts assume no other browsers are registered there, since
 * the cleanup removes the whole StartMenuInternet tree, not just the test entry.
 */
using Microsoft.Win32;
using RenvoTro.Utils;
using Xunit;

namespace RenvoTro.Tests
{
    public class BrowserUtilsTests
    {
        private const string StartMenuInternet = @"SOFTWARE\Clients\StartMenuInternet";

        /// <summary>
        /// The settings' browser list: "Default" first, then each browser registered under
        /// StartMenuInternet with the quotes of its command trimmed; with none, only "Default".
        /// </summary>
        [Fact]
        public void ListsRegisteredBrowsersAfterDefault()
        {
            try
            {
                using (RegistryKey browser = Registry.LocalMachine.CreateSubKey(StartMenuInternet + @"\TestBrowser"))
                {
                    browser.SetValue("", "Test Browser");
                    // The default values give the display name and the quoted open command; the
                    // expected path keeps its inner space and drops only the quotes.
                    browser.CreateSubKey(@"shell\open\command").SetValue("", "\"/opt/test browser/browser.exe\"");
                }

                var browsers = BrowserUtils.GetBrowsers();

                Assert.Equal(2, browsers.Count);
                Assert.Equal("Default", browsers[0].Name);
                Assert.Equal("default", browsers[0].Path);
                Assert.Equal("Test Browser", browsers[1].Name);
                Assert.Equal("/opt/test browser/browser.exe", browsers[1].Path);
            }
            finally
            {
                // False means no exception when the key is already gone.
                Registry.LocalMachine.DeleteSubKeyTree(StartMenuInternet, false);
            }

            var none = BrowserUtils.GetBrowsers();
            Assert.Single(none);
            Assert.Equal("Default", none[0].Name);
        }
    }
}
