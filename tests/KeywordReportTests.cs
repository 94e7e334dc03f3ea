/*
 * Tests keyword report 101, which is executed into XML and then transformed by the XSLT its
 * definition names. Most tests run the schedule through Program.Process with a list of subtypes;
 * an empty list only executes. Print and Attachment write files, while Body and Subject fill
 * detail fields. The tests compare the output with the same letter text for contact 2. A missing
 * XSLT fails critically and leaves the correspondence without a file name.
 */
using System.Text.RegularExpressions;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Correspondence;
using Welririx.Core.Report;
using Welririx.Example;
using Xunit;

namespace Welririx.Tests
{
    /// <summary>
    /// The keyword report ContactLetter (101): executed into XML, transformed by its XSLT.
    /// </summary>
    public class KeywordReportTests : Site
    {
        /// <summary>
        /// The XSLT's output for contact 2, Ann Archer. Every transform subtype produces this same
        /// text.
        /// </summary>
        private const string m_sLetter = "Dear Ann Archer (ann.archer@example.org)";

        [Fact]
        public void Execute_WritesTheTemplateFilledFromTheContact()
        {
            int nKey = Schedule(101, 2);

            // With no subtypes, Process only executes the report and stores the XML. It does not
            // transform it.
            Assert.True(Program.Process(nKey, new string[0]).IsSuccess);

            ICorrespondence objCorrespondence = StoredCorrespondence(nKey);
            Assert.Contains("<FirstName>Ann</FirstName>", objCorrespondence.CorrespondenceXml);
            // The XML records the XSLT path from the report definition. Changing that path in the
            // definition is what makes the missing-XSLT test fail.
            Assert.Contains("_PATH=\"Reports/ContactLetter.xslt\"", objCorrespondence.CorrespondenceXml);
            // The file name carries the report id 101 followed by a number.
            Assert.Matches(@"^data/XmlOutput\\Xml\\KW_Output_101_\d+\.xml$", objCorrespondence.CorrespondenceXmlPath);
            Assert.Contains("<EMail>ann.archer@example.org</EMail>", ReadFile(objCorrespondence.CorrespondenceXmlPath));
        }

        [Fact]
        public void Execute_WithACollectionWritesABlockPerComponent()
        {
            // Builds a collection by hand from contacts 2 and 3, each loaded by key, in place of
            // the components that CreateCorrespondence would return.
            IComponentCollection objContacts = (IComponentCollection)ServerApplication.NewComponent("Welririx.Resources.ContactCollection", m_objUser);
            foreach (int nContactKey in new[] { 2, 3 })
            {
                IComponent objContact = ServerApplication.NewComponent("Welririx.Resources.Contact", m_objUser);
                objContact.PrimaryKey = nContactKey;
                objContact.LoadByKey();
                objContacts.Add(objContact);
            }
            string sContent, sPath;

            // The schedule for contact 2 is only supplied as an argument. The content follows the
            // collection, so it holds two Contact blocks, one for Archer and one for Brook.
            Result result = NewReport().ExecuteCorrespondenceReport(101, "Print", LoadSchedule(Schedule(101, 2)), objContacts, out sContent, out sPath);

            Assert.True(result.IsSuccess, result.ToString());
            Assert.Equal(2, Regex.Matches(sContent, "<Contact>").Count);
            Assert.Contains("<LastName>Archer</LastName>", sContent);
            Assert.Contains("<LastName>Brook</LastName>", sContent);
        }

        [Fact]
        public void TransformPrint_WritesTheFileAndStoresItOnTheCorrespondence()
        {
            int nKey = Schedule(101, 2);

            Assert.True(Program.Process(nKey, new[] { "Print" }).IsSuccess);

            ICorrespondence objCorrespondence = StoredCorrespondence(nKey);
            Assert.Equal("data/Correspondence\\", objCorrespondence.CorrespondenceFilePath);
            // The file name joins the subtype Print with the report id 101, then an underscore and
            // a number.
            Assert.Matches(@"^Keyword_Report_Print101_\d+\.txt$", objCorrespondence.FileName);
            Assert.Equal(m_sLetter, ReadFile(objCorrespondence.CorrespondenceFilePath + objCorrespondence.FileName));
        }

        [Fact]
        public void TransformAttachment_StoresAFileOnEachDetail()
        {
            int nKey = Schedule(101, 2);

            Assert.True(Program.Process(nKey, new[] { "Attachment" }).IsSuccess);

            ICorrespondenceDetail objDetail = (ICorrespondenceDetail)StoredCorrespondence(nKey).CorrespondenceDetails[0];
            Assert.Matches(@"^data/Correspondence\\Keyword_Report_Attachment101_\d+\.txt$", objDetail.CorrespondenceDetailFilePath);
            Assert.Equal(m_sLetter, ReadFile(objDetail.CorrespondenceDetailFilePath));
        }

        [Fact]
        public void TransformBody_SetsEachDetailsBody()
        {
            int nKey = Schedule(101, 2);

            Assert.True(Program.Process(nKey, new[] { "Body" }).IsSuccess);

            Assert.Equal(m_sLetter, ((ICorrespondenceDetail)StoredCorrespondence(nKey).CorrespondenceDetails[0]).Body);
        }

        [Fact]
        public void TransformSubject_FillsOnlyAnEmptySubject()
        {
            int nKey = Schedule(101, 2);
            // The detail already has the subject "Welririx Correspondence", so this first Subject
            // transform leaves it unchanged.
            Assert.True(Program.Process(nKey, new[] { "Subject" }).IsSuccess);
            ICorrespondence objCorrespondence = StoredCorrespondence(nKey);
            ICorrespondenceDetail objDetail = (ICorrespondenceDetail)objCorrespondence.CorrespondenceDetails[0];
            Assert.Equal("Welririx Correspondence", objDetail.Subject);

            // Clearing the subject and saving it gives the second transform an empty subject,
            // which it then fills with the letter.
            objDetail.Subject = "";
            Assert.True(objDetail.Update().IsSuccess);
            CorrespondenceReport objReport = LoadReport(101);
            Assert.True(objReport.TransformCorrespondenceReport("Subject", LoadSchedule(nKey), "").IsSuccess);

            Assert.Equal(m_sLetter, ((ICorrespondenceDetail)StoredCorrespondence(nKey).CorrespondenceDetails[0]).Subject);
        }

        [Fact]
        public void Transform_WithAMissingXsltFileFailsCritically()
        {
            // Points the definition at an XSLT file that is not in the site folder.
            Edit("Reports/ContactLetter.xml", "Reports/ContactLetter.xslt", "Reports/Missing.xslt");
            int nKey = Schedule(101, 2);

            Result result = Program.Process(nKey, new[] { "Print" });

            Assert.True(result.HasFailed);
            Assert.Contains("Critical 2: File 'Reports/Missing.xslt' was not found.", result.ToString());
            // The failure stops before a file name is stored, so FileName stays empty.
            Assert.Equal("", StoredCorrespondence(nKey).FileName);
        }
    }
}
