// Replaces the NEXTAS host's SystemComm assembly. AACtrl is a plain stand-in for the AA machine of each
// socket (a device, not rebuilt): it only logs each command with its arguments and answers EnumErrorCode.NULL.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Common.Model;

namespace SystemComm
{
    public static class TypeConversion
    {
        public static byte[] StringToByte(string text)
        {
            return Encoding.UTF8.GetBytes(text);
        }
    }

    public class AACtrl
    {
        // One machine per socket.
        public static readonly AACtrl[] AA = { new AACtrl(), new AACtrl() };

        public readonly List<string> Log = new List<string>();

        public int M_RETRY(ref string errorMsg) => Run(nameof(M_RETRY));
        public int M_PRETEST(ref string errorMsg) => Run(nameof(M_PRETEST));
        public int M_PREAA(ref string errorMsg) => Run(nameof(M_PREAA));
        public int M_AALOADLENS(ref string errorMsg) => Run(nameof(M_AALOADLENS));
        public int M_MOVETODISPENCEPOS(ref string errorMsg) => Run(nameof(M_MOVETODISPENCEPOS));
        public int M_FINALCHECK(ref string errorMsg) => Run(nameof(M_FINALCHECK));
        public int M_LENSBOTTOMPRANDMOVE(string itemName, string itemId, ref string errorMsg) => Run(nameof(M_LENSBOTTOMPRANDMOVE), itemName, itemId);
        public int M_UV(string itemName, string itemId, ref string errorMsg) => Run(nameof(M_UV), itemName, itemId);
        public int M_POSTAA(string itemName, string itemId, ref string errorMsg) => Run(nameof(M_POSTAA), itemName, itemId);
        public int M_PREDISPENSE(string itemName, string itemId, ref string errorMsg) => Run(nameof(M_PREDISPENSE), itemName, itemId);
        public int M_POSTDISPENSE(string itemName, string itemId, ref string errorMsg) => Run(nameof(M_POSTDISPENSE), itemName, itemId);
        public int M_OCPANEL(bool action, ref string errorMsg) => Run(nameof(M_OCPANEL), action);
        public int M_RELAYLENS(bool action, ref string errorMsg) => Run(nameof(M_RELAYLENS), action);
        public int M_LIGHTPANEL(bool action, ref string errorMsg) => Run(nameof(M_LIGHTPANEL), action);
        public int M_ZOFFSET(double offset, ref string errorMsg) => Run(nameof(M_ZOFFSET), offset);

        private int Run(string command, params object[] args)
        {
            Log.Add(string.Join(" ", args.Prepend(command).Select(arg => Convert.ToString(arg, CultureInfo.InvariantCulture))));
            return (int)EnumErrorCode.NULL;
        }
    }
}
