/*
 * Base fixture that places a fresh 256×256 card and one simulated device in the global singletons
 * before each test, and empties the selected device list afterwards.
 */
using System;
using System.Collections.Generic;
using Nova.DMLayer.Object;
using Nova.DMLayer.Object.ScanBoard;
using SI.ControllerMode;
using SI.ControllerMode.Equipment;
using Stubs;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ScanBoardAccessor.Tests
{
    /// <summary>
    /// Does the caller's part for each test: a fresh card in CommonConstValue and one selected
    /// simulated device behind the default accessor.
    /// </summary>
    public abstract class TestCard : IDisposable
    {
        protected readonly ReceiverCard Card = new ReceiverCard();
        protected readonly SimulatedReceiverCard Device = new SimulatedReceiverCard() { Id = 1 };

        protected TestCard()
        {
            Card.VarData.Width = 256;
            Card.VarData.Height = 256;
            // Set in each constructor, so a test that nulls or replaces the card does not carry
            // that into the next test.
            CommonConstValue.Instance.ReceiverCardInstance = Card;
            SendScanBoardParameters.Instance.Accessor = new Nova.SILayer.HardwareWrapper.DataAccessor();
            SelectedEquipmentManager.Instance.SelectedEquipmentList = new List<AbstractEquipment>() { Device };
            SelectedEquipmentManager.Instance.SelectedEquipmentConnectionMode = EquipmentConnectionMode.Ethernet;
        }

        public virtual void Dispose()
        {
            // Only the device list is reset here; subclasses such as GammaTests restore any other
            // globals they change.
            SelectedEquipmentManager.Instance.SelectedEquipmentList = new List<AbstractEquipment>();
        }
    }
}
