// Replaces the NEXTAS host's IPlug assembly: the interface the host calls on a customer plug-in.
using System;
using Common.Model;
using NEXTAS;

namespace IPlug
{
    public interface ICustomerProcess
    {
        bool TestItem(int stationId, SocketInfo soc, testplanItem testplanItem, ref long itemId, int tryTimes = 1);
        bool TestAlgo(int stationId, SocketInfo soc, testplanItem testplanAlgo, long testplanItemId, long itemId, out Int32 result, int tryTimes = 1, string itemname = "");
    }
}
