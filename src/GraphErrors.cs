/*
 * Defines the program's numeric result codes and turns any code into a display message.
 * GetErrorMessage formats the code together with a description from a private switch, which covers
 * the codes declared here and passes every other value to the configuration component held by
 * NMAPI. That fallback needs NMAPI.InitializeClass to have created the component; until then,
 * unknown codes get a fixed load-failure text. Zero means success, the same value NMAPI compares
 * component LastError results against.
 */
namespace CyroRel.Core
{
    public static class GraphErrors
    {
        public const int CyroRel_SUCCESS = (0);
        public const int CyroRel_GENERIC = (1);
        /// <summary>
        /// Codes from 20001 up belong to this program, and the switch below gives each of them a
        /// fixed text.
        /// </summary>
        public const int NMAPI_CREATEUTILITIESCLASSFAILED = (20001);
        public const int LOGGER_CREATEFILEFAILED = (20002);
        public const int CyroRel_FAILED_LOCATE_GRAPHSFOLDER = (20004);
        public const int TRANS_OPENDBFAILED = (20005);
        public const int CyroRel_FAILED_LOAD_CONNECTIONSTRING = (20006);
        public const int TRANS_EXECQUERYFAILED = (20007);
        public const int GRAPHFILE_MISSING = (20008);
        public const int CyroRel_INVALID_XML_TYPE = (20009);
        public const int CyroRel_INVALID_XML_FORMAT = (20010);
        public const int CyroRel_FAILED_PRINT_DOCUMENT = (20011);
        public const int CyroRel_FAILED_SAVE_PDF = (20012);
        public const int CyroRel_FAILED_COMMANDLINE_FIND_CHECK = (20013);
        public const int CyroRel_NOTSUPPORTED_MYSQL = (20014);
        public const int CyroRel_INVALID_PERIODAMOUNT_FORMAT = (20015);
        public const int CyroRel_CHECKID_NOTEXISTING = (20016);
        public const int CyroRel_INVALID_CHECKID_FORMAT = (20017);
        public const int CyroRel_INVALID_COMMANDLINE = (20018);
        public const int CyroRel_INVALID_PERIODTYPE = (20019);

        /// <summary>
        /// Return the error description of a specific error ID
        /// </summary>
        private static string GetErrorDescription(int nErrorCode)
        {
            // Every constant declared above has its own case, so only values outside that set
            // reach the default.
            switch (nErrorCode)
            {
                case CyroRel_SUCCESS:
                    return "Success";
                case CyroRel_GENERIC:
                    return "Generic";
                case NMAPI_CREATEUTILITIESCLASSFAILED:
                    return "Failed to initialize NMUtilitiesClass.";
                case LOGGER_CREATEFILEFAILED:
                    return "Failed to initialize LoggerClass.";
                case CyroRel_FAILED_LOCATE_GRAPHSFOLDER:
                    return "Unable to locate the graphs folder.";
                case TRANS_OPENDBFAILED:
                    return "Unable to open database connection.";
                case CyroRel_FAILED_LOAD_CONNECTIONSTRING:
                    return "Failed to load the connection string.";
                case TRANS_EXECQUERYFAILED:
                    return "Failed to execute query.";
                case GRAPHFILE_MISSING:
                    return "Failed to located XML graph file.";
                case CyroRel_INVALID_XML_TYPE:
                    return "Invalid XML period type found in XML file.";
                case CyroRel_INVALID_XML_FORMAT:
                    return "Invalid XML format.";
                case CyroRel_FAILED_PRINT_DOCUMENT:
                    return "Failed to print the document.";
                case CyroRel_FAILED_SAVE_PDF:
                    return "Failed to create PDF document.";
                case CyroRel_FAILED_COMMANDLINE_FIND_CHECK:
                    return ("Selected Check ID from the commandline was not found.");
                case CyroRel_NOTSUPPORTED_MYSQL:
                    return "MySQL is currently not supported";
                case CyroRel_INVALID_PERIODAMOUNT_FORMAT:
                    return "Invalid period format.";
                case CyroRel_CHECKID_NOTEXISTING:
                    return "Check ID(s) do not exist in the 'Checks' table in the Statistical Database.";
                case CyroRel_INVALID_CHECKID_FORMAT:
                    return "Check ID(s) format error.";
                case CyroRel_INVALID_COMMANDLINE:
                    // This text names the expected argument form for the executable, so it is what
                    // a user sees after a bad command line.
                    return "incorrect number of arguments: CyroRel.exe [strCheckID;strCheckID].";
                case CyroRel_INVALID_PERIODTYPE:
                    return "Invalid PERIODTYPE specified. 0 = Last 1 = This.";
                default:
                    // Any other value, such as a LastError code passed straight through from the
                    // configuration component, is looked up in that component instead.
                    return GetErrorFromAPI(nErrorCode);
            }
        }

        /// <summary>
        /// Return the error message text of a specific error code from the Api.
        /// </summary>
        public static string GetErrorFromAPI(int nErrorCode)
        {
            // ObjNmConfig is assigned only after NMAPI.InitializeClass has created the utilities
            // object. A failure at that early step, or a call before initialization, therefore
            // lands here.
            if (NMAPI.ObjNmConfig == null)
                return "Failed to load AxNmCfg.dll";
            return NMAPI.ObjNmConfig.GetErrorDescription(nErrorCode);
        }

        /// <summary>
        /// Returns the error description for an error code.
        /// </summary>
        public static string GetErrorMessage(int iErrorCode)
        {
            // Example: GetErrorMessage(20008) returns "Error 20008: Failed to located XML graph
            // file.", while an undeclared code such as 5 returns "Error 5: " followed by the
            // component's text.
            return string.Format("Error {0}: {1}", iErrorCode, GetErrorDescription(iErrorCode));
        }
    }
}
