/*
 * Runs report 102 through CorrespondenceReport and checks what it does in different cases. The
 * Execute helper schedules the report for contact 2, creates the correspondence, then executes it.
 * The tests check the exported file's name and text, and that a parameter left without a value
 * exports nothing. They check that edits to Reports.config or the report file come back as coded
 * errors, that report 104 is refused, and that Dispose and the cache key behave as asserted. Each
 * test edits only its own copy of the site, so the edits do not leak into other tests.
 */
using System.Data;
using System.IO;
using CrystalDecisions.Shared;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Correspondence;
using Welririx.Core.Report;
using Welririx.Example;
using Xunit;

namespace Welririx.Tests
{
    /// <summary>
    /// The embedded Crystal report ContactCard (102), run by the Crystal Reports stand-in.
    /// </summary>
    public class CrystalReportTests : Site
    {
        /// <summary>
        /// The host's steps up to ExecuteCorrespondenceReport, for the contact 2.
        /// </summary>
        private Result Execute(int p_nReportId, out string p_sSavedPath)
        {
            // The schedule is stored and then read back, so the parameter XML comes from the
            // database exactly as Schedule serialized it.
            ICorrespondenceSchedule objSchedule = LoadSchedule(Schedule(p_nReportId, 2));
            CorrespondenceReport objReport = NewReport();
            // The report gets the schedule's parameter list before CreateCorrespondence runs.
            objReport.XMLParameterList = objSchedule.XMLParameterList;
            IComponentCollection objComponents;
            DataTable dtContacts;
            // Only the components go on to execution. The contacts table is an out value that is
            // not used after this point.
            Assert.True(objReport.CreateCorrespondence(objSchedule, out objComponents, out dtContacts).IsSuccess);
            string sContent;
            // The content is thrown away. Callers use only the result and the saved path.
            return objReport.ExecuteCorrespondenceReport(p_nReportId, "Print", objSchedule, objComponents, out sContent, out p_sSavedPath);
        }

        [Fact]
        public void Execute_ExportsTheReportWithTheContactsValue()
        {
            string sPath;
            Result result = Execute(102, out sPath);

            Assert.True(result.IsSuccess, result.ToString());
            // The name has four digits, three letters, two digits, an underscore and ten digits,
            // under the data/Export folder with a backslash separator.
            Assert.Matches(@"^data/Export\\Contact_card_\d{4}[A-Za-z]{3}\d{2}_\d{10}\.txt$", sPath);
            Assert.Equal("Contact card for Archer", ReadFile(sPath));
        }

        [Fact]
        public void Execute_WithAParameterLeftWithoutValueExportsNothing()
        {
            // Adds a Region parameter with no value in front of the first Table element. Execution
            // still succeeds, but it saves no path and writes no file.
            Edit("Reports/ContactCard.rpt", "<Table", "<Parameter Name=\"Region\" ValueKind=\"StringParameter\" RangeKind=\"DiscreteValue\" /><Table");
            string sPath;

            Assert.True(Execute(102, out sPath).IsSuccess);
            Assert.Equal("", sPath);
            Assert.Empty(Directory.GetFiles(Path.Combine("data", "Export")));
        }

        [Theory]
        [InlineData("SQLOLEDB", "MSDAORA", "3646011: Welririx8 is using a SQL provider")]
        [InlineData("OLE DB (ADO)", "ODBC (RDO)", "3646012: This report does not use an OLE DB ConnectionType")]
        [InlineData("StringParameter", "NumberParameter", "3646008: For the report parameter 'ContactName', the report expected NumberParameter")]
        [InlineData("ContactCard.rpt", "Missing.rpt", "3646013: Crystal Report could not load file")]
        public void Execute_ReturnsTheErrorsOfTheReport(string p_sOld, string p_sNew, string p_sError)
        {
            // Old text ending in .rpt is the report's file reference, which lives in
            // Reports.config. Any other old text is edited inside the report file itself.
            Edit(p_sOld.EndsWith(".rpt") ? "Reports.config" : "Reports/ContactCard.rpt", p_sOld, p_sNew);
            // The application is started again after the edit so that Execute works from the
            // changed site.
            ServerApplication.Start("Welririx.settings");
            string sPath;

            Result result = Execute(102, out sPath);

            Assert.True(result.HasFailed);
            Assert.Contains(p_sError, result.ToString());
            // A failed execution must leave the export folder empty.
            Assert.Empty(Directory.GetFiles(Path.Combine("data", "Export")));
        }

        [Fact]
        public void Execute_NeedsTheReportsAccessId()
        {
            string sPath;
            // Execute has already asserted that CreateCorrespondence succeeded, so this access
            // error comes from ExecuteCorrespondenceReport for the user clerk.
            Result result = Execute(104, out sPath);

            Assert.Contains("3646006: User does not have access to this report; Id required: 900.", result.ToString());
            Assert.Equal("", sPath);
        }

        [Fact]
        public void Transform_WithNeitherKeyNorEmailFailsToLoadTheComponent()
        {
            // Entity key 0 and an empty e-mail give the transform nothing to find the contact by.
            int nKey = Schedule(102, 0, p_sEmail: "");
            CorrespondenceReport objReport = LoadReport(102);

            Result result = objReport.TransformCorrespondenceReport("Print", LoadSchedule(nKey), "");

            Assert.Contains("3646000: Was not able to load component", result.ToString());
        }

        [Fact]
        public void Dispose_WithNoDomainHandlerLeftSucceeds()
        {
            // Record.Exception returns null when the call throws nothing, so this proves that
            // disposing a document that was never used does not throw.
            Assert.Null(Record.Exception(() => new CrystalReportDocument().Dispose()));
        }

        [Fact]
        public void TransformPrintAndBody_UpdateTheStoredCorrespondence()
        {
            // Contact 3 is Brook, whose name the body must contain.
            int nKey = Schedule(102, 3);

            Assert.True(Program.Process(nKey, new[] { "Print", "Body" }).IsSuccess);

            ICorrespondence objCorrespondence = StoredCorrespondence(nKey);
            // The stored folder mixes a forward slash and a backslash. The detail path must be
            // exactly this folder followed by FileName, and the body ends with a newline.
            Assert.Equal("data/Export\\", objCorrespondence.CorrespondenceFilePath);
            Assert.EndsWith(".txt", objCorrespondence.FileName);
            ICorrespondenceDetail objDetail = (ICorrespondenceDetail)objCorrespondence.CorrespondenceDetails[0];
            Assert.Equal("Contact card for Brook" + System.Environment.NewLine, objDetail.Body);
            Assert.Equal(objCorrespondence.CorrespondenceFilePath + objCorrespondence.FileName, objDetail.CorrespondenceDetailFilePath);
        }

        [Fact]
        public void GetCustomizedCacheKey_KeysByRequestAndUserUnlessTheLogonIsShared()
        {
            CrystalReportDocument objDocument = new CrystalReportDocument();
            RequestContext objRequest = new RequestContext("clerk", "ContactName=Archer");

            // The key is the type's full name, an empty segment, the request's parameter text and
            // then the user. Setting ShareDBLogonInfo drops the user segment, so every user gets
            // the same key for the same request.
            Assert.Equal("Welririx.Core.Report.CrystalReportDocument||ContactName=Archer|clerk", objDocument.GetCustomizedCacheKey(objRequest));
            objDocument.ShareDBLogonInfo = true;
            Assert.Equal("Welririx.Core.Report.CrystalReportDocument||ContactName=Archer", objDocument.GetCustomizedCacheKey(objRequest));
        }
    }
}
