/*
 * Command-line client that connects over IPC to the SolnoToInfo object at a fixed URI and sends it
 * one message built from its arguments.
 */
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Security;
using RemoteSolnoToObject;


namespace SolnoToCons
{
    class Program
    {
        static void Main(string[] args)
        {
            IpcClientChannel ipcC = new IpcClientChannel();
            // Security is requested on the channel except under Mono, which is detected by the
            // presence of the Mono.Runtime type.
            ChannelServices.RegisterChannel(ipcC, Type.GetType("Mono.Runtime") == null);

            SolnoToInfo DMInfo = (SolnoToInfo)Activator.GetObject(typeof(SolnoToInfo),
                "ipc://dotmatixremote/message");

            int col = 0;
            // Maps the letter to bit flags: R sets 0x8000, G sets 0x4000 and O sets both, while
            // any other value leaves 0.
            if (args[2] == "R")
                col = 0x8000;
            else if (args[2] == "G")
                col = 0x4000;
            else if (args[2] == "O")
                col = 0x4000 | 0x8000;

            bool df = false; if (args[3] == "1") df = true;
            bool tf = false; if (args[4] == "1") tf = true;
            bool keihou = false; if (args[6] == "1") keihou = true;
            // args[5] must be a number from 0 to 255, or Byte.Parse throws before anything is
            // sent.
            DMInfo.DataTrance(args[0], args[1], col, df, tf, Byte.Parse(args[5]), keihou);
        }
    }
}
