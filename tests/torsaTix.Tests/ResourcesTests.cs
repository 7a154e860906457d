/*
 * Checks that the Resources properties and TranslateHelper.GetString give English text, that a
 * looked-up text keeps its placeholder for string.Format, and that an unknown key is returned
 * unchanged.
 */
using torsaTix.PC.Helpers;
using torsaTix.PC.Properties;
using Xunit;

namespace torsaTix.Tests
{
    public class ResourcesTests
    {
        [Fact]
        public void KeysGiveTheirEnglishTextAndAnUnknownKeyGivesTheKey()
        {
            Assert.Equal("Factory", Resources.G_Factory);
            Assert.Equal("Connection error", TranslateHelper.GetString("Connect_Error"));
            Assert.Equal("Opening serial port COM3...", string.Format(TranslateHelper.GetString("BLE_Open_Serial_port"), "COM3"));
            Assert.Equal("No_Such_Key", TranslateHelper.GetString("No_Such_Key"));
        }
    }
}
