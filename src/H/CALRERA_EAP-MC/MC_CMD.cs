/*
 * String constants naming the machine steps a test plan can request. NTS_CustomerProcess.TestAlgo
 * upper-cases each algorithm name and matches it against these values in a switch to choose the AA
 * controller call. Every value is upper-case, so that match ignores the case of the plan's names.
 */
namespace CALRERA
{
    public class MC_CMD
    {

        public const string M_RETRY = "M_RETRY";
        public const string M_PRETEST = "M_PRETEST";   
        public const string M_PREAA = "M_PREAA";
        public const string M_AALOADLENS = "M_AALOADLENS";

        public const string M_MOVETODISPENCEPOS = "M_MOVETODISPENCEPOS";
 

        public const string M_LENSBOTTOMPRANDMOVE = "M_LENSBOTTOMPRANDMOVE";

        public const string M_LIGHTPANEL = "M_LIGHTPANEL";

        public const string M_OCPANEL = "M_OCPANEL";
        public const string M_ZOFFSET = "M_ZOFFSET";
        public const string M_UV = "M_UV";

        public const string M_POSTAA = "M_POSTAA";
        public const string M_POSTDISPENSE = "M_POSTDISPENSE";
        public const string M_PREDISPENSE = "M_PREDISPENSE";
        public const string M_RELAYLENS = "M_RELAYLENS";


        public const string M_FINALCHECK = "M_FINALCHECK";
        /// <summary>
        /// The value here differs from the field name, and TestAlgo also uses the same text as the
        /// dictionary key for extended algorithm data.
        /// </summary>
        public const string AlgoData = "ALGO_DATA";
        public const string M_FINISH = "M_FINISH";
    }
}
