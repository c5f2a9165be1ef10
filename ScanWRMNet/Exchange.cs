/*
 * Drives one serial-number read over a shared communication object. ReadSN stores the address and
 * connection, then calls Execute repeatedly until the static IsEndExch flag is set or a stop is
 * requested, and returns the SN and MeterType held at that point. Subclasses supply the request
 * bytes, the completeness check on the static receiveBytes buffer and the answer parsing. All
 * timing, retry, stop and buffer state is static, so every exchange instance shares it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ScanWRMNet
{
    internal abstract partial class Exchange
    {
        public static int Time = 10000;
        public static int Request = 1;
        public static bool IsEndExch = true;
        public static int CntReq = 0;
        protected static List<byte> receiveBytes = new List<byte>();
        protected static bool IsStop = false;
        protected static int WaitAfterResive = 0x2af8;
        protected string address;
        protected string SN;
        protected string MeterType;
        protected ZALTETRABridge.Communication comm;

        public static void Stop([MarshalAs(UnmanagedType.U1)] bool value)
        {
            // ReadSN never resets IsStop, so after Stop(true) every later read ends at once until
            // Stop(false) is called.
            IsStop = value;
        }

        public string ReadSN(ZALTETRABridge.Communication comm, string address, ref string cetype)
        {
            this.SN = "";
            receiveBytes.Clear();
            this.address = address;
            this.comm = comm;
            CntReq = 0;
            // CntReq counts Execute calls from zero for this read; MekExchange uses it to pick its
            // command.
            while (!IsStop)
            {
                this.Execute();
                CntReq++;
                if (IsEndExch)
                {
                    cetype = this.MeterType;
                    return this.SN;
                }
            }
            // Reached only when IsStop ends the loop; SNReader.GetSN catches it and keeps its
            // message as the module state.
            throw new Exception("");
        }

        public static void SetSettings(int time, int req)
        {
            Time = time;
            // One value serves both as Time and as the post-receive wait.
            WaitAfterResive = time;
            Request = req;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        protected virtual bool IsAllResive()
        {
            return true;
        }

        protected virtual byte[] GetSendData()
        {
            return new byte[0];
        }

        protected void Init(ZALTETRABridge.Communication comm, string address)
        {
            this.address = address;
            this.comm = comm;
        }

        protected string GetMeterType()
        {
            return this.MeterType;
        }

        protected string GetSN()
        {
            return this.SN;
        }
    }
}
