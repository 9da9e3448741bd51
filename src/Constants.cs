/*
 * Shared compile-time values for the graph display: the message box caption, the default graph
 * header, colour counts, a start year, the zoom factor, scale and title font sizes and a fallback
 * maximum, plus enums for check results, time ranges and time selection modes.
 */
namespace CyroRel.Core
{
    public static class Constants
    {

        #region Constants


        //
        // Product constants
        //
        public const string             strMessageBoxCaptation              = "BradeNor Environmental Monitor Graphs";
        public const string             strDefaultGraphHeader               = "";


        //
        // Numerical constants
        // 
        public const int                nAmountAdvancedColors               = 50;
        public const int                nAmountBasicColors                  = 15;
        public const int                nStartYear                          = 1970;
        public const double             nZoomFactor                         = 0.5;
        public const float              nScaleFontSize                      = 12.0F;
        public const float              nTitleFontSize                      = 13.0F;
        public const int                nMaxValueIf0                        = 100;


        #endregion

        /// <summary>
        /// Members take the values 0 to 8 in declaration order, so NotMonitored is 0 and inserting
        /// or moving a member changes the integer of every member after it.
        /// </summary>
        public enum eNmResults
        {
            NotMonitored,
            Success,
            Error,
            Failure,
            Maintenance,
            OnHold,
            DependeeError,
            DependeeFailure,
            Uncertain
        }; 

        /// <summary>
        /// Unknown comes first, so it is 0, the value of an eTimeRange field that has not been
        /// assigned.
        /// </summary>
        public enum eTimeRange
        {
            Unknown,Hour, Day, Week, Month, Quarter, Year
        };

        public enum eTimeType
        {
            Last, Select
        };
    }
}
