/*
 * Exercises CorrespondenceReport against the test site's data: scheduling a general report,
 * creating correspondence from a stored schedule, and loading a report definition by id. Each test
 * checks the Result's IsSuccess or HasFailed and the text of its entries, then what was stored or
 * produced. Two tests change shared state partway through. One grants an access id in the
 * database, and the other edits Reports.config and restarts ServerApplication, so that later steps
 * see the changed data.
 */
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Correspondence;
using Welririx.Core.Report;
using Xunit;

namespace Welririx.Tests
{
    /// <summary>
    /// Scheduling a general report, creating its correspondence, and loading its definition.
    /// </summary>
    public class CorrespondenceTests : Site
    {
        [Fact]
        public void ScheduleGeneralReport_StoresScheduleOfTheGeneralReportSetup()
        {
            Result result = NewReport().ScheduleGeneralReport("Contacts", "Contact", "ContactLetter", "Welririx.Resources.Contact", 2, "ann.archer@example.org");

            Assert.True(result.IsSuccess, result.ToString());
            ICorrespondenceSchedule objSchedule = LoadSchedule(LastScheduleKey());
            object objParameters = new CorrespondenceReportParameters();
            // DeSerializeParameterListXMLToObject takes its target by ref as object, so the target
            // starts as an empty CorrespondenceReportParameters and is cast back once it has been
            // filled.
            Assert.True(CorrespondenceUtility.DeSerializeParameterListXMLToObject(objSchedule.XMLParameterList, ref objParameters).IsSuccess);
            CorrespondenceReportParameters objRead = (CorrespondenceReportParameters)objParameters;
            // "ContactLetter" resolves to report 101, and the 2 passed to ScheduleGeneralReport
            // comes back as the caller's primary key.
            Assert.Equal(101, objRead.ReportID);
            Assert.Equal(2, objRead.CallerPrimaryBusinessObjectPrimaryKey);
            Assert.Equal("EMAIL", objRead.SendEmailAs);
            Assert.Equal(2, objSchedule.CorrespondenceProcessSetup.CorrespondenceProcessSetupKey);
        }

        [Fact]
        public void ScheduleGeneralReport_NeedsTheReportsAccessId()
        {
            Result result = NewReport().ScheduleGeneralReport("Contacts", "Contact", "ContactAudit", "Welririx.Resources.Contact", 2, "ann.archer@example.org");

            Assert.False(result.IsSuccess);
            // A denied report adds entry 3646006 naming the required id, and no schedule is
            // written, so the last schedule key stays 0.
            Assert.Contains("3646006: User does not have access to this report; Id required: 900.", result.ToString());
            Assert.Equal(0, LastScheduleKey());

            // Granting AccessId 900 to user 'clerk' lets the same call succeed, and it stores
            // schedule 1.
            using (IDbCommand objCommand = m_objUser.GetProvider().CreateCommand("INSERT INTO UserAccess (UserName, AccessId) VALUES ('clerk', 900)"))
                objCommand.ExecuteNonQuery();
            Assert.True(NewReport().ScheduleGeneralReport("Contacts", "Contact", "ContactAudit", "Welririx.Resources.Contact", 2, "ann.archer@example.org").IsSuccess);
            Assert.Equal(1, LastScheduleKey());
        }

        /// <summary>
        /// Keeps the order a caller needs: the report is given the schedule's XMLParameterList
        /// before CreateCorrespondence runs, which then hands back the components and the contacts
        /// table.
        /// </summary>
        private Result CreateCorrespondence(int p_nScheduleKey, out IComponentCollection p_objComponents, out DataTable p_dtContacts)
        {
            ICorrespondenceSchedule objSchedule = LoadSchedule(p_nScheduleKey);
            CorrespondenceReport objReport = NewReport();
            objReport.XMLParameterList = objSchedule.XMLParameterList;
            return objReport.CreateCorrespondence(objSchedule, out p_objComponents, out p_dtContacts);
        }

