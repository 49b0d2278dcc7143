/*
 * Runs test-plan items for a socket, reached by the host through the ICustomerProcess plugin
 * interface. TestItem walks an item's objects and hands each enabled algorithm object to TestAlgo.
 * TestAlgo dispatches on the algorithm name to the AA controller at AACtrl.AA[soc.Id] and turns
 * the returned integer code into a bool. EnumErrorCode.NULL is the only success code. Both methods
 * time their work, convert any exception into EXCEPTION_ERROR, and write a result record to
 * ResultCtrl only when soc.NtsId is 0.
 */
using System;
using System.ComponentModel.Composition;
using System.Collections.Generic;
using System.Diagnostics;
using DataBase;
using NEXTAS;
using Common.Model;
using ResultStatistics;
using SystemComm;

namespace CALRERA
{
    /// <summary>
    /// The MEF export lets the host discover this class as an ICustomerProcess, labelled by the
    /// Depict metadata value.
    /// </summary>
    [Export(typeof(IPlug.ICustomerProcess))]
    //插件描述
    [ExportMetadata("Depict", "CALRERA")]
    public class NTS_CustomerProcess : IPlug.ICustomerProcess
    {
        /// <summary>
        /// Reads typed values from an algorithm's property block for the OC panel, relay lens,
        /// light panel and Z offset steps. One instance is shared by all calls on this object.
        /// </summary>
        private RWConfig rwProperty = new RWConfig();
        /// <summary>
        /// Returns true only if every enabled algorithm object succeeds. itemId gets a fresh global
        /// id before anything else, so even a null item returns a new id, and TestAlgo receives it
        /// to tie its records to this item.
        /// </summary>
        public bool TestItem(int stationId, SocketInfo soc, NEXTAS.testplanItem testplanItem, ref long itemId, int tryTimes = 1)
        {
            bool Result = true;
            Int32 algoResult = (int)EnumErrorCode.NULL;
            string algoErrorMsg = "";
            // Maps the station index to a letter, for example 0 to "A" and 2 to "C".
            string sStationName = ((char)('A' + stationId)).ToString();
            itemId = TestplanInfo.GlobalOnlyId();
            if (testplanItem != null)
            {
                Stopwatch _stopwatchTestItem = new Stopwatch();
                _stopwatchTestItem.Start();
                try
                {
                    // A null or empty object list fails the item with
                    // ERROR_CmnTestplanItem_LIST_NULL.
                    if (testplanItem.objects != null && testplanItem.objects.Count > 0)
                    {
                        for (int it = 0; it < testplanItem.objects.Count; it++)
                        {
                            // Disabled algorithm objects are skipped without affecting Result. Any
                            // non-algorithm object fails the item with CLASSTYPE_INVALID.
                            if (testplanItem.objects[it].property.classType == NEXTAS.EnumTestplanItemClassType.TESTPLAN_OBJECT_ALGO)
                            {
                                if (testplanItem.objects[it].enable)
                                {
                                    // algoResult is overwritten by each call, so the item record
                                    // carries the code of the last algorithm that ran.
                                    Result &= TestAlgo(stationId, soc, testplanItem.objects[it], testplanItem.id, itemId, out algoResult, 1, testplanItem.text);
                                }
                            }
                            else
                            {
                                Result = false;
                                algoResult = (Int32)EnumErrorCode.ERROR_CmnTestplanItem_CLASSTYPE_INVALID;
                                algoErrorMsg = ((EnumErrorCode)algoResult).ToString();
                            }
                            // Stops at the first failure, so with objects [ok, fail, X], X never
                            // runs.
                            if (Result == false) break;
                        }
                    }
                    else
                    {
                        Result = false;
                        algoResult = (Int32)EnumErrorCode.ERROR_CmnTestplanItem_LIST_NULL;
                        algoErrorMsg = ((EnumErrorCode)algoResult).ToString();
                    }

                }
                catch (Exception ex)
                {
                    Result = false;
                    algoResult = (int)EnumErrorCode.EXCEPTION_ERROR;
                    algoErrorMsg = ex.Message;
                }
                finally
                {
                    _stopwatchTestItem.Stop();
                }
                // The elapsed time covers every algorithm call made for this item.
                if (soc.NtsId == 0)
                {
                    ResultCtrl.AddTestItem(soc, itemId, testplanItem, algoResult, algoErrorMsg, tryTimes, (int)_stopwatchTestItem.ElapsedMilliseconds);
                }

            }
            else
            {
                // A null item records nothing and returns false.
                Result = false;
                algoResult = (Int32)EnumErrorCode.ERROR_USER_INVLID;
                algoErrorMsg = ((EnumErrorCode)algoResult).ToString();

            }

            return Result;
        }
        /// <summary>
        /// The out parameter result receives the controller's error code. The method returns true
        /// only when that code equals EnumErrorCode.NULL.
        /// </summary>
        public bool TestAlgo(int stationId, SocketInfo soc, testplanItem testplanAlgo, long testplanItemId, long itemId, out Int32 result, int tryTimes = 1, string itemname = "")
        {
            bool Result = true;
            result = (Int32)EnumErrorCode.NULL;
            string algoErrorMsg = "";
            Dictionary<string, string> outData = new Dictionary<string, string>();
            string sStationName = ((char)('A' + stationId)).ToString();

            byte[] Extend = null;
            Stopwatch _stopwatchTestAlgo = new Stopwatch();
            _stopwatchTestAlgo.Start();
            try
            {
                // Upper-casing lets a plan name such as "m_preaa" match M_PREAA.
                switch (testplanAlgo.property.name.ToUpper())
                {
                    case MC_CMD.M_RETRY:
                        result = AACtrl.AA[soc.Id].M_RETRY(ref algoErrorMsg);
                        break;
                    case MC_CMD.M_PRETEST:
                        result = AACtrl.AA[soc.Id].M_PRETEST(ref algoErrorMsg);
                        break;
                    case MC_CMD.M_PREAA:
                        result = AACtrl.AA[soc.Id].M_PREAA(ref algoErrorMsg);
                        break;
                    case MC_CMD.M_AALOADLENS:
                        result = AACtrl.AA[soc.Id].M_AALOADLENS(ref algoErrorMsg);
                        break;
                    case MC_CMD.M_MOVETODISPENCEPOS:
                        result  = AACtrl.AA[soc.Id].M_MOVETODISPENCEPOS(ref algoErrorMsg);
                        break;
                    case MC_CMD.M_LENSBOTTOMPRANDMOVE:
                        // These steps also receive the plan item's text and its id as a string.
                        result = AACtrl.AA[soc.Id].M_LENSBOTTOMPRANDMOVE(itemname, testplanItemId.ToString(), ref algoErrorMsg);
                        break;
 
                    case MC_CMD.M_UV:
                        // result still holds NULL from its initialisation here, so the UV call
                        // goes ahead.
                        if (result == (int)EnumErrorCode.NULL) result = AACtrl.AA[soc.Id].M_UV(itemname, testplanItemId.ToString(), ref algoErrorMsg);
                        break;
                    case MC_CMD.M_POSTAA:
                        result = AACtrl.AA[soc.Id].M_POSTAA(itemname, testplanItemId.ToString(), ref algoErrorMsg);
                        break;
                    case MC_CMD.M_OCPANEL :
                        bool actionOC = false;
                        // The action flag is false unless the "config"/"action" entry sets it.
                        rwProperty.ReadBool(testplanAlgo.property, "config", "action", ref actionOC);
                        result = AACtrl.AA[soc.Id].M_OCPANEL(actionOC, ref algoErrorMsg);
                        break;
                    case MC_CMD.M_RELAYLENS:
                        bool actionRELAYLENS = false;
                        rwProperty.ReadBool(testplanAlgo.property, "config", "action", ref actionRELAYLENS);
                        result = AACtrl.AA[soc.Id].M_RELAYLENS(actionRELAYLENS,ref algoErrorMsg);
                        break;
                    case MC_CMD.M_FINISH:
                        // M_FINISH makes no controller call and counts as success.
                        result = (Int32)EnumErrorCode.NULL;
                        break;
                    case MC_CMD.AlgoData:
                        // No controller call is made here, and result is still NULL, so this step
                        // succeeds.
                        Result &= result == (int)EnumErrorCode.NULL;
                        break;
                    case MC_CMD.M_LIGHTPANEL:
                        bool actionLIGHT = false;
                        rwProperty.ReadBool(testplanAlgo.property, "config", "action", ref actionLIGHT);
                        result = AACtrl.AA[soc.Id].M_LIGHTPANEL(actionLIGHT, ref algoErrorMsg);
                        break;
                    case MC_CMD.M_ZOFFSET:
                        double dOffset = 0;
                        // The Z offset comes from the "OPTION"/"ZOffset" entry and starts at 0.
                        rwProperty.ReadDouble(testplanAlgo.property, "OPTION", "ZOffset",  ref dOffset);
                        result = AACtrl.AA[soc.Id].M_ZOFFSET(dOffset, ref algoErrorMsg);
                        break;
                    case MC_CMD.M_PREDISPENSE :
                        result = AACtrl.AA[soc.Id].M_PREDISPENSE(itemname, testplanItemId.ToString(), ref algoErrorMsg);
                        break;
                    case MC_CMD.M_POSTDISPENSE:
                        result = AACtrl.AA[soc.Id].M_POSTDISPENSE(itemname, testplanItemId.ToString(), ref algoErrorMsg);
                        break;
                    case MC_CMD.M_FINALCHECK:
                        result = AACtrl.AA[soc.Id].M_FINALCHECK(ref algoErrorMsg);
                        break;
                    default:
                        // An unrecognised name fails with ERROR_USER_INVLID, and the enum name
                        // becomes the message.
                        result = (Int32)EnumErrorCode.ERROR_USER_INVLID;
                        algoErrorMsg = ((EnumErrorCode)result).ToString();
                        break;
                }
                // Any code other than NULL turns the return value false.
                Result &= result == (int)EnumErrorCode.NULL;

                // A non-empty ALGO_DATA string is converted to bytes and attached to the algorithm
                // record as Extend.
                if (outData != null && outData.ContainsKey("ALGO_DATA") && outData["ALGO_DATA"] !=null && outData["ALGO_DATA"].Length >0)
                {
                    Extend = TypeConversion.StringToByte(outData["ALGO_DATA"]);
                }
            }
            catch(Exception ex)
            {
                // Any exception thrown while dispatching fails the step with EXCEPTION_ERROR and
                // keeps its message.
                Result = false;
                result = (int)EnumErrorCode.EXCEPTION_ERROR;
                algoErrorMsg = ex.Message;
            }
            finally
            {
                _stopwatchTestAlgo.Stop();
            }
            // Results are stored only when soc.NtsId is 0, together with the elapsed milliseconds
            // and Extend.
            if (soc.NtsId == 0)
            {
                ResultCtrl.AddTestAlgo(soc, itemId, testplanAlgo, result, algoErrorMsg, tryTimes, (int)_stopwatchTestAlgo.ElapsedMilliseconds, Extend);
            }
            return Result;
        }
    }
}
