/*
 * Holds what a graph window draws: a definition with title, description, check-type and period
 * settings, plus a list of checks, each with an ID, host, display name, line color and an integer
 * top data ID. CyroRelsDrawingInfo creates an empty definition and an empty list,
 * AddGraphCheckInfo appends checks, and SetGraphCheckLineColor recolors one of them by ID.
 * Constructors and methods trace entry and exit through Logger with ">>" and "<<" prefixes, which
 * Logger uses to indent nested calls.
 */
namespace CyroRel.Core
{
    using System.Drawing;

    /// <summary>
    /// A plain settable bag with no validation; every field stays null or zero until a caller
    /// assigns it.
    /// </summary>
    public class CyroRelsDrawingDef
    {
        private string m_strTitle;
        private string m_strCheckType;
        private string m_strDescription;
        private int m_nCheckTypeID;
        private int m_nCheckPeriodUnit;
        private int m_nCheckPeriodAmount;

        public string StrTitle
        {
            get { return m_strTitle; }
            set { m_strTitle = value; }
        }

        public string strCheckType
        {
            get { return m_strCheckType; }
            set { m_strCheckType = value; }
        }

        public string StrDescription
        {
            get { return m_strDescription; }
            set { m_strDescription = value; }
        }

        public int NCheckTypeID
        {
            get { return m_nCheckTypeID; }
            set { m_nCheckTypeID = value; }
        }

        public int NCheckPeriodUnit
        {
            get { return m_nCheckPeriodUnit; }
            set { m_nCheckPeriodUnit = value; }
        }

        public int NCheckPeriodAmount
        {
            get { return m_nCheckPeriodAmount; }
            set { m_nCheckPeriodAmount = value; }
        }
    }

    /// <summary>
    /// Data-structure holding information about an Graph's check.
    /// </summary>
    public class CyroRelInfo
    {
        /// <summary>
        /// ID, host and display name have no setters, so the constructor fixes them; only the line
        /// color and top data ID can change later.
        /// </summary>
        private int m_nCheckID;
        private string m_strHost;
        private string m_strDisplayName;
        private Color m_clrLineColor;
        private int m_nTopGraphDataID;

        public int NCheckID
        {
            get { return m_nCheckID; }
        }

        public string StrHost
        {
            get { return m_strHost; }
        }

        public string StrDisplayName
        {
            get { return m_strDisplayName; }
        }

        public Color ClrLineColor
        {
            get { return m_clrLineColor; }
            set { m_clrLineColor = value; }
        }

        public int NTopGraphDataID
        {
            get { return m_nTopGraphDataID; }
            set { m_nTopGraphDataID = value; }
        }

        public CyroRelInfo(int nCheckID, string strHost, string strDisplayName, Color clrLineColor)
        {
            // The color argument is not formatted into the trace, which shows it as "[..]".
            Logger.WriteLine(string.Format(">> CyroRelInfo::CyroRelInfo( nCheckID:[{0}], strHost:[{1}], strDisplayName:[{2}], clrLineColor:[..]", nCheckID, strHost, strDisplayName));
            m_nCheckID = nCheckID;
            m_strHost = strHost;
            m_strDisplayName = strDisplayName;
            m_clrLineColor = clrLineColor;
            Logger.WriteLine(string.Format("<< CyroRelInfo::CyroRelInfo"));
        }
    }

    /// <summary>
    /// Data-structure holding graph information about checks in an Graph.
    /// </summary>
    public class CyroRelsDrawingInfo
    {
        /// <summary>
        /// Graph's information for drawing.
        /// </summary>
        public CyroRelsDrawingDef m_Def;
        private System.Collections.Generic.List<CyroRelInfo> m_lstGraphs;

        /// <summary>
        /// Collection of Checks in the Graph.
        /// </summary>
        public System.Collections.Generic.List<CyroRelInfo> LstGraphs
        {
            // The getter returns the list itself, so callers can add or remove entries directly,
            // without the logging that AddGraphCheckInfo does.
            get { return m_lstGraphs; }
        }

        /// <summary>
        /// Creates an empty instance of CyroRelsDrawingInfo
        /// </summary>
        public CyroRelsDrawingInfo()
        {
            Logger.WriteLine(">> CyroRelsDrawingInfo::CyroRelsDrawingInfo");
            m_Def = new CyroRelsDrawingDef();
            m_lstGraphs = new System.Collections.Generic.List<CyroRelInfo>();
            Logger.WriteLine(string.Format("<< CyroRelsDrawingInfo::CyroRelsDrawingInfo"));
        }

        /// <summary>
        /// Add one check to the collection of LstGraphs.
        /// </summary>
        /// <param name="nCheckID">Selected Check ID.</param>
        /// <param name="strHost">Selected Check host.</param>
        /// <param name="strDisplayName">Selected Check name.</param>
        /// <param name="clrLineColor">Selected Check color.</param>
        public void AddGraphCheckInfo(int nCheckID, string strHost, string strDisplayName, Color clrLineColor)
        {
            // Trace entries from this method read AddGraphInfo, which is the text to search for in
            // the log.
            Logger.WriteLine(string.Format(">> CyroRelsDrawingInfo::AddGraphInfo( nCheckID:[{0}], strHost:[{1}], strDisplayName:[{2}], clrLineColor:[..]", nCheckID, strHost, strDisplayName));
            // No check for an existing ID is made, so the same check ID can be added twice. The
            // CyroRelInfo constructor runs between this method's ">>" and "<<" lines, so its trace
            // appears one indent level deeper.
            m_lstGraphs.Add(new CyroRelInfo(nCheckID, strHost, strDisplayName, clrLineColor));
            Logger.WriteLine(string.Format("<< CyroRelsDrawingInfo::AddGraphInfo"));
        }

        /// <summary>
        /// Changes the selected Check color for one of the checks in the Collection.
        /// </summary>
        public void SetGraphCheckLineColor(int nCheckID, Color clrNewLineColor)
        {
            Logger.WriteLine(string.Format(">> CyroRelsDrawingInfo::ChangeGraphCheckLineColor"));
            // A linear search that recolors only the first entry with a matching ID; if nothing
            // matches, no entry changes and no error is reported. Trace entries here read
            // ChangeGraphCheckLineColor.
            for (int nIndex = 0; nIndex < m_lstGraphs.Count; nIndex++)
            {
                if (m_lstGraphs[nIndex].NCheckID == nCheckID)
                {
                    m_lstGraphs[nIndex].ClrLineColor = clrNewLineColor;
                    break;
                }
            }
            Logger.WriteLine(string.Format("<< CyroRelsDrawingInfo::ChangeGraphCheckLineColor"));
        }
    }
}
