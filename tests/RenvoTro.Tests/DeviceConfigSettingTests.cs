/*
 * Runs DeviceConfigSetting against a fresh temporary ini file per test, deleted in Dispose,
 * covering a written value read back in KEY=VAL form, the typed readers' fallbacks, and how lines
 * with blanks and duplicate keys are parsed and rewritten.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using RenvoTro.Common;
using RenvoTro.Utils;
using Xunit;

namespace RenvoTro.Tests
{
    public class DeviceConfigSettingTests : IDisposable
    {
        private readonly string path = Path.Combine(Path.GetTempPath(), "renvotro-" + Guid.NewGuid() + ".ini");

        public DeviceConfigSettingTests()
        {
            // DeviceFileIni keeps one cache for the process; each test starts from an unread file.
            const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Static;
            // xUnit builds a new instance per test, so this reset runs before each one.
            typeof(DeviceFileIni).GetField("IsReadAll", flags).SetValue(null, false);
            ((Dictionary<string, string>)typeof(DeviceFileIni).GetField("ConfigBuf", flags).GetValue(null)).Clear();
        }

        public void Dispose()
        {
            File.Delete(path);
        }

        [Fact]
        public void ValueWrittenIsReadBackFromTheDeviceFile()
        {
            DeviceConfigSetting.SetKeyAndVal(path, DeviceConfigSetting.KEY_FPS_SETTIG_VIP, "60");

            Assert.Equal(60, DeviceConfigSetting.GetIntValByKey(path, DeviceConfigSetting.KEY_FPS_SETTIG_VIP, 20));
            Assert.Equal("KEY_FPS_SETTIG_VIP=60\r\n", File.ReadAllText(path));
        }

        [Fact]
        public void TypedReadersFallBackToTheDefault()
        {
            DeviceConfigSetting.SetKeyAndVal(path, "KEY_SOUND_OPEN_FLAG", "abc");

            // "abc" parses as neither int nor bool, so both typed readers return the given
            // default.
            Assert.Equal(7, DeviceConfigSetting.GetIntValByKey(path, "KEY_SOUND_OPEN_FLAG", 7));
            Assert.True(DeviceConfigSetting.GetBoolValByKey(path, "KEY_SOUND_OPEN_FLAG", true));
            Assert.Equal(480, DeviceConfigSetting.GetIntValByKey(path, "KEY_MISSING", 480));
            // The string reader has no default and gives null for a missing key.
            Assert.Null(DeviceConfigSetting.GetStringValByKey(path, "KEY_MISSING"));
        }

        [Fact]
        public void BlanksAroundTheSignDuplicatesAndTheFullRewrite()
        {
            File.WriteAllText(path, "KEY_A = 1\r\nKEY_B\t=\t2 3\r\nKEY_A=5\r\nKEY_D=My Live Room\r\n");

            Assert.Equal("5", DeviceConfigSetting.GetStringValByKey(path, "KEY_A"));
            Assert.Equal("2 3", DeviceConfigSetting.GetStringValByKey(path, "KEY_B"));
            Assert.Equal("My Live Room", DeviceConfigSetting.GetStringValByKey(path, "KEY_D"));

            DeviceConfigSetting.SetKeyAndVal(path, "KEY_C", null);
            // Writing one key rewrites the file from the parsed entries: blanks dropped,
            // duplicates merged with KEY_A kept at its first place but holding its last value, and
            // a null value written as empty.
            Assert.Equal("KEY_A=5\r\nKEY_B=2 3\r\nKEY_D=My Live Room\r\nKEY_C=\r\n", File.ReadAllText(path));
        }
    }
}
