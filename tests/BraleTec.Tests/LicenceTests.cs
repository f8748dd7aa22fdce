using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BraleTec.Cmd;
using BraleTec.OpeningCheck;
using RevitHost;
using Xunit;

namespace BraleTec.Tests
{
    public class LicenceTests
    {
        /// <summary>Every command refuses at once while the licence check refuses, and leaves the model as it was.</summary>
        [Fact]
        public void EachCommandFailsBehindTheLicenceAndChangesNothing()
        {
            Host host = new Host(SampleModel.Build());
            int before = Host.Count(host.Doc);
            foreach (IExternalCommand command in new IExternalCommand[] { new CmdOpeningDesignInput(), new CmdOpeningCheck(), new CmdCasingPipeAdd() })
            {
                string message = string.Empty;
                Assert.Equal(Result.Failed, command.Execute(host.CmdData, ref message, new ElementSet()));
            }
            Assert.Equal(before, Host.Count(host.Doc));
        }
    }
}
