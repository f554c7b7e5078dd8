/*
 * xUnit tests for the controller calls of the V3 and V4 command classes. They run against a
 * SimulatedController on the loopback address, with two simulated cards (ids 1 and 2) selected in
 * ECO mode. They check four things: state refresh and gamma reach the controller; screen and
 * display queries return the controller's data; those queries give null without an address, with
 * UServer set, or in any other connection mode; and a missing, closed or silent controller does
 * not throw. In every case shown, V3 calls report Success and V4 calls report Normal.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using ProtocalLibComomon;
using SI.ControllerMode;
using SI.ControllerMode.Equipment;
using SI.ControllerMode.XxController;
using Stubs;
using Xunit;

namespace ScanBoardAccessor.Tests
{
    public class ControllerTests : TestCard
    {
        private readonly ProtocolLibV3Command v3 = new ProtocolLibV3Command();
        private readonly ProtocolLibV4Command v4 = new ProtocolLibV4Command();
        private readonly SimulatedReceiverCard second = new SimulatedReceiverCard() { Id = 2 };
        private readonly SimulatedController controller = new SimulatedController(new ulong[] { 1, 2 }, 2.2f, 1920, 1080);

        public ControllerTests()
        {
            Device.IpAddress = controller.Address;
            second.IpAddress = controller.Address;
            // Both cards point at the same controller, and the tests expect one refresh request
            // that carries both receiver card ids.
            SelectedEquipmentManager.Instance.SelectedEquipmentList = new List<AbstractEquipment>() { Device, second };
            // Of the modes tested, ECO is the only one in which the queries reach the controller;
            // Ethernet, Serial and Unspecified all give null.
            SelectedEquipmentManager.Instance.SelectedEquipmentConnectionMode = EquipmentConnectionMode.ECO;
        }

        public override void Dispose()
        {
            controller.Dispose();
            // Puts the shared singleton back to Ethernet with UServer off, so later tests do not
            // inherit ECO.
            SelectedEquipmentManager.Instance.SelectedEquipmentConnectionMode = EquipmentConnectionMode.Ethernet;
            SelectedEquipmentManager.Instance.IsUServer = false;
            base.Dispose();
        }

        private List<XServerDisplayParams> DisplayParams()
        {
            return (List<XServerDisplayParams>)v3.GetDisplayParamsOfTopologicalScreen(controller.Address);
        }

        [Fact]
        public void UpdateStateAndGammaReachTheController()
        {
            Assert.Equal(PackageResult.Success, v3.UpdateState());
            // A single refresh request carries the ids 1 and 2, in selection order.
            Assert.Equal(new ulong[] { 1, 2 }, Assert.Single(controller.ReceiverCardUpdates));
            Assert.Equal(PackageResult.Normal, v4.UpdateState());
            // The V4 state refresh posts cabinet state operation 1.
            Assert.Equal(new[] { 1 }, controller.CabinetStateOps);

            Assert.Equal(PackageResult.Success, v3.UpdateGamma(2.5f));
            Assert.All(DisplayParams(), c => Assert.Equal(2.5f, c.Gamma));
            // The V4 gamma call also sets the gamma type, here 1, on every cabinet.
            Assert.Equal(PackageResult.Normal, v4.UpdateGamma(2.8f, 1));
            Assert.All(DisplayParams(), c => Assert.Equal((2.8f, 1), (c.Gamma, c.GammaType)));
        }

        [Fact]
        public void ScreenInfoIsTheControllersScreen()
        {
            XServerScreenInfo screen = Assert.Single((List<XServerScreenInfo>)v3.GetScreenInfo(controller.Address));
            Assert.Equal((1, 1920, 1080), (screen.ScreenId, screen.Width, screen.Height));
        }

        [Fact]
        public void EmptyIpUServerAndOtherConnectionsAnswerNull()
        {
            Assert.Null(v3.GetDisplayParamsOfTopologicalScreen(""));
            Assert.Null(v3.GetScreenInfo(null));
            SelectedEquipmentManager.Instance.IsUServer = true;
            Assert.Null(v3.GetDisplayParamsOfTopologicalScreen(controller.Address));
            Assert.Null(v3.GetScreenInfo(controller.Address));
            SelectedEquipmentManager.Instance.IsUServer = false;
            foreach (EquipmentConnectionMode mode in new[] { EquipmentConnectionMode.Ethernet, EquipmentConnectionMode.Serial, EquipmentConnectionMode.Unspecified })
            {
                SelectedEquipmentManager.Instance.SelectedEquipmentConnectionMode = mode;
                Assert.Null(v3.GetDisplayParamsOfTopologicalScreen(controller.Address));
                Assert.Null(v3.GetScreenInfo(controller.Address));
            }
            // None of the calls in this test may reach the refresh endpoint.
            Assert.Empty(controller.ReceiverCardUpdates);
        }

        [Fact]
        public void NoSelectedEquipmentStillAnswersSuccess()
        {
            // With no cards selected, the calls still return their success values and send nothing
            // to the controller.
            SelectedEquipmentManager.Instance.SelectedEquipmentList = new List<AbstractEquipment>();
            Assert.Equal(PackageResult.Success, v3.UpdateState());
            Assert.Equal(PackageResult.Normal, v4.UpdateState());
            Assert.Equal(PackageResult.Success, v3.UpdateGamma(2.5f));
            Assert.Equal(PackageResult.Normal, v4.UpdateGamma(2.5f));
            Assert.Empty(controller.ReceiverCardUpdates);
            Assert.Empty(controller.CabinetStateOps);
        }

        [Fact]
        public void NoControllerOrASilentOneFailsQuicklyWithoutThrowing()
        {
            // With no address on the card, the calls still return their usual results.
            Device.IpAddress = null;
            Assert.Equal(PackageResult.Success, v3.UpdateGamma(2.5f));
            Assert.Equal(PackageResult.Normal, v4.UpdateState());

            string address = controller.Address;
            controller.Dispose();
            Device.IpAddress = address;
            Assert.Equal(PackageResult.Success, v3.UpdateState());
            Assert.Null(v3.GetScreenInfo(address));

            // A TCP listener that never answers HTTP: the V4 gamma call must give up after one to
            // six seconds rather than hang.
            TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            Device.IpAddress = silent.LocalEndpoint.ToString();
            Stopwatch watch = Stopwatch.StartNew();
            Assert.Equal(PackageResult.Normal, v4.UpdateGamma(2.5f));
            silent.Stop();
            Assert.InRange(watch.Elapsed.TotalSeconds, 1, 6);
        }
    }
}
