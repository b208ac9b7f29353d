/*
 * Encodes and decodes the machine status message: a mode byte, then state for two coffee/milk
 * modules, two steam modules and the water module, packed into nibbles and whole bytes.
 * FromArrayApi reads a fixed core of 13 bytes. It then reads two optional trailing blocks, six
 * product key ids and a pending-selector flags byte, each only if enough bytes remain, so shorter
 * messages still decode. ToArrayApi always writes the full form.
 */
using System;
using Common.Utils;
using ValbeNia.Defines;
using ModuleProcess_t = ValbeNia.Defines.ProductProcess_t;

namespace ValbeNia.DataObject
{
    public class ApiStatus : BaseObject<ApiStatus>
    {
        public struct CoffeeMilkModule_t
        {
            public ModuleStatus_t status;
            public ModuleAction_t action;
            public ModuleProcess_t process;
            public ExactCoffeeAction_t exactCoffeeAction;
            public ExactMilkAction_t exactMilkAction;
            public byte productKeyId;
        }
        public struct SteamModule_t
        {
            public ModuleStatus_t status;
            public ModuleAction_t action;
            public ModuleProcess_t process;
            public byte productKeyId;
        }
        public struct WaterModule_t
        {
            public ModuleStatus_t status;
            public ModuleAction_t action;
            public ModuleProcess_t process;
            public byte productKeyIdLeft;
            public byte productKeyIdRight;
        }

        public byte MachineMode;
        public CoffeeMilkModule_t CoffeeMilkL;
        public CoffeeMilkModule_t CoffeeMilkR;
        public SteamModule_t SteamL;
        public SteamModule_t SteamR;
        public WaterModule_t Water;
        public bool HasPendingSelectorProductLeft;
        public bool HasPendingSelectorProductRight;

        protected override void ToArrayApi(ArrayStreamWriter stream)
        {
            stream.Write(MachineMode);
            // Status goes in the low nibble and action in the high nibble, so status 3 with action
            // 2 gives 0x23; both values must fit in four bits.
            stream.Write((byte)(((byte)CoffeeMilkL.status & 0x0F) | ((byte)CoffeeMilkL.action << 4)));
            stream.Write((byte)(((byte)CoffeeMilkR.status & 0x0F) | ((byte)CoffeeMilkR.action << 4)));
            stream.Write((byte)(((byte)SteamL.status & 0x0F) | ((byte)SteamL.action << 4)));
            stream.Write((byte)(((byte)SteamR.status & 0x0F) | ((byte)SteamR.action << 4)));
            stream.Write((byte)(((byte)Water.status & 0x0F) | ((byte)Water.action << 4)));
            stream.Write((byte)CoffeeMilkL.process);
            stream.Write((byte)CoffeeMilkR.process);
            stream.Write((byte)SteamL.process);
            stream.Write((byte)SteamR.process);
            stream.Write((byte)Water.process);
            // The left module takes the high nibble and the right module the low one, so left 1
            // and right 4 give 0x14; each value must stay below 16 to keep the two nibbles apart.
            stream.Write((byte)(((byte)CoffeeMilkL.exactCoffeeAction << 4) | ((byte)CoffeeMilkR.exactCoffeeAction)));
            stream.Write((byte)(((byte)CoffeeMilkL.exactMilkAction << 4) | ((byte)CoffeeMilkR.exactMilkAction)));
            stream.Write(CoffeeMilkL.productKeyId);
            stream.Write(CoffeeMilkR.productKeyId);
            stream.Write(SteamL.productKeyId);
            stream.Write(SteamR.productKeyId);
            stream.Write(Water.productKeyIdLeft);
            stream.Write(Water.productKeyIdRight);
            // Bit 0 marks a pending left product and bit 1 a pending right one, so both pending
            // gives 3.
            stream.Write((byte)((HasPendingSelectorProductLeft ? 1 : 0) + ((HasPendingSelectorProductRight ? 2 : 0))));
        }

        protected override void FromArrayApi(ArrayStreamReader stream)
        {
            // A message truncated within its required bytes throws, and CreateFromArrayApi returns
            // null.
            MachineMode = stream.ReadByte();
            // Fresh structs zero every module field, so product key ids that are missing from a
            // short message read as 0.
            CoffeeMilkL = new CoffeeMilkModule_t();
            CoffeeMilkR = new CoffeeMilkModule_t();
            SteamL = new SteamModule_t();
            SteamR = new SteamModule_t();
            Water = new WaterModule_t();
            byte b = stream.ReadByte();
            // Shifting a byte right by 4 yields 0–15, so the action needs no mask, while the
            // status is masked to the low nibble.
            CoffeeMilkL.status = (ModuleStatus_t)(b & 0x0F);
            CoffeeMilkL.action = (ModuleAction_t)(b >> 4);
            b = stream.ReadByte();
            CoffeeMilkR.status = (ModuleStatus_t)(b & 0x0F);
            CoffeeMilkR.action = (ModuleAction_t)(b >> 4);
            b = stream.ReadByte();
            SteamL.status = (ModuleStatus_t)(b & 0x0F);
            SteamL.action = (ModuleAction_t)(b >> 4);
            b = stream.ReadByte();
            SteamR.status = (ModuleStatus_t)(b & 0x0F);
            SteamR.action = (ModuleAction_t)(b >> 4);
            b = stream.ReadByte();
            Water.status = (ModuleStatus_t)(b & 0x0F);
            Water.action = (ModuleAction_t)(b >> 4);
            CoffeeMilkL.process = (ModuleProcess_t)stream.ReadByte();
            CoffeeMilkR.process = (ModuleProcess_t)stream.ReadByte();
            SteamL.process = (ModuleProcess_t)stream.ReadByte();
            SteamR.process = (ModuleProcess_t)stream.ReadByte();
            Water.process = (ModuleProcess_t)stream.ReadByte();
            b = stream.ReadByte();
            CoffeeMilkL.exactCoffeeAction = (ExactCoffeeAction_t)(b >> 4);
            CoffeeMilkR.exactCoffeeAction = (ExactCoffeeAction_t)(b & 0x0F);
            b = stream.ReadByte();
            CoffeeMilkL.exactMilkAction = (ExactMilkAction_t)(b >> 4);
            CoffeeMilkR.exactMilkAction = (ExactMilkAction_t)(b & 0x0F);
            // The six key bytes are read only when at least six remain; otherwise the ids keep the
            // zeros set above.
            if (stream.BytesToRead >= 6)
            {
                CoffeeMilkL.productKeyId = stream.ReadByte();
                CoffeeMilkR.productKeyId = stream.ReadByte();
                SteamL.productKeyId = stream.ReadByte();
                SteamR.productKeyId = stream.ReadByte();
                Water.productKeyIdLeft = stream.ReadByte();
                Water.productKeyIdRight = stream.ReadByte();
            }
            // When the flags byte is missing, both flags stay false on the new instance that
            // CreateFromArrayApi builds.
            if (stream.BytesToRead >= 1)
            {
                b = stream.ReadByte();
                HasPendingSelectorProductLeft = (b & 0x01) > 0;
                HasPendingSelectorProductRight = (b & 0x02) > 0;
            }
        }
    }
}
