/*
 * Checks the logging and configuration parts of DaPelsalixWifiCommLib2. The first test points
 * CALTANO_DATA_DIR at a new folder and builds the storage path and logger from it. It then reads
 * the one log file written, restoring the process-wide variable and deleting the folder in
 * finally. The second test compares the configuration from AppConfiguration with the ParameterIds
 * enum. It also checks every byte-array parameter's layout against the marshalled sizes of its
 * member types.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using DaPelsalixWifiCommLib2.General;
using DaPelsalixWifiCommLib2.LogProviders;
using DaPelsalixWifiCommLib2.Parameters;
using RenviRio.Parameters;
using Xunit;

namespace Tests
{
    public class DaPelsalixTests
    {
        [Fact]
        public void SeriLogProviderWritesItsLogUnderTheStoragePath()
        {
            string dataDir = Path.Combine(Path.GetTempPath(), "dapelsalix-" + Guid.NewGuid().ToString("N"));
            // The old value is kept so finally can restore it, even when it was null.
            string before = Environment.GetEnvironmentVariable("CALTANO_DATA_DIR");
            Environment.SetEnvironmentVariable("CALTANO_DATA_DIR", dataDir);
            try
            {
                var storage = new StorageWrapper();
                // The storage path is read from the variable when StorageWrapper is built, so the
                // variable must be set first.
                Assert.StartsWith(dataDir, storage.Path);

                var provider = new SeriLogProvider(storage);
                // The braces check that the text is logged as written and not filled in as a
                // message template.
                provider.GetLogger<DaPelsalixTests>().Info("link up {not a template}");
                // The logger is closed and flushed before reading, so the file holds the line when
                // it is opened.
                provider.CloseAndFlush();

                // Single fails when the provider wrote no file or more than one.
                string log = Directory.GetFiles(storage.Path, "DA_SERI_LOG-*.txt").Single();
                string text = File.ReadAllText(log);
                Assert.Contains("[Information]", text);
                Assert.Contains("[Tests.DaPelsalixTests] link up {not a template}", text);
            }
            finally
            {
                Environment.SetEnvironmentVariable("CALTANO_DATA_DIR", before);
                if (Directory.Exists(dataDir)) Directory.Delete(dataDir, true);
            }
        }

        [Fact]
        public void AppConfigurationDescribesTheDeclaredParameterIds()
        {
            ApplicationConfiguration config = AppConfiguration.GetApplicationConfiguration();
            uint[] declared = Enum.GetValues<ParameterIds>().Select(id => (uint)id).ToArray();
            uint[] described = config.Parameters.Select(p => p.Description.ParameterId.Id).ToArray();
            uint[] listed = config.Configs.SelectMany(c => c.Parameters).Select(p => p.Id).ToArray();

            // Every controller parameter 0x7D1..0x7D9 is described once and listed in a category;
            // the Bluetooth name ids are declared but not part of the configuration.
            Assert.Equal(Enumerable.Range(0x7D1, 9).Select(i => (uint)i), described.OrderBy(i => i));
            // Both lists are sorted, so order does not matter. A parameter described twice or
            // listed in two categories would still change the sequence and fail.
            Assert.Equal(described.OrderBy(i => i), listed.OrderBy(i => i));
            Assert.All(described, id => Assert.Contains(id, declared));
            Assert.Equal(new[] { ParameterIds.BluetoothDeviceName, ParameterIds.ConnecteBluetoothDeviceName },
                declared.Except(described).Select(id => (ParameterIds)id));

            // Byte-array members end where the value does: 42 bytes of GnssPositionData and so on.
            foreach (ParameterDescriptor d in config.Parameters.Select(p => p.Description).Where(d => d.ParameterType == ParameterType.UserDefinedByteArray))
            {
                UserDefinedMemberDescriptor last = d.ByteArrayDescriptor.MemberDescriptions.Last();
                // A byte array's size must equal where its last member ends; for example, a 4-byte
                // last member at byte 38 ends at 42.
                Assert.Equal(d.ByteArrayDescriptor.NumberOfBytes, last.ByteIndex + Marshal.SizeOf(last.Description.ObjectType));
            }
            // Marshal.SizeOf gives the unmanaged size, so this pins GnssPositionData to 42 bytes.
            Assert.Equal(42, Marshal.SizeOf<GnssPositionData>());
        }
    }
}
