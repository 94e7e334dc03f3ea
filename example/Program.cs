/*
 * A console host that starts the server application from the Welririx.settings file and runs one
 * command per invocation. The init command rebuilds the database and the output folders. The
 * schedule command asks CorrespondenceReport to schedule a general report. The process command
 * drives a stored schedule through the correspondence steps in a fixed order: before-create,
 * create, report load and execution, saving the Correspondence with one detail per contact, each
 * subtype's transform and after-hook, and finally after-save. Every command adds its Result to the
 * start Result, which is printed and mapped to exit code 0 or 1. Scalar and Print query the user's
 * provider so each step's stored rows can be inspected.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Correspondence;
using Welririx.Core.Generic.Security;
using Welririx.Core.Report;

namespace Welririx.Example
{
    /// <summary>
    /// The host's part: plays the application server's correspondence process around
    /// CorrespondenceReport, one command a step.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] p_asArgs)
        {
            // Relative paths such as the settings file, the data folder and the SQL scripts
            // resolve next to the executable rather than against the folder the program was
            // launched from.
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            Result result = ServerApplication.Start("Welririx.settings");
            // With no arguments the command takes the library's string default.
            string sCommand = p_asArgs.Length > 0 ? p_asArgs[0] : NullDefault.StringDefault;
            // A command runs only if the server started. The usage error below is reached when
            // start succeeded but the command name or argument count fits no branch: schedule
            // needs exactly six arguments after its name, and process needs at least a schedule
            // key.
            if (result.IsSuccess && sCommand == "init")
                result += Init();
            else if (result.IsSuccess && sCommand == "schedule" && p_asArgs.Length == 7)
                result += Schedule(p_asArgs[1], p_asArgs[2], p_asArgs[3], p_asArgs[4], int.Parse(p_asArgs[5]), p_asArgs[6]);
            else if (result.IsSuccess && sCommand == "process" && p_asArgs.Length >= 2)
                result += Process(int.Parse(p_asArgs[1]), p_asArgs.Skip(2).ToArray());
            else if (result.IsSuccess)
                result += new Result(1L, ResultSeverity.Error, "Usage: init | schedule <applet> <page> <reportId> <moniker> <key> <email> | process <scheduleKey> <subtype>...");
            // The combined Result of start and the command is what gets printed, so a start
            // failure shows even though no command ran.
            Console.Write(result.ToString());
            return result.IsSuccess ? 0 : 1;
        }

        /// <summary>
        /// Each get builds a new UserInfo from the UserName setting, so each command reads it once
        /// into a local and reuses that one instance.
        /// </summary>
        private static UserInfo User
        {
            get { return new UserInfo(ServerApplication.GetSetting("UserName")); }
        }

        /// <summary>
        /// Creates the database from the library's Schema.sql and the seed, and the folders the
        /// reports write to.
        /// </summary>
        public static Result Init()
        {
            Result result = Result.Success;
            Directory.CreateDirectory("data");
            // Deleting the old file makes the scripts below run against a fresh database rather
            // than one holding earlier rows.
            File.Delete(Path.Combine("data", "welririx.db"));
            UserInfo objUser = User;
            // Schema runs before Seed because the seed rows need the tables the schema creates.
            foreach (string sScript in new[] { "Schema.sql", "Seed.sql" })
            {
                // Each script's whole text is sent as one command.
                using (IDbCommand objCommand = objUser.GetProvider().CreateCommand(File.ReadAllText(sScript)))
                    objCommand.ExecuteNonQuery();
            }

            // The setup row named by the GeneralReportProcessSetupKey setting is loaded because
            // its CorrespondenceFilePath is one of the folders created below.
            IComponent objSetup = ServerApplication.NewComponent("Welririx.Core.Correspondence.CorrespondenceProcessSetup", objUser);
            objSetup.PrimaryKey = Converter.CastToInt(ServerApplication.GetSetting("GeneralReportProcessSetupKey"));
            result += objSetup.LoadByKey();
            string sXmlOutputPath = NullDefault.StringDefault;
            // The XmlOutput path is resolved by name into the local through the ref argument.
            result += CorrespondenceUtility.GetCorrespondencePathStringByPathName("XmlOutput", ref sXmlOutputPath);
            // The three folders the reports write to are the setup's correspondence file path, the
            // XML output path and Reports.config's export path. Each ensure result is added, so
            // one failure marks Init as failed.
            foreach (string sPath in new[] { ((ICorrespondenceProcessSetup)objSetup).CorrespondenceFilePath, sXmlOutputPath, ServerApplication.ReportsConfig.Config.ReportFileExportPath })
                result += ServerApplication.EnsurePathExists(sPath);

            // The seeded tables are printed so the fresh state can be checked.
            foreach (string sTable in new[] { "Contact", "CorrespondenceProcessSetup", "UserAccess" })
                Print(objUser, "SELECT * FROM " + sTable);
            return result;
        }

        /// <summary>
        /// Schedules the applet page's general report for the business object.
        /// </summary>
        public static Result Schedule(string p_sApplet, string p_sPage, string p_sReportId, string p_sMoniker, int p_nKey, string p_sEmail)
        {
            UserInfo objUser = User;
            CorrespondenceReport objReport = (CorrespondenceReport)ServerApplication.NewComponent("Welririx.Core.Report.CorrespondenceReport", objUser);
            // This query returns the newest schedule row, and Scalar takes only its first column,
            // the key.
            string sLast = "SELECT CorrespondenceScheduleKey, XMLParameterList FROM CorrespondenceSchedule ORDER BY CorrespondenceScheduleKey DESC LIMIT 1";
            // On an empty table this is null.
            object objBefore = Scalar(objUser, sLast);
            Result result = objReport.ScheduleGeneralReport(p_sApplet, p_sPage, p_sReportId, p_sMoniker, p_nKey, p_sEmail);
            // The row is printed only when the newest key changed, meaning scheduling inserted a
            // row. For example, key 4 before and 5 after prints; 4 both times prints nothing. The
            // static Equals compares boxed keys by value and handles null.
            if (!Equals(objBefore, Scalar(objUser, sLast)))
                Print(objUser, sLast);
            return result;
        }

        /// <summary>
        /// Runs the correspondence process of a schedule for the given subtypes.
        /// </summary>
        public static Result Process(int p_nScheduleKey, string[] p_asSubtypes)
        {
            UserInfo objUser = User;
            // The schedule row supplies the parameter XML and is the argument of every step below.
            ICorrespondenceSchedule objSchedule = LoadSchedule(objUser, p_nScheduleKey);
            // One CorrespondenceReport object serves both as the process main and as the report,
            // so state set through one interface is seen through the other.
            ICorrespondenceMain objMain = (ICorrespondenceMain)ServerApplication.NewComponent("Welririx.Core.Report.CorrespondenceReport", objUser);
            ICorrespondenceReport objReport = (ICorrespondenceReport)objMain;
            // The schedule's parameter XML is copied to the main before any hook runs.
            objMain.XMLParameterList = objSchedule.XMLParameterList;

            IComponentCollection objComponents;
            DataTable dtContacts;
            // Before-create must run ahead of create. Create returns the business components and
            // the contact table through its out parameters.
            Result result = objMain.BeforeCreateCorrespondence(objSchedule);
            result += objMain.CreateCorrespondence(objSchedule, out objComponents, out dtContacts);
            // Without contact rows there is nothing to save details for, so the command stops
            // here, as it does on any failure so far.
            if (!result.IsSuccess || dtContacts == null)
                return result;
            foreach (DataRow drContact in dtContacts.Rows)
                Console.WriteLine("Contact row: EntityKey={0} ContactKey={1} EMail={2} CustomEmailSubject={3} DeliveryOption={4}", drContact["EntityKey"], drContact["ContactKey"], drContact["EMail"], drContact["CustomEmailSubject"], drContact["DeliveryOption"]);

            // The parameters are declared as object because the deserializer takes them by ref as
            // object; the cast afterwards reads the report id from them.
            object objParameters = new CorrespondenceReportParameters();
            result += CorrespondenceUtility.DeSerializeParameterListXMLToObject(objSchedule.XMLParameterList, ref objParameters);
            objReport.ReportId = ((CorrespondenceReportParameters)objParameters).ReportID;
            result += objReport.Load();
            Console.WriteLine("Report: ReportName={0} ReportType={1} ReportOutputType={2} KeywordReportXSLTFile={3} ReportOutputFileExtention={4}", objReport.ReportName, objReport.ReportType, objReport.ReportOutputType, objReport.KeywordReportXSLTFile, objReport.ReportOutputFileExtention);

            string sContent = NullDefault.StringDefault;
            string sSavedPath = NullDefault.StringDefault;
            // SSRS reports are not executed here, so their content and saved path keep the string
            // default.
            if (objReport.ReportType != "SSRS")
            {
                // Execution uses the first subtype given, or View when none was passed.
                result += objReport.ExecuteCorrespondenceReport(objReport.ReportId, p_asSubtypes.FirstOrDefault() ?? "View", objSchedule, objComponents, out sContent, out sSavedPath);
                Console.WriteLine("Saved report: {0}{1}{2}", sSavedPath, Environment.NewLine, sContent);
            }
            // Nothing is saved once any earlier step has failed.
            if (!result.IsSuccess)
                return result;

            ICorrespondence objCorrespondence = (ICorrespondence)ServerApplication.NewComponent("Welririx.Core.Correspondence.Correspondence", objUser);
            objCorrespondence.CorrespondenceSchedule.CorrespondenceScheduleKey = p_nScheduleKey;
            objCorrespondence.CorrespondenceXml = sContent;
            // Only Keyword reports record the saved file path; every other type stores the string
            // default.
            objCorrespondence.CorrespondenceXmlPath = objReport.ReportType == "Keyword" ? sSavedPath : NullDefault.StringDefault;
            // Each contact row gets one detail with the same content and a subject taken from that
            // row's CustomEmailSubject.
            foreach (DataRow drContact in dtContacts.Rows)
            {
                ICorrespondenceDetail objDetail = (ICorrespondenceDetail)ServerApplication.NewComponent("Welririx.Core.Correspondence.CorrespondenceDetail", objUser);
                objDetail.CorrespondenceDetailXml = sContent;
                objDetail.Subject = Converter.CastToString(drContact["CustomEmailSubject"]);
                objCorrespondence.CorrespondenceDetails.Add(objDetail);
            }
            // The flag asks Add to save the detail collection together with the correspondence
            // row.
            objCorrespondence.ProcessCollectionsRecursively = true;
            result += objCorrespondence.Add();

            // The schedule is read again after the save, so the subtype steps see its current
            // stored row.
            objSchedule = LoadSchedule(objUser, p_nScheduleKey);
            foreach (string sSubtype in p_asSubtypes)
            {
                bool bContinue;
                // Every subtype is transformed. Only the five known names also get their
                // after-hook; any other name gets just the transform.
                result += objReport.TransformCorrespondenceReport(sSubtype, objSchedule, sContent);
                switch (sSubtype)
                {
                    case "View": result += objMain.AfterCreateViewSubreport(objSchedule, out bContinue); break;
                    case "Print": result += objMain.AfterCreatePrintSubreport(objSchedule, out bContinue); break;
                    case "Attachment": result += objMain.AfterCreateAttachmentSubreport(objSchedule, out bContinue); break;
                    case "Body": result += objMain.AfterCreateBodySubreport(objSchedule, out bContinue); break;
                    case "Subject": result += objMain.AfterCreateSubjectSubreport(objSchedule, out bContinue); break;
                }
            }
            // After-save runs once, after all subtypes.
            result += objMain.AfterSaveCorrespondence(objCorrespondence);

            // Binding @Key to the schedule key lists the correspondence rows and their details
            // written above.
            Print(objUser, "SELECT CorrespondenceKey, CorrespondenceFilePath, FileName FROM Correspondence WHERE CorrespondenceScheduleKey = @Key", p_nScheduleKey);
            Print(objUser, "SELECT d.CorrespondenceKey, CorrespondenceDetailKey, Subject, Body, CorrespondenceDetailFilePath FROM CorrespondenceDetail d JOIN Correspondence c ON c.CorrespondenceKey = d.CorrespondenceKey WHERE c.CorrespondenceScheduleKey = @Key", p_nScheduleKey);
            return result;
        }

        private static ICorrespondenceSchedule LoadSchedule(UserInfo p_objUser, int p_nScheduleKey)
        {
            IComponent objSchedule = ServerApplication.NewComponent("Welririx.Core.Correspondence.CorrespondenceSchedule", p_objUser);
            // The key is set before loading because loading reads the row of that key.
            objSchedule.PrimaryKey = p_nScheduleKey;
            objSchedule.LoadByKey();
            return (ICorrespondenceSchedule)objSchedule;
        }

        private static object Scalar(UserInfo p_objUser, string p_sSql)
        {
            // ExecuteScalar gives the first column of the first row, or null when the query
            // returns no row.
            using (IDbCommand objCommand = p_objUser.GetProvider().CreateCommand(p_sSql))
                return objCommand.ExecuteScalar();
        }

        /// <summary>
        /// Prints the rows of a query, a "column=value" list a row; @Key takes the key given.
        /// </summary>
        private static void Print(UserInfo p_objUser, string p_sSql, int p_nKey = 0)
        {
            // Every query gets an @Key parameter, defaulting to 0, whether or not its text uses
            // it.
            using (IDbCommand objCommand = p_objUser.GetProvider().CreateCommand(p_sSql))
            {
                IDbDataParameter objKey = objCommand.CreateParameter();
                objKey.ParameterName = "@Key";
                objKey.Value = p_nKey;
                objCommand.Parameters.Add(objKey);
                using (IDataReader objReader = objCommand.ExecuteReader())
                {
                    // Each row prints as one line of name=value pairs joined by spaces, for
                    // example "CorrespondenceKey=3 FileName=a.pdf".
                    while (objReader.Read())
                        Console.WriteLine(string.Join(" ", Enumerable.Range(0, objReader.FieldCount).Select(i => objReader.GetName(i) + "=" + Converter.CastToString(objReader.GetValue(i)))));
                }
            }
        }
    }
}
