namespace CyroRel.Core
{
    using System.Drawing;

    public static class ToolTips
    {
        /// <summary>
        /// The Color of the header in the Tooltip Popup.
        /// </summary>
        public static Color clrHeader = Color.FromArgb(153, 180, 209);
        /// <summary>
        /// The title of the ToolTip Popup.
        /// </summary>
        public const string strToolTipTitle = "Did you know?";
        /// <summary>
        /// Display tooltip message for zoom log info.
        /// </summary>
        public const int iToolTipZedGraphScrolling = 1;
        /// <summary>
        /// Displays tooltip message for box-zoom in actions.
        /// </summary>
        public const int iToolTipZedGraphBoxSelection = 2;
        /// <summary>
        /// Tooltip displayed when the user activates the CyroRel.exe.
        /// </summary>
        public const int iToolTipSolvaRensStartUp = 3;

        /// <summary>
        /// Gets a tooltip message by ID.
        /// </summary>
        /// <param name="nToolTipID">The ID of the ToolTip text to be retrieved.</param>
        /// <returns>The found ToolTip Text, or 'Tooltip Text not found!'.</returns>
        public static string GetToolTipText(int nToolTipID)
        {
            // An unknown ID returns placeholder text instead of throwing.
            switch (nToolTipID)
            {
                case iToolTipZedGraphScrolling:
                    return "To zoom, locate your cursor in the graph-area and use your mouse wheel.\r\nThe position of the mouse cursor is used as the central point for zooming.";
                case iToolTipZedGraphBoxSelection:
                    return "To zoom, click and hold at the beginning of the location\r\nand drag to the end location you want to zoom.";
                case iToolTipSolvaRensStartUp:
                    return "To view graphs using the BradeNor Environmental Monitor Graphs tool\r\nuse one of the following methods.\r\n\r\n 1) Start the application by right clicking on a check inside the\r\nBradeNor Environmental Monitor Manager and click on \"Show Graph...\"\r\n\r\n2) Start the application with the following parameters. \r\nCyroRel.exe [checkID],[checkID]";
                default:
                    return "Tooltip Text not found!";
            }
        }

        /// <summary>
        /// Enable all Tooltips in this application.
        /// </summary>
        public static void EnableToolTips()
        {
            EnableToolTip(iToolTipSolvaRensStartUp);
            EnableToolTip(iToolTipZedGraphBoxSelection);
            EnableToolTip(iToolTipZedGraphScrolling);
        }

        /// <summary>
        /// Disable all tooltips in this application.
        /// </summary>
        public static void DisableToolTips()
        {
            DisableToolTip(iToolTipSolvaRensStartUp);
            DisableToolTip(iToolTipZedGraphBoxSelection);
            DisableToolTip(iToolTipZedGraphScrolling);
        }

        /// <summary>
        /// Disable a specific tooltip.
        /// </summary>
        public static void DisableToolTip(int nToolTipID)
        {
            // Stores 0 as the preference for the tooltip. This throws if NMAPI.InitializeClass has
            // not yet set NmUtilities.
            NMAPI.NmUtilities.RpSetUPrefTooltip(nToolTipID, 0);
        }

        /// <summary>
        /// Enable a specific tooltip.
        /// </summary>
        public static void EnableToolTip(int nToolTipID)
        {
            // Stores 1 as the preference for the tooltip, which has the same dependency on NMAPI
            // initialization.
            NMAPI.NmUtilities.RpSetUPrefTooltip(nToolTipID, 1);
        }

        /// <summary>
        /// Retrieve if tooltip is enabled.
        /// </summary>
        public static bool IsEnabled(int nToolTipID)
        {
            // Enabled when the stored preference is the 1 that EnableToolTip stores.
            int nResult = NMAPI.NmUtilities.RpGetUPrefTooltip(nToolTipID);
            return nResult == 1;
        }
    }
}
