/*
 * Declares the contracts of the correspondence process. They cover the stored components (process
 * setup, schedule, correspondence and detail), the report that renders a correspondence, and the
 * hooks a correspondence component supplies around creating, saving and sending. The component
 * interfaces build on IComponent and are implemented by the classes of this namespace. The process
 * setup is read-only, while the schedule, correspondence and detail expose setters for their
 * fields.
 */
using System.Data;
using Welririx.Core.Business;

namespace Welririx.Core.Correspondence
{
    /// <summary>
    /// How a correspondence reaches its recipient.
    /// </summary>
    public enum CorrespondenceDelivery
    {
        /// <summary>
        /// CorrespondenceProcessSetup casts its stored int to this enum, so these numbers are the
        /// stored values; an empty field gives None.
        /// </summary>
        None = 0,
        Print = 1,
        Email = 2
    }

    public interface ICorrespondenceProcessSetup : IComponent
    {
        int CorrespondenceProcessSetupKey { get; }
        string CorrespondenceFilePath { get; }
        bool IsSavedInFileSystem { get; }
        CorrespondenceDelivery CorrespondenceDelivery { get; }
    }

    public interface ICorrespondenceSchedule : IComponent
    {
        /// <summary>
        /// The setter lets a caller point a schedule at an existing row by its key.
        /// </summary>
        int CorrespondenceScheduleKey { get; set; }
        ICorrespondenceProcessSetup CorrespondenceProcessSetup { get; }
        IComponentCollection Correspondences { get; }
        string XMLParameterList { get; set; }
    }

    public interface ICorrespondence : IComponent
    {
        string CorrespondenceXml { get; set; }
        string CorrespondenceXmlPath { get; set; }
        string CorrespondenceText { get; set; }
        string CorrespondenceFilePath { get; set; }
        string FileName { get; set; }
        IComponentCollection CorrespondenceDetails { get; }
        ICorrespondenceSchedule CorrespondenceSchedule { get; }
        /// <summary>
        /// Correspondence does not declare these members itself, so its base class Component must
        /// supply them; the transaction calls are keyed by a token string.
        /// </summary>
        bool ProcessCollectionsRecursively { get; set; }
        Result BeginTransaction(string p_sToken);
        Result CommitTransaction(string p_sToken);
        Result RollBackTransaction(string p_sToken);
    }

    public interface ICorrespondenceDetail : IComponent
    {
        string CorrespondenceDetailXml { get; set; }
        string Subject { get; set; }
        string Body { get; set; }
        string CorrespondenceDetailFilePath { get; set; }
    }

    /// <summary>
    /// The report side of a correspondence process, as the process calls it.
    /// </summary>
    public interface ICorrespondenceReport
    {
        int ReportId { get; set; }
        string ReportName { get; }
        string ReportType { get; }
        string ReportOutputType { get; }
        string KeywordReportXSLTFile { get; }
        string ReportOutputFileExtention { get; }
        Result Load();
        /// <summary>
        /// Two overloads: one takes the report id as a parameter and the other has none. Both
        /// return the rendered content and the saved path through out parameters.
        /// </summary>
        Result ExecuteCorrespondenceReport(int nReportID, string sReportSubType, ICorrespondenceSchedule objCorrespondenceSchedule, IComponentCollection objComponentCollection, out string sReportContent, out string sSavedReportPath);
        Result ExecuteCorrespondenceReport(string sReportSubType, ICorrespondenceSchedule objCorrespondenceSchedule, IComponentCollection objComponentCollection, out string sReportContent, out string sSavedReportPath);
        Result TransformCorrespondenceReport(string sReportSubType, ICorrespondenceSchedule objCorrespondenceSchedule, string reportContent);
    }

    /// <summary>
    /// The steps of a correspondence process that a correspondence component takes part in.
    /// </summary>
    public interface ICorrespondenceMain
    {
        string XMLParameterList { get; set; }
        Result BeforeCreateCorrespondence(ICorrespondenceSchedule p_objCorrespondenceSchedule);
        /// <summary>
        /// Returns both the sorted components and a DataTable of account contacts through out
        /// parameters.
        /// </summary>
        Result CreateCorrespondence(ICorrespondenceSchedule p_objCorrespondenceSchedule, out IComponentCollection p_objSortedComponents, out DataTable p_dtAccountContacts);
        /// <summary>
        /// Each After…Subreport hook returns a p_bContinueProcess flag through an out parameter
        /// besides its Result, so an implementation must assign the flag on every path.
        /// </summary>
        Result AfterCreateViewSubreport(ICorrespondenceSchedule p_objCorrespondenceSchedule, out bool p_bContinueProcess);
        Result AfterCreatePrintSubreport(ICorrespondenceSchedule p_objCorrespondenceSchedule, out bool p_bContinueProcess);
        Result AfterCreateAttachmentSubreport(ICorrespondenceSchedule p_objCorrespondenceSchedule, out bool p_bContinueProcess);
        Result AfterCreateBodySubreport(ICorrespondenceSchedule p_objCorrespondenceSchedule, out bool p_bContinueProcess);
        Result AfterCreateSubjectSubreport(ICorrespondenceSchedule p_objCorrespondenceSchedule, out bool p_bContinueProcess);
        Result AfterSaveCorrespondence(ICorrespondence p_objCorrespondence);
        Result AfterSendCorrespondence(ICorrespondence p_objCorrespondence);
    }
}
