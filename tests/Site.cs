/*
 * Base class for the report tests. Its constructor copies the example site's settings, config, SQL
 * files and reports into a new temp folder and makes that folder current. It then starts the
 * application, runs the example's Init and creates the user clerk. Dispose returns to the previous
 * directory and deletes the folder. The helpers schedule a report and read back its key, reload
 * schedules, correspondence and reports from the database, edit site files, and read files through
 * stored paths. Relative paths such as data/Export therefore resolve inside each test's own
 * folder.
 */
using System;
using System.Data;
using System.IO;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Correspondence;
using Welririx.Core.Generic.Security;
using Welririx.Core.Report;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Welririx.Tests
{
    /// <summary>
    /// A fresh copy of the example's site (settings, Reports.config, reports, database) in a
    /// folder of its own, made current, for each test.
    /// </summary>
    public abstract class Site : IDisposable
    {
        private readonly string m_sPreviousDirectory = Directory.GetCurrentDirectory();
        /// <summary>
        /// The "N" format gives 32 hex digits with no hyphens, so each test instance gets a folder
        /// of its own.
        /// </summary>
        protected readonly string m_sFolder = Path.Combine(Path.GetTempPath(), "welririx-" + Guid.NewGuid().ToString("N"));
        protected readonly UserInfo m_objUser;

        protected Site()
        {
            string sBase = AppDomain.CurrentDomain.BaseDirectory;
            Directory.CreateDirectory(Path.Combine(m_sFolder, "Reports"));
            foreach (string sFile in new[] { "Welririx.settings", "Reports.config", "Schema.sql", "Seed.sql" })
                File.Copy(Path.Combine(sBase, sFile), Path.Combine(m_sFolder, sFile));
            foreach (string sFile in Directory.GetFiles(Path.Combine(sBase, "Reports")))
                File.Copy(sFile, Path.Combine(m_sFolder, "Reports", Path.GetFileName(sFile)));
            // This must come before Start, because the settings file is named by a relative path.
            Directory.SetCurrentDirectory(m_sFolder);
            Assert.True(ServerApplication.Start("Welririx.settings").IsSuccess);
            // Both calls are asserted, so a site that fails to start fails the test while it is
            // being constructed.
            Assert.True(Example.Program.Init().IsSuccess);
            m_objUser = new UserInfo("clerk");
        }

        public void Dispose()
        {
            // Moves out of the folder before deleting it recursively, since it is still the
            // current directory.
            Directory.SetCurrentDirectory(m_sPreviousDirectory);
            Directory.Delete(m_sFolder, true);
        }

        /// <summary>
        /// Replaces text in a shipped report file of this site.
        /// </summary>
        protected void Edit(string p_sFile, string p_sOld, string p_sNew)
        {
            string sFile = Path.Combine(m_sFolder, p_sFile);
            string sText = File.ReadAllText(sFile);
            // Asserting that the old text is present makes an edit that matches nothing fail the
            // test instead of quietly changing nothing. Replace changes every occurrence.
            Assert.Contains(p_sOld, sText);
            File.WriteAllText(sFile, sText.Replace(p_sOld, p_sNew));
        }

        /// <summary>
        /// Stores a schedule of the general report's process setup with these parameters.
        /// </summary>
        protected int Schedule(int p_nReportId, int p_nEntityKey, int p_nContactKey = 1, string p_sEmail = "ann.archer@example.org", string p_sMoniker = "Welririx.Resources.Contact")
        {
            // The defaults are contact key 1, Ann Archer's e-mail and the Contact moniker. The
            // tests vary only the report id and the entity key.
            CorrespondenceReportParameters objParameters = new CorrespondenceReportParameters { ReportID = p_nReportId, CallerPrimaryBusinessObjectPrimaryKey = p_nEntityKey, CallerPrimaryBusinessObjectMoniker = p_sMoniker, EmailTo = p_sEmail, ContactKey = p_nContactKey };
            string sXml = null;
            Assert.True(CorrespondenceUtility.SerializeParameterListObjectToXML(objParameters, ref sXml).IsSuccess);
            Assert.True(CorrespondenceUtility.ScheduleCorrespondence((ICorrespondenceProcessSetup)ServerApplication.NewComponent("Welririx.Core.Correspondence.CorrespondenceProcessSetup", m_objUser), sXml).IsSuccess);
            // The new schedule is taken to be the one with the highest key. That holds only
            // because tests never run at the same time.
            return LastScheduleKey();
        }

        protected int LastScheduleKey()
        {
            // IFNULL turns the NULL that MAX gives on an empty table into 0.
            using (IDbCommand objCommand = m_objUser.GetProvider().CreateCommand("SELECT IFNULL(MAX(CorrespondenceScheduleKey), 0) FROM CorrespondenceSchedule"))
                return Convert.ToInt32(objCommand.ExecuteScalar());
        }

        protected ICorrespondenceSchedule LoadSchedule(int p_nScheduleKey)
        {
            IComponent objSchedule = ServerApplication.NewComponent("Welririx.Core.Correspondence.CorrespondenceSchedule", m_objUser);
            objSchedule.PrimaryKey = p_nScheduleKey;
            Assert.True(objSchedule.LoadByKey().IsSuccess);
            return (ICorrespondenceSchedule)objSchedule;
        }

        /// <summary>
        /// The stored correspondence of the schedule, read anew from the database.
        /// </summary>
        protected ICorrespondence StoredCorrespondence(int p_nScheduleKey)
        {
            // Only the first correspondence is returned. Every test here stores one per schedule.
            return (ICorrespondence)LoadSchedule(p_nScheduleKey).Correspondences[0];
        }

        protected CorrespondenceReport NewReport()
        {
            return (CorrespondenceReport)ServerApplication.NewComponent("Welririx.Core.Report.CorrespondenceReport", m_objUser);
        }

        /// <summary>
        /// A new CorrespondenceReport with that report's definition loaded, as the host loads it.
        /// </summary>
        protected CorrespondenceReport LoadReport(int p_nReportId)
        {
            CorrespondenceReport objReport = NewReport();
            objReport.ReportId = p_nReportId;
            // ReportId must be set before Load, which reads the definition for that id.
            objReport.Load();
            return objReport;
        }

        protected static string ReadFile(string p_sPath)
        {
            // Stored paths use backslashes, which are swapped for the platform's separator. For
            // example, "data/Export\x.txt" becomes "data/Export/x.txt" on Unix.
            return File.ReadAllText(p_sPath.Replace('\\', Path.DirectorySeparatorChar));
        }
    }
}