        [Fact]
        public void CreateCorrespondence_TakesDeliveryFromTheContact()
        {
            IComponentCollection objComponents;
            DataTable dtContacts;
            // The asserts read Schedule(101, 3, 2) as report 101, entity key 3 and contact key 2;
            // the delivery option then comes from contact 2.
            Result result = CreateCorrespondence(Schedule(101, 3, 2), out objComponents, out dtContacts);

            Assert.True(result.IsSuccess, result.ToString());
            Assert.Equal(3, objComponents[0].PrimaryKey);
            Assert.Equal("Brook", objComponents[0].GetProperty("LastName"));
            DataRow drContact = dtContacts.Rows[0];
            Assert.Equal(3, drContact["EntityKey"]);
            Assert.Equal(2, drContact["ContactKey"]);
            // DeliveryOption holds the enum's int value, so the expected value is cast to int.
            Assert.Equal((int)CorrespondenceDelivery.Email, drContact["DeliveryOption"]);
            Assert.Equal("Welririx Correspondence", drContact["CustomEmailSubject"]);
        }

        [Fact]
        public void CreateCorrespondence_WithoutContactTakesDeliveryFromTheProcessSetup()
        {
            IComponentCollection objComponents;
            DataTable dtContacts;
            // With no contact key, delivery falls back to Print, and the e-mail address comes from
            // the process setup.
            Result result = CreateCorrespondence(Schedule(101, 2), out objComponents, out dtContacts);

            Assert.True(result.IsSuccess, result.ToString());
            Assert.Equal((int)CorrespondenceDelivery.Print, dtContacts.Rows[0]["DeliveryOption"]);
            Assert.Equal("ann.archer@example.org", dtContacts.Rows[0]["EMail"]);
        }

        [Fact]
        public void CreateCorrespondence_WithNeitherKeyNorEmailFails()
        {
            IComponentCollection objComponents;
            DataTable dtContacts;
            // The empty last argument leaves no e-mail address, so the call fails with Critical
            // entry 3646001 and the contacts table comes back null.
            Result result = CreateCorrespondence(Schedule(101, 1, 1, ""), out objComponents, out dtContacts);

            Assert.True(result.HasFailed);
            Assert.Contains("Critical 3646001: Correspondence report was not provided enough or correct information", result.ToString());
            Assert.Null(dtContacts);
        }

        [Fact]
        public void Load_FindsTheDefinitionOnTheGeneralPage()
        {
            CorrespondenceReport objReport = NewReport();
            // Load needs ReportId set first; without it Load stops with Error 2, as the next test
            // shows.
            objReport.ReportId = 102;

            Assert.True(objReport.Load().IsSuccess);
            Assert.True(objReport.IsCorrespondenceReportLoaded);
            Assert.Equal("Contact card", objReport.ReportName);
            Assert.Equal("CrystalEmbedded", objReport.ReportType);
            Assert.Equal("Text", objReport.ReportOutputType);
        }

        [Fact]
        public void Load_WithoutReportIdFails()
        {
            CorrespondenceReport objReport = NewReport();

            Result result = objReport.Load();

            Assert.True(result.HasFailed);
            Assert.Contains("Error 2: Cannot Load the object since ReportID is not set", result.ToString());
            Assert.False(objReport.IsCorrespondenceReportLoaded);
        }

        [Fact]
        public void KeywordReportXSLTFile_FallsBackToTheTemplatesXsltPath()
        {
            CorrespondenceReport objReport = LoadReport(101);
            Assert.Equal("Reports/ContactLetter.xslt", objReport.KeywordReportXSLTFile);
            Assert.Equal(".txt", objReport.ReportOutputFileExtention);

            // ServerApplication.Start clears the cached ReportsConfig, so the next access rereads
            // the file. Without the restart, the report would keep the settings it read before the
            // edit.
            Edit("Reports.config", "KeywordReportOutput=\"XML\"", "KeywordReportOutput=\"HTML\" KeywordXSLTFilePath=\"Reports/Other.xslt\"");
            ServerApplication.Start("Welririx.settings");
            objReport.Load();
            Assert.Equal("Reports/Other.xslt", objReport.KeywordReportXSLTFile);
            // The extension follows KeywordReportOutput, which the edit set to HTML.
            Assert.Equal(".html", objReport.ReportOutputFileExtention);
        }
    }
}
