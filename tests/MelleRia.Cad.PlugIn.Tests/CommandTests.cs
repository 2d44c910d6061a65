/*
 * Starts the test host and checks that it registers all the plug-in's commands, both by count and
 * by one known command name.
 */
using System.Linq;
using ZwCadHost;
using Xunit;

namespace MelleRia.Cad.PlugIn.Tests
{
    public class CommandTests
    {
        [Fact]
        public void HostFindsAllCommandsOfThePlugIn()
        {
            TestHost.Start();
            Assert.Equal(53, Host.CommandNames.Count());
            Assert.Contains("CoGwPalette", Host.CommandNames);
        }
    }
}
