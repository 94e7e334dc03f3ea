/*
 * Tests SSRS report 103, which renders the contact's summary. Print exports an .htm file to
 * data/Export and points the first detail at it. A report parameter left without a value gives a
 * warning, with no export and no detail path. A helper adds a second, empty detail to show that
 * Body fills every detail while Subject fills only empty subjects.
 */
using System.IO;
using Welririx.Core;
using Welririx.Core.Correspondence;
using Welririx.Core.Report;
using Welririx.Example;
using Xunit;

namespace Welririx.Tests
{
    /// <summary>
    /// The SSRS report ContactSummary (103), rendered by the report server stand-in.
    /// </summary>
    public class SsrsReportTests : Site
    {
        [Fact]
        public void TransformPrint_ExportsTheRenderingWithTheContactsValue()
        {
            int nKey = Schedule(103, 2);

            Assert.True(Program.Process(nKey, new[] { "Print" }).IsSuccess);

            ICorrespondence objCorrespondence = StoredCorrespondence(nKey);
            Assert.Equal("data/Export\\", objCorrespondence.CorrespondenceFilePath);
            Assert.Matches(@"^Contact_summary_\d+\.htm$", objCorrespondence.FileName);
            Assert.Contains("Summary for Archer", ReadFile(objCorrespondence.CorrespondenceFilePath + objCorrespondence.FileName));
            // The first detail's file path must be exactly the correspondence's folder followed by
            // its file name.
            Assert.Equal(objCorrespondence.CorrespondenceFilePath + objCorrespondence.FileName, ((ICorrespondenceDetail)objCorrespondence.CorrespondenceDetails[0]).CorrespondenceDetailFilePath);
        }

        [Fact]
        public void TransformAttachment_WithAnUnsatisfiedParameterExportsNothingAndWarns()
        {
            // Adds a Region parameter with no value at the start of the report's parameters.
            Edit("Reports/ContactSummary.rdl", "<ReportParameters>", "<ReportParameters><ReportParameter Name=\"Region\" />");
            int nKey = Schedule(103, 2);

            Result result = Program.Process(nKey, new[] { "Attachment" });

            // A warning result counts neither as a success nor as a failure.
            Assert.False(result.IsSuccess);
            Assert.False(result.HasFailed);
            Assert.Contains("Warning 3: SSRS report failed to generate", result.ToString());
            Assert.Empty(Directory.GetFiles(Path.Combine("data", "Export")));
            Assert.Equal("", ((ICorrespondenceDetail)StoredCorrespondence(nKey).CorrespondenceDetails[0]).CorrespondenceDetailFilePath);
        }

        /// <summary>
        /// Stores the correspondence of Ben Brook's schedule with a second, empty detail, and
        /// transforms it for the subtype; returns it as stored then.
        /// </summary>
        private ICorrespondence TransformWithAnAddedDetail(string p_sReportSubType)
        {
            // Contact 3 is Brook. Process runs with no subtypes, so the correspondence is stored
            // without any transform.
            int nKey = Schedule(103, 3);
            Assert.True(Program.Process(nKey, new string[0]).IsSuccess);
            ICorrespondence objCorrespondence = StoredCorrespondence(nKey);
            objCorrespondence.CorrespondenceDetails.Add(ServerApplication.NewComponent("Welririx.Core.Correspondence.CorrespondenceDetail", m_objUser));
            // Without this setting, Update would not save the newly added detail along with the
            // correspondence.
            objCorrespondence.ProcessCollectionsRecursively = true;
            Assert.True(objCorrespondence.Update().IsSuccess);

            // The schedule is loaded again, so the transform sees both stored details.
            Assert.True(LoadReport(103).TransformCorrespondenceReport(p_sReportSubType, LoadSchedule(nKey), "").IsSuccess);

            return StoredCorrespondence(nKey);
        }

        [Fact]
        public void TransformBody_FillsEveryDetail()
        {
            ICorrespondence objCorrespondence = TransformWithAnAddedDetail("Body");

            Assert.Equal(2, objCorrespondence.CorrespondenceDetails.Count);
            foreach (ICorrespondenceDetail objDetail in objCorrespondence.CorrespondenceDetails)
                Assert.Contains("Summary for Brook", objDetail.Body);
        }

        [Fact]
        public void TransformSubject_FillsOnlyAnEmptySubject()
        {
            ICorrespondence objCorrespondence = TransformWithAnAddedDetail("Subject");

            // The first detail keeps its default subject. Only the added detail, whose subject is
            // empty, gets the rendering.
            Assert.Equal("Welririx Correspondence", ((ICorrespondenceDetail)objCorrespondence.CorrespondenceDetails[0]).Subject);
            Assert.Contains("Summary for Brook", ((ICorrespondenceDetail)objCorrespondence.CorrespondenceDetails[1]).Subject);
        }
    }
}
