// Stand-in for a device on the bus: it holds its memory banks and answers reads from them.
using System;
using System.Collections.Generic;
using CommLayer;
using CommLayerInterface;
using NetworkLayout;

namespace Stubs
{
    public class MemoryBankDevice : ICommunicationManager
    {
        private readonly Dictionary<ushort, byte[]> _banks = new Dictionary<ushort, byte[]>();

        /// <summary>
        /// Puts bytes into a bank from address on; the bank grows as needed, with zeros between.
        /// </summary>
        public void Write(ushort memoryBank, int address, byte[] bytes)
        {
            _banks.TryGetValue(memoryBank, out byte[] bank);
            if (bank == null || bank.Length < address + bytes.Length)
            {
                Array.Resize(ref bank, address + bytes.Length);
                _banks[memoryBank] = bank;
            }
            bytes.CopyTo(bank, address);
        }

        /// <summary>
        /// Answers with the bytes held; an unknown bank or a read past its end fails.
        /// </summary>
        public CommunicationMessage ReadMemoryBank(ushort memoryBank, byte address, int length, NetworkNode node)
        {
            if (!_banks.TryGetValue(memoryBank, out byte[] bank) || address + length > bank.Length)
            {
                return new CommunicationMessage { Addr = address, Result = Success.Error };
            }
            byte[] data = new byte[length];
            Array.Copy(bank, address, data, 0, length);
            return new CommunicationMessage { Addr = address, Data = data, Result = Success.Ok };
        }
    }
}
