/*
 * Holds two switches that the named functions in CustomTable turn on. Both switches start false.
 * One entry sets both switches, one sets only the extra-file switch and one sets only the
 * datalogging-node switch. Nothing in this class turns either switch back off, so once an entry
 * sets a switch it stays true for the rest of the process.
 */
using PWGGlobals;
using CommonResources;
using CommonResources.TemplateStructures;

using PWGGlobals.TemplateStructures;

namespace LordeFen
{
    public class TheApp : StaticGlobals
    {
        // ***************************************************************
        // PUT HERE CUSTOM FUNCTIONS
        // ***************************************************************
        public static bool createExtraFile = false;
        public static bool CreateDataLoggingNode = false;

        /// <summary>
        /// Sets both switches, while P9220 and P9360 below each set just one of them.
        /// </summary>
        private static void P0000()
        {
	        // Activate CREATE_EXTRA_FILE
        	createExtraFile = true;

        	// Activate CREATE_DATALOGGING_NODE
        	CreateDataLoggingNode = true;
        }

        private static void P9220()
        {
        	// Activate CREATE_EXTRA_FILE
        	createExtraFile = true;
        }

        private static void P9360()
        {
        	// Activate CREATE_DATALOGGING_NODE
        	CreateDataLoggingNode = true;
        }

        // Table
        public static CommonFunctions.s_CUSTOM_FUNCTIONS[] CustomTable = new CommonFunctions.s_CUSTOM_FUNCTIONS[]
        {
            new CommonFunctions.s_CUSTOM_FUNCTIONS("P0000", P0000),
        	new CommonFunctions.s_CUSTOM_FUNCTIONS("P9220", P9220),
        	new CommonFunctions.s_CUSTOM_FUNCTIONS("P9360", P9360)
        };
    }
}
