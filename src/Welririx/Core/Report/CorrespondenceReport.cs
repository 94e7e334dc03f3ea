/*
 * Turns configured report definitions into correspondence output. Load finds a report entry by its
 * numeric id on the GENERAL page. ExecuteCorrespondenceReport then either writes component data to
 * an XML file through a KeywordSetup component (keyword reports) or exports an embedded Crystal
 * report to disk. TransformCorrespondenceReport writes the result into the first correspondence of
 * a schedule as a print file, attachment files, bodies or subjects; this step also covers SSRS
 * reports. The methods pass state through instance fields: oReportConfig from Load,
 * m_sUniquePhysicalFilePath from the Crystal and SSRS exporters, and m_sReportXmlDataContent and
 * m_sSavedReportPath from the keyword path. So Load has to come first, and the transform helpers
 * read what the exporter last stored. CreateCorrespondence turns XMLParameterList into a
 * one-component collection and a one-row contact table.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Xsl;
using Welririx.Core.Attachments;
using Welririx.Core.Business;
using Welririx.Core.ConfigurationNew.Derived.Reports;
using Welririx.Core.Correspondence;
using Welririx.Core.DataOutput;
using Welririx.Core.Report.Management;
using Welririx.Core.Report.Report;
using Welririx.Resources;
using System.Collections.Specialized;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using Welririx.Core.Generic.Security;

namespace Welririx.Core.Report
{
    /// <summary>
    /// An instance keeps the state of one report run. A later call on the same object reads the
    /// fields that earlier calls set, such as oReportConfig after Load and the exported file path
    /// after an execute or process call. Reuse an instance only when that carried-over state is
    /// wanted.
    /// </summary>
    public class CorrespondenceReport : Component, ICorrespondenceReport, ICorrespondenceMain
    {
        #region " Constants"

        /// <summary>
        /// Numeric result codes for this component. UNDEFINEDReportID and SSRSReportFaildToGenerate
        /// are the ones in use.
        /// </summary>
        private struct CorrespondenceReportResultCodes
        {
            public const long NULLComponent = 0L;
            public const long FAILEDOperation = 1L;
            public const long UNDEFINEDReportID = 2L;
            public const long SSRSReportFaildToGenerate = 3L;
            public const long CRYSTALREPORTSReportFaildToGenerate = 4L;
            public const long KEYWORDReportFaildToGenerate = 5L;
        }

        /// <summary>
        /// XML input that begins with this text counts as not configured.
        /// TransformCorrespondenceXmlToFile then writes no file and returns success. The string and
        /// stream transforms leave their output at its default.
        /// </summary>
        private const string m_XMLNodeNotConfigured = "XML Node Argument is Not Defined";

        /// <summary>
        /// Placed between the two parts of the Crystal report session id that
        /// ProcessCrystalEmbeddedReport builds.
        /// </summary>
        private const string m_Separator = "|-_-|";

        #endregion

        #region "Private Variables"

        /// <summary>
        /// CreateThumbnail sets this to true before it starts, and GetLargeIcon sets it back to
        /// false. After a thumbnail call it tells whether the stored thumbnail came from the image
        /// itself or from the file's icon.
        /// </summary>
        private bool _IsGraphic;
        /// <summary>
        /// Sets the encoding of every thumbnail file. Its ToString text also becomes the thumbnail
        /// file extension in MakeTNFileName.
        /// </summary>
        private ImageFormat _FormatType = ImageFormat.Png;
        /// <summary>
        /// Backing store for XMLParameterList. CreateCorrespondence deserializes this text, so it
        /// must be assigned before that call.
        /// </summary>
        private string m_sNoticeParametersList = NullDefault.StringDefault;
        /// <summary>
        /// Starts as an empty element, so the configuration-backed properties return that element's
        /// defaults instead of failing before Load runs. Load replaces it with the matched report
        /// entry.
        /// </summary>
        private ReportConfigElement oReportConfig = new ReportConfigElement();
        /// <summary>
        /// NullDefault.IntDefault means no id is set. Load checks for this value and fails with
        /// UNDEFINEDReportID.
        /// </summary>
        private int uniqueReportId = NullDefault.IntDefault;
        /// <summary>
        /// Provides the thumbnail width and height that CreateThumbnail uses when it scales an
        /// image.
        /// </summary>
        private AttachmentInfo _info;
        /// <summary>
        /// Full path of the file most recently exported by the Crystal or SSRS processor.
        /// ExecuteCorrespondenceReport and the Transform*Report helpers treat a non-empty value as
        /// a produced file.
        /// </summary>
        private string m_sUniquePhysicalFilePath = "";
        /// <summary>
        /// Holds the ReportDocumentSessionId that ProcessCrystalEmbeddedReport built on its last
        /// run.
        /// </summary>
        private string m_sReportDocumentSessionId = "";
        /// <summary>
        /// Text of the keyword XML output. ExecuteKeywordReport reads it back from disk, and the
        /// execute methods return it as sReportContent.
        /// </summary>
        private string m_sReportXmlDataContent = NullDefault.StringDefault;
        /// <summary>
        /// Path of the keyword XML output file. ExecuteKeywordReport sets it before the
        /// KeywordSetup component writes the file.
        /// </summary>
        private string m_sSavedReportPath = NullDefault.StringDefault;
        /// <summary>
        /// The subtype from the latest Execute or Transform call. TransformCorrespondenceAttachment
        /// builds it into the attachment file names.
        /// </summary>
        private string m_sReportSubtype = NullDefault.StringDefault;
        /// <summary>
        /// Set to true only when Load finds a report whose UniqueId equals the current ReportId.
        /// </summary>
        private bool isCorrespondenceReportLoaded; 

        #endregion

        #region "Constructor"
        /// <summary>
        /// A new instance starts unloaded. Set ReportId and call Load, or use the
        /// ExecuteCorrespondenceReport overload that takes an id, before reading any
        /// configuration-backed property.
        /// </summary>
        public CorrespondenceReport()
        {
            isCorrespondenceReportLoaded = false;
        }

        /// <summary>
        /// The component has no data store of its own, so this is always null.
        /// </summary>
        public override IComponentData UnderlyingDataStore
        {
            get
            {
                return null;
            }
        }

        #endregion

        #region " Public Methods "

        /// <summary>
        /// Finds a report by applet, page and name, and checks access. For a General report it
        /// serializes the caller's business object, email and delivery settings into parameter XML
        /// and hands that XML to a CorrespondenceProcessSetup component to schedule. Reports of any
        /// other type return success without scheduling anything.
        /// </summary>
        public Result ScheduleGeneralReport(string sAppletMoniker, string sPageName, string sReportName, string defaultBusinessObjectMoniker, int defaultBusinessObjectPrimaryKey, string emailTo)
        {
            Result result = Result.Success;
            var report = ServerApplication.ReportsConfig.Config.GetPage(sAppletMoniker, sPageName).GetReport(sReportName);

            // An AccessId of 0 means the report has no restriction. Any other value needs a user
            // who passes HasAccess, and a missing UserInfo counts as no access.
            if (report.AccessId != 0)
            {
                if (UserInfo == null || !UserInfo.HasAccess(report.AccessId))
                {
                    result += new Result(this, 3646006L, ResultSeverity.Error, string.Format("User does not have access to this report; Id required: {0}.", report.AccessId) + " in ScheduleGeneralReport().", result.Exception);
                }
            }
            // An access failure stops scheduling here. A report that is not of the General type
            // skips the block and the method still returns success.
            if (result.IsSuccess && report.ReportType.Equals(Welririx.Core.ConfigurationNew.Derived.Reports.ReportType.General))
            {
                CorrespondenceReportParameters objPassToServerParameters = new CorrespondenceReportParameters();
                objPassToServerParameters.CallerPrimaryBusinessObjectMoniker = defaultBusinessObjectMoniker;
                objPassToServerParameters.CallerPrimaryBusinessObjectPrimaryKey = defaultBusinessObjectPrimaryKey;
                objPassToServerParameters.EmailTo = Converter.CastToString(emailTo);
                // The configured UniqueId goes into the parameters as ReportID. It is the same id
                // that Load compares with when it looks a report up.
                objPassToServerParameters.ReportID = Converter.CastToInt(report.UniqueId);
                // The delivery method is upper-cased before serialization. For example, a
                // configured "pdf" travels as "PDF".
                objPassToServerParameters.SendEmailAs = report.EmailDeliveryMethod.ToUpper();
                objPassToServerParameters.AttachmentCatalogId = report.AttachmentCatalog;
                string xmlParameterList = NullDefault.StringDefault;
                // A serialization failure joins the result. The IsSuccess check below then stops
                // scheduling.
                result += CorrespondenceUtility.SerializeParameterListObjectToXML(objPassToServerParameters, ref xmlParameterList);
                int reportuId = Converter.CastToInt(report.UniqueId);
                // The component is created by type name and cast with as. If creation returns
                // something that does not implement ICorrespondenceProcessSetup, the variable is
                // null and scheduling is skipped with no error added.
                ICorrespondenceProcessSetup cProcSetup = ServerApplication.NewComponent("Welririx.Core.Correspondence.CorrespondenceProcessSetup", UserInfo) as ICorrespondenceProcessSetup;

                if (cProcSetup != null && result.IsSuccess)
                    result += CorrespondenceUtility.ScheduleCorrespondence(cProcSetup, xmlParameterList);
            }
            return result;
        }

        /// <summary>
        /// Add, Update and Delete persist nothing for this component and always return success.
        /// </summary>
        public override Result Add()
        {
            Result result = Result.Success;
            return result;
        }

        public override Result Update()
        {
            Result result = Result.Success;
            return result;
        }

        public override Result Delete()
        {
            Result result = Result.Success;
            return result;
        }

        /// <summary>
        /// Adds a backslash unless the path already ends in a backslash or a forward slash, then
        /// trims the result. For example, "C:\Out" becomes "C:\Out\" and "C:\Out/" stays as it is.
        /// A null argument throws.
        /// </summary>
        private string GetFormattedPath(string p_sPath)
        {
            string sPath = "";
            if (p_sPath.EndsWith("\\") || p_sPath.EndsWith("/"))
                sPath = p_sPath;
            else
                sPath = p_sPath + "\\";
            return sPath.Trim();
        }

        /// <summary>
        /// Get String from Xml File.
        /// </summary>
        /// <param name="xmlFileAndPath"></param>
        /// <param name="xmlString"></param>
        /// <returns></returns>
        private Result TransformXmlToString(string xmlFileAndPath, out string xmlString)
        {
            // Reads the whole file through ReadToEnd. Any exception becomes error 3646001, and
            // xmlString comes back as an empty string in that case.
            Result result = Result.Success;
            string data = string.Empty;
            try
            {
                data = CorrespondenceReport.ReadToEnd(xmlFileAndPath);
            }
            catch (Exception ex)
            {
                result += new Result(this, 3646001L, ResultSeverity.Error, "Exception in TransformXMLToString()", ex);
            }
            xmlString = data;
            return result;
        }

        /// <summary>
        /// Read complete text file and StringBuilder to memory
        ///  and returns the string after reading is finished
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private static string ReadToEnd(string path)
        {
            // Under Mono the '\' that the paths are joined with is not a separator for FileInfo.
            FileInfo info = new FileInfo(path.Replace('\\', Path.DirectorySeparatorChar));
            // The builder is given the file length as its starting size. For files larger than
            // int.MaxValue bytes the unchecked cast wraps, and the constructor throws.
            StringBuilder sb = new StringBuilder((int)info.Length);

            using (StreamReader sr = new StreamReader(path))
            {
                while (!sr.EndOfStream)
                {
                    // The text is rebuilt one line at a time with AppendLine. Line endings
                    // therefore become Environment.NewLine, and a line ending is added after the
                    // last line even when the file had none.
                    sb.AppendLine(sr.ReadLine());
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Loads the data file, compiles the XSLT from disk and writes the transformed result to
        /// the target path. Nothing is caught here: load, compile and write errors reach the
        /// caller, and the returned result is always success.
        /// </summary>
        private Result TransformXmlOutput(string p_sNsfNoticeDataFileAndPath, string p_sNsfNoticeXsltFileAndPath, string p_sNsfNoticeTransformedDataFileAndPath)
        {
            Result result = Result.Success;

            XmlDocument doc = new XmlDocument();      // To Load Xml from File
            // A null resolver means loading the document does not fetch any external DTD or entity
            // that the input refers to.
            doc.XmlResolver = null;

            doc.Load(p_sNsfNoticeDataFileAndPath);

            XslCompiledTransform transform = new XslCompiledTransform();       // Executes XSLT FILE

            transform.Load(p_sNsfNoticeXsltFileAndPath);

            // FileMode.Create replaces any existing file at the target path. A previous output of
            // the same name is overwritten.
            using (FileStream fileStream = new FileStream(p_sNsfNoticeTransformedDataFileAndPath, FileMode.Create))
            {
                transform.Transform(doc, null, fileStream);
            }

            return result;
        }

        /// <summary>
        /// Loads the XML output template and returns the _PATH attribute of the first _XSLT element
        /// under _KWESTUFF, at any depth. If the template fails to load, that failure is returned.
        /// A missing node or attribute is not an error: the out value stays
        /// NullDefault.StringDefault.
        /// </summary>
        private Result GetXsltTemplateFile(string p_sXmlOutputTemplateFile, out string p_sXsltTemplateFile)
        {
            Result result = Result.Success;
            p_sXsltTemplateFile = NullDefault.StringDefault;

            XmlDocument xmlDomtemp = null;
            result += XmlUtils.LoadXMLDomFromFile(p_sXmlOutputTemplateFile, ref xmlDomtemp);       // Load sXMLDOMTemp from sXMLFile

            if (result.IsSuccess)
            {
                try
                {
                    XmlNodeList nodeList = xmlDomtemp.SelectNodes("//_KWESTUFF/_XSLT");

                    // Only the first matching node is read. Any further _XSLT nodes in the
                    // template are ignored.
                    if (nodeList != null && nodeList.Count > 0 && nodeList[0].Attributes.GetNamedItem("_PATH") != null)
                    {
                        p_sXsltTemplateFile = nodeList[0].Attributes.GetNamedItem("_PATH").Value;
                    }
                }
                catch (Exception ex)
                {
                    // Any XPath or attribute error becomes error 3646001, and the out value stays
                    // at its default.
                    result += new Result(this, 3646001L, ResultSeverity.Error, "Unhandled Exception in GetXSLTFile()" + ex.Message);
                }
            }
            return result;
        }

        /// <summary>
        /// Add the given string to passed filepath to ensure it exists.
        /// </summary>
        /// <param name="p_sFilePathInDB">FilePath in database</param>
        /// <param name="p_sToAppendFilePath">Directory Structure to be appended</param>
        /// <returns></returns>
        private bool EnsureFilePathExists(string p_sFilePathInDB, string p_sToAppendFilePath)
        {
            // Joins the base folder and the relative folder with one separator between them and a
            // trailing separator, then asks ServerApplication to create the folder. For example,
            // "D:\Out" and "/Xml" become "D:\Out\" + "Xml\" = "D:\Out\Xml\". The return value only
            // says whether the create succeeded; the Result detail is dropped.
            bool bIsSuccess = true;
            string sFilePath = NullDefault.StringDefault;
            string sFilePathInDB = NullDefault.StringDefault;

            if (p_sFilePathInDB.EndsWith("\\") || p_sFilePathInDB.EndsWith("/"))
                sFilePathInDB = p_sFilePathInDB;
            else
                sFilePathInDB = p_sFilePathInDB + "\\";

            string sToAppendFilePath = NullDefault.StringDefault;
            // Only one leading separator is removed, so "\\Xml" is left as "\Xml" before the join.
            if (p_sToAppendFilePath.StartsWith("\\") || p_sToAppendFilePath.StartsWith("/"))
                sToAppendFilePath = p_sToAppendFilePath.Substring(1);
            else
                sToAppendFilePath = p_sToAppendFilePath;

            if (sToAppendFilePath.EndsWith("\\") || sToAppendFilePath.EndsWith("/"))
                sToAppendFilePath = sToAppendFilePath;
            else
                sToAppendFilePath = sToAppendFilePath + "\\";

            sFilePath = sFilePathInDB + sToAppendFilePath;
            // The path is passed with its trailing separator. A failure makes the method return
            // false.
            Result result = ServerApplication.EnsurePathExists(sFilePath);
            if (!result.IsSuccess)
                bIsSuccess = false;

            return bIsSuccess;
        }

        /// <summary>
        /// Before creating notice
        /// </summary>
        /// <param name="p_objCorrespondenceProcessSetup">CorrespondenceProcessSetup object</param>
        public Result BeforeCreateNotice(ICorrespondenceProcessSetup p_objCorrespondenceProcessSetup) 
        {
            // A lifecycle hook with no work. It always returns success.
            Result result = Result.Success;

            return result;
        }

        /// <summary>
        /// Create the NSF Notice.
        /// </summary>
        /// <param name="p_objCorrespondenceProcessSetup">ProcessSetup object driving the process</param>
        /// <param name="p_nAccountKey">Account Key</param>
        /// <param name="p_sCorrespondenceReportFileAndPath">file and main path of correspondence report</param>
        /// <param name="p_sCorrespondenceReportContent">returns korrespondence content</param>
        /// <returns></returns>
        public Result CreateNotice(ICorrespondenceProcessSetup p_objCorrespondenceProcessSetup, int p_nAccountKey, out string p_sCorrespondenceReportFileAndPath, out string p_sCorrespondenceReportContent)
        {
            // Does not build a notice. Both out values come back as NullDefault.StringDefault and
            // the result is success.
            Result result = Result.Success;
            string sCorrespondenceReportFileAndPath = NullDefault.StringDefault;
            p_sCorrespondenceReportContent = NullDefault.StringDefault;
            p_sCorrespondenceReportFileAndPath = sCorrespondenceReportFileAndPath;

            return result;
        }

        /// <summary>
        /// After Saving Notice
        /// </summary>
        /// <param name="objCorrespondence">
        /// Correspondence object 
        /// </param>
        /// <returns>
        /// Result
        /// </returns>
        public Result AfterSaveNotice(ICorrespondence objCorrespondence)
        {
            // A lifecycle hook with no work. It always returns success, as does AfterSendNotice
            // below.
            Result result = Result.Success;

            return result;
        }

        /// <summary>
        /// After Sending Notice
        /// </summary>
        /// <param name="objCorrespondence">
        /// Correspondence Object
        /// </param>
        /// <returns>
        /// Result
        /// </returns>
        public Result AfterSendNotice(ICorrespondence objCorrespondence)
        {
            Result result = Result.Success;

            return result;
        }
 
        /// <summary>
        /// Serialized CorrespondenceReportParameters XML. CreateCorrespondence reads it from here,
        /// so the caller sets it first.
        /// </summary>
        public string XMLParameterList
        {
            get
            {
                return m_sNoticeParametersList;
            }
            set
            {
                m_sNoticeParametersList = value;
            }
        }

        #endregion

        #region "Helper Methods"

        /// <summary>
        /// Initialise Attachment Info Data
        /// </summary>
        private Result InitialiseAttachmentInfo()
        {
            // Returns success without reading or changing _info.
            Result result = Result.Success;

            return result;
        }

        /// <summary>
        /// Create thumb nail from the file
        /// </summary>
        /// <param name="path">the path of the file</param>
        /// <param name="file">the file name</param>
        /// <returns>boolean to determine if the attachment is a graphic</returns>
        private bool CreateThumbnail(string path, string file, IAttachment attachment)
        {

            // When the file exists, writes a scaled image thumbnail next to it. When the file is
            // missing, or any step throws, writes the file's icon as the thumbnail instead. Either
            // way the thumbnail's file name is stored on the attachment, and the method returns
            // true unless GetLargeIcon itself throws.
            bool bReturnStatus = false;
            _IsGraphic = true;
            // The stream is declared outside the try so that the catch block can close it if a
            // failure happens after it was opened.
            FileStream fs = null;
            try
            {
                string sFormatedPath = Path.Combine(path, file);
                if (File.Exists(sFormatedPath))
                {
                    fs = new FileStream(sFormatedPath, FileMode.Open);
                    Image img = Image.FromStream(fs);
                    fs.Dispose();
                    fs.Close();

                    // Type 1 gives a "_tng" file name, so an image thumbnail never takes the "_tn"
                    // name that the icon fallback uses.
                    string tnfile = MakeTNFileName(file, 1);
                    FileStream oTNFileStream = File.Create(Path.Combine(path, tnfile), 1024); // tn = thumb nail

                    // GetThumbnailImage requires an abort delegate. ThumbnailCallback provides one
                    // that always returns true.
                    Image.GetThumbnailImageAbort myCallback
                        = new Image.GetThumbnailImageAbort(ThumbnailCallback);

                    Image myThumbnail
                        = img.GetThumbnailImage(_info.ThumbnailWidth,
                                                _info.ThumbnailHeight,
                                                myCallback,
                                                IntPtr.Zero);

                    // The thumbnail is saved in _FormatType. The extension in its file name comes
                    // from the same value, so the two always agree.
                    myThumbnail.Save(oTNFileStream, _FormatType);
                    oTNFileStream.Dispose();
                    oTNFileStream.Close();

                    //we only need to record the file where we stored the thumb nail image
                    //we should be able to guess where the thumb nail image is located at the front-end !
                    attachment.ThumbFile = tnfile;
                    bReturnStatus = true;
                }
                else
                {
                    // A missing source file falls back to the icon thumbnail, and the method still
                    // reports true.
                    bReturnStatus = GetLargeIcon(path, file, attachment);
                    bReturnStatus = true;
                }
            }
            catch (Exception e) //uses a default image if no thumb nail could be generated
            {
                bReturnStatus = GetLargeIcon(path, file, attachment); // get a large icon
                bReturnStatus = true;
                // Closes the source stream if the failure came after it was opened, so the file is
                // not left locked.
                if (fs != null) fs.Close();
            }
            return bReturnStatus;
        }

        /// <summary>
        /// Makes the thumb nail file name
        /// </summary>
        /// <param name="sFileName">The File Name</param>
        /// <param name="type">Type of Thumb nail</param>
        /// <returns>name of thumb nail</returns>
        private string MakeTNFileName(string sFileName, int type)
        {
            // Builds the name from the full source name, its extension included. With the default
            // Png format, "photo.jpg" and type 1 give "photo.jpg_tng.Png". Every other type, such
            // as the 2 that GetLargeIcon passes, gives "photo.jpg_tn.Png".
            string returnValue = "";

            switch (type)
            {
                case 1: //just the thumbnail
                    returnValue = sFileName + "_tng." + _FormatType.ToString();
                    break;
                default:
                    returnValue = sFileName + "_tn." + _FormatType.ToString(); //actual image
                    break;
            }
            return returnValue;
        }

        /// <summary>
        /// do nothing
        /// </summary>
        /// <returns>Look at return value</returns>
        private bool ThumbnailCallback()
        {
            // Matches the GetThumbnailImageAbort signature so that it can be passed to
            // GetThumbnailImage.
            return true;
        }

        /// <summary>
        /// If we can't make a thumb nail image we default
        /// to using a standard windows icon
        /// </summary>
        /// <param name="path">FileStore Path</param>
        /// <param name="file">Name of file requiring image representation</param>
        /// <returns>true, .. always successful because it returns a default image if
        /// all else fails
        /// </returns>
        private bool GetLargeIcon(string path, string file, IAttachment attachment)
        {
            // Gets the shell icon for the file, turns it into a bitmap and saves it as the "_tn"
            // thumbnail. It then marks the attachment as not graphic. It returns true, but errors
            // from icon extraction or file creation are not caught here; inside CreateThumbnail's
            // catch they reach CreateThumbnail's caller.
            bool bReturnStatus = true;

            string tnfile = MakeTNFileName(file, 2); //actual thumb nail image
            Utils.IconUtils objIconUtils = new Utils.IconUtils();
            IntPtr hIcon = objIconUtils.GetIconFromFile(Path.Combine(path, file));
            Bitmap bmp = Bitmap.FromHicon(hIcon);
            // The icon helper is disposed once the bitmap has been made from the icon handle. The
            // bitmap is used after this point, not the handle.
            objIconUtils.Dispose();

            // File.Create replaces any earlier icon thumbnail with the same name.
            FileStream oTNFileStream = File.Create(Path.Combine(path, tnfile), 1024); // tn = thumb nail

            bmp.Save(oTNFileStream, _FormatType);
            oTNFileStream.Close();

            attachment.ThumbFile = tnfile;
            // Cleared last, so _IsGraphic is false only when the icon thumbnail was actually
            // written.
            _IsGraphic = false;

            return bReturnStatus;
        }

        /// <summary>
        /// Setting the id does not load anything. Load, or the id overload of
        /// ExecuteCorrespondenceReport, must run before the report's configuration can be read.
        /// </summary>
        public int ReportId
        {
            set
            {
                this.uniqueReportId = value;
            }

            get
            {
                return this.uniqueReportId;
            }
        }
        
        /// <summary>
        /// Always returns NullDefault.StringDefault, whatever report is loaded.
        /// </summary>
        public string CorrespondanceDefinition
        {
            get
            {
                return NullDefault.StringDefault;
            }
        }


        /// <summary>
        /// This property and the ones after it down to EmailDeliveryMethod pass values straight
        /// through from oReportConfig. Before Load they give an empty element's values.
        /// </summary>
        public bool IsForLookupOnly
        {
            get
            {
                return this.oReportConfig.IsForLookupOnly;
            }
        }

        public bool IsCorrespondenceReportLoaded
        {
            get
            {
                return this.isCorrespondenceReportLoaded;
            }
        }

        public string ReportName
        {
            get
            {
                return this.oReportConfig.DisplayText;
            }
        }

        /// <summary>
        /// The enum name as text. Callers upper-case and trim it and compare it with "KEYWORD",
        /// "CRYSTALEMBEDDED" or "SSRS", so any other value takes their fallback or error branch.
        /// </summary>
        public string ReportType
        {
            get
            {
                return this.oReportConfig.ReportType.ToString();
            }
        }

        /// <summary>
        /// Keyword reports take their output kind from KeywordReportOutput. All other report types
        /// use ReportOutput.
        /// </summary>
        public string ReportOutputType
        {
            get
            {
                if (this.oReportConfig.ReportType.ToString().ToUpper().Equals("KEYWORD"))
                {
                    return this.oReportConfig.KeywordReportOutput;
                }

                return this.oReportConfig.ReportOutput;
            }
        }

        public int AccessId
        {
            get
            {
                return this.oReportConfig.AccessId;
            }
        }

        public string AttachmentCatalog
        {
            get
            {
                return this.oReportConfig.AttachmentCatalog;
            }
        }

        public string AttachmentComponent
        {
            get
            {
                return this.oReportConfig.AttachmentComponent;
            }
        }

        public string EmailComponent
        {
            get
            {
                return this.oReportConfig.EmailComponent;
            }
        }

        public string EmailDeliveryMethod
        {
            get
            {
                return this.oReportConfig.EmailDeliveryMethod;
            }
        }

        public string KeywordReportTemplateFile
        {
            get
            {
                return this.oReportConfig.KeywordTemplateFilePath;
            }
        }

        public string KeywordReportXSLTFile
        {
            get
            {
                // Uses the configured XSLT path when one is set. When the setting equals
                // NullDefault.StringDefault, reads the _XSLT/_PATH entry from the keyword template
                // instead.
                string KeywordReportXSL = this.oReportConfig.KeywordXSLTFilePath;

                if (KeywordReportXSL.Equals(NullDefault.StringDefault))
                {
                    // The Result from GetXsltTemplateFile is not kept. If the template cannot be
                    // read, the value stays at its default and no error reaches the caller.
                    this.GetXsltTemplateFile(this.oReportConfig.KeywordTemplateFilePath, out KeywordReportXSL);
                }

                return KeywordReportXSL;
            }
        }

        public string ReportExportPath
        {
            get
            {
                // The export folder from the global reports configuration, not a per-report
                // setting. ProcessCrystalEmbeddedReport writes its exports there too.
                return ServerApplication.ReportsConfig.Config.ReportFileExportPath;
            }
        }

        public string ReportOutputFileExtention
        {
            get
            {
                // Maps the keyword output kind to an extension by exact string match. XML gives
                // ".txt", WordXML ".xml", HTML ".html" and RTF ".rtf". Any other value keeps the
                // starting ".xml".
                string sFileExtension = ".xml";
                if (this.oReportConfig.KeywordReportOutput.Equals(KeywordReportOutput.XML.ToString()))
                {
                    sFileExtension = ".txt";
                }
                else if (this.oReportConfig.KeywordReportOutput.Equals(KeywordReportOutput.WordXML.ToString()))
                {
                    sFileExtension = ".xml";
                }
                else if (this.oReportConfig.KeywordReportOutput.Equals(KeywordReportOutput.HTML.ToString()))
                {
                    sFileExtension = ".html";
                }
                else if (this.oReportConfig.KeywordReportOutput.Equals(KeywordReportOutput.RTF.ToString()))
                {
                    sFileExtension = ".rtf";
                }

                return sFileExtension;
            }
        }

        /// <summary>
        /// Finds the report whose UniqueId, converted to int, equals ReportId on any page named
        /// GENERAL. When none matches, the result is still success but IsCorrespondenceReportLoaded
        /// stays false, so callers must check the flag as well as the result.
        /// </summary>
        public Result Load()
        {
            Result result = Result.Success;

            // NullDefault.IntDefault means "no id set". Load fails with UNDEFINEDReportID rather
            // than searching.
            if (this.uniqueReportId != NullDefault.IntDefault)
            {
                // The search runs over a writable clone of the configuration. The element that is
                // kept, though, is fetched again from the shared configuration below.
                ReportsConfig cloneReportconfig = ServerApplication.ReportsConfig.CreateWritableClone();

                foreach (PageConfigElement pageConfig in cloneReportconfig.Config.Pages)
                {
                    // The page name match ignores case, so "general" and "General" both count.
                    // Pages with any other name are never searched.
                    if (pageConfig.PageName.ToUpper().Equals("GENERAL"))
                    {
                        foreach (ReportConfigElement reportConfig in pageConfig.Reports)
                        {
                            // Ids are compared as ints. A UniqueId that Converter cannot turn into
                            // ReportId's value never matches.
                            int reportid = Converter.CastToInt(reportConfig.UniqueId);

                            if (this.uniqueReportId == reportid)
                            {
                                // Fetches the element again by its ReportId through
                                // GetPage("general", "general"), so oReportConfig refers to the
                                // shared configuration entry and not to the clone.
                                this.oReportConfig = ServerApplication.ReportsConfig.Config.GetPage("general", "general").GetReport(reportConfig.ReportId);
                                this.isCorrespondenceReportLoaded = true;
                                // break leaves only the inner loop. Later pages named GENERAL are
                                // still searched, and a later match with the same id replaces this
                                // one.
                                break;
                            }
                        }
                    }
                }

            }
            else
            {
                // Returned when ReportId still holds NullDefault.IntDefault. Load does not search
                // in that case.
                result += new Result(this, CorrespondenceReportResultCodes.UNDEFINEDReportID, ResultSeverity.Error, "Cannot Load the object since ReportID is not set in Load().");
            }

            return result;
        }

        /// <summary>
        /// Sets ReportId, loads the report and runs it by type. A keyword report writes XML and
        /// returns both its text and its file path. An embedded Crystal report exports a file and
        /// returns its path. SSRS and every other type get error 3646002. An id that does not match
        /// gets 3646004, and missing arguments get 3646005.
        /// </summary>
        public Result ExecuteCorrespondenceReport(int nReportID, string sReportSubType, ICorrespondenceSchedule objCorrespondenceSchedule, IComponentCollection objComponentCollection, out string sReportContent, out string sSavedReportPath)
        {
            Result result = Result.Success;
            // Stored before anything else so that later transform steps on this instance can build
            // it into file names.
            this.m_sReportSubtype = sReportSubType;
            sReportContent = NullDefault.StringDefault;
            sSavedReportPath = NullDefault.StringDefault;

            // Both a real id and a schedule are needed: the KEYWORD branch and the no-data
            // message both dereference objCorrespondenceSchedule.
            if (nReportID != NullDefault.IntDefault && objCorrespondenceSchedule != null)
            {
                this.ReportId = nReportID;
                result += this.Load();

                // The flag check catches the case where Load succeeded but found no matching id.
                if (result.IsSuccess && this.isCorrespondenceReportLoaded)
                {
                    // A no-data result from Load is reported as error 3646003, with the schedule's
                    // process setup key in the message.
                    if (result.IsSuccess && !result.IsNoDataFound)
                    {
                        // The type text is upper-cased and trimmed, so "Keyword " with a trailing
                        // space still takes this branch.
                        if (this.ReportType.ToUpper().Trim().Equals("KEYWORD"))
                        {
                            result += this.ExecuteKeywordReport(objCorrespondenceSchedule.CorrespondenceProcessSetup, objComponentCollection);

                            // The content and path are returned only when the whole run succeeded
                            // and the field is non-empty. Otherwise the out values keep their
                            // defaults.
                            if (result.IsSuccess && this.m_sReportXmlDataContent.Length > 0)
                                sReportContent = this.m_sReportXmlDataContent;

                            if (result.IsSuccess && this.m_sSavedReportPath.Length > 0)
                            {
                                sSavedReportPath = this.m_sSavedReportPath;
                            }
                        }
                        else if (this.ReportType.ToUpper().Trim().Equals("CRYSTALEMBEDDED"))
                        {
                            // Crystal reports take their parameters from the first component of
                            // the collection only. Any other components are not used.
                            result += this.ExecuteCrystalReport(objComponentCollection[0]);                           

                            // A path is returned only when an export actually wrote one. An
                            // unsupported ReportOutput leaves the out value at its default.
                            if (result.IsSuccess && this.m_sUniquePhysicalFilePath.Length > 0)
                            {
                                sSavedReportPath = this.m_sUniquePhysicalFilePath;
                            }
                        }
                        else
                        {
                            // SSRS reports are rejected on this path. They are handled only by
                            // TransformCorrespondenceReport.
                            result += new Result(this, 3646002L, ResultSeverity.Error, "Unsupported Report Type in ExecuteCorrespondenceReport().", result.Exception);
                        }

                    }
                    else
                    {
                        result += new Result(this, 3646003L, ResultSeverity.Error, "CorrespondenceProcessSetup could not be loaded for Key = " + Converter.CastToString(objCorrespondenceSchedule.CorrespondenceProcessSetup.CorrespondenceProcessSetupKey) + " in ExecuteCorrespondenceReport().", result.Exception);
                    }
                }
                else
                {
                    result += new Result(this, 3646004L, ResultSeverity.Error, "Correspondence Report could not be loaded for ReportID = " + Converter.CastToString(nReportID) + " in ExecuteCorrespondenceReport().", result.Exception);
                }

            }
            else
            {
                result += new Result(this, 3646005L, ResultSeverity.Error, "Not all paramaters have been supplied in ExecuteCorrespondenceReport().", result.Exception);
            }

            return result;
        }

        /// <summary>
        /// Sends the loaded report's output to the schedule's first correspondence, based on report
        /// type and subtype. The subtypes are "View" (no action), "Print", "Attachment", "Body" and
        /// "Subject". Subtype matching is exact and case-sensitive. An unknown subtype, or a report
        /// type other than KEYWORD, CRYSTALEMBEDDED or SSRS, does nothing and returns success.
        /// </summary>
        public Result TransformCorrespondenceReport(string sReportSubType, ICorrespondenceSchedule objCorrespondenceSchedule, string reportContent)
        {
            Result result = Result.Success;
            ServerApplication.LogEntry("CorrespondenceReport:TransformCorrespondenceReport()", ResultSeverity.Debug, 0, string.Format("Started transform correspondence report based on correspondence report type and parameters"));
            this.m_sReportSubtype = sReportSubType;

            if (objCorrespondenceSchedule != null)
            {
                // ReportType comes from whatever Load left in oReportConfig. This method never
                // loads a report itself.
                if (this.ReportType.ToUpper().Trim().Equals("KEYWORD"))
                {
                    // For keyword reports, a schedule with no correspondences returns success and
                    // does nothing. The Crystal branch reports the same case as error 3646001.
                    if (objCorrespondenceSchedule.Correspondences.Count > 0)
                    {
                        ICorrespondence objCorrespondence = (ICorrespondence)objCorrespondenceSchedule.Correspondences[0];
                        // KeywordReportXSLTFile already falls back to the template's _XSLT node.
                        // The check below reads the template again only when that fallback also
                        // came back empty.
                        string sXsltFileAndPath = this.KeywordReportXSLTFile;
                        string sXMLTemplateFile = this.KeywordReportTemplateFile;
                        string sTransformXsltFileAndPath = NullDefault.StringDefault;
                        string sFileExtensionForKeyWordReport = this.ReportOutputFileExtention;
                        string sCorrespondenceReportFilePath = NullDefault.StringDefault;
                        // The process setup's correspondence folder is the default output folder.
                        // The Attachment subtype keeps it; Print may replace it.
                        sCorrespondenceReportFilePath = objCorrespondenceSchedule.CorrespondenceProcessSetup.CorrespondenceFilePath;
                        string sCorrespondenceReportFilePathAndName = NullDefault.StringDefault;

                        if (sXsltFileAndPath.Length > 0)
                        {
                            sTransformXsltFileAndPath = sXsltFileAndPath;
                        }
                        else
                        {
                            // A template read failure joins the result. The Print branch then
                            // skips the update, because its later steps check IsSuccess.
                            result += this.GetXsltTemplateFile(sXMLTemplateFile, out sTransformXsltFileAndPath);
                        }


                        switch (sReportSubType)
                        {
                            case "View":
                                {

                                }
                                break;
                            case "Print":
                                {
                                    // Print needs inline XML or an XML file path on the
                                    // correspondence. Without either, it does nothing and returns
                                    // success.
                                    if (objCorrespondence.CorrespondenceXml.Length > 0 || objCorrespondence.CorrespondenceXmlPath.Length > 0)
                                    {
                                        // Correspondence saved to the file system goes to the
                                        // process setup folder. Otherwise the file goes to the
                                        // global ReportExportPath.
                                        if (objCorrespondenceSchedule.CorrespondenceProcessSetup.IsSavedInFileSystem)
                                        {
                                            sCorrespondenceReportFilePath = objCorrespondenceSchedule.CorrespondenceProcessSetup.CorrespondenceFilePath;
                                        }
                                        else
                                        {
                                            sCorrespondenceReportFilePath = this.ReportExportPath;
                                        }
                                        // One unique timestamped name per call, in the folder chosen
                                        // above. The name is built from the subtype and report id, and
                                        // uses the output kind's extension.
                                        sCorrespondenceReportFilePathAndName = CorrespondenceUtility.GetUniqueTimeStampedFileNameAndPath(sCorrespondenceReportFilePath, "Keyword_Report_" + sReportSubType + Converter.CastToString(this.uniqueReportId), sFileExtensionForKeyWordReport);

                                        // The XML source is chosen in this order: the
                                        // correspondence's inline XML, then the reportContent
                                        // argument, then the file at CorrespondenceXmlPath. That
                                        // path is passed every time, so a call with no XSLT can
                                        // copy the file to the output instead.
                                        if (objCorrespondence.CorrespondenceXml.Length > 0)
                                        {
                                            result += this.TransformCorrespondenceXmlToFile(objCorrespondence.CorrespondenceXml, sTransformXsltFileAndPath, sCorrespondenceReportFilePathAndName, objCorrespondence.CorrespondenceXmlPath);
                                        }
                                        else if (reportContent.Length > 0)
                                        {
                                            result += this.TransformCorrespondenceXmlToFile(reportContent, sTransformXsltFileAndPath, sCorrespondenceReportFilePathAndName, objCorrespondence.CorrespondenceXmlPath);
                                        }
                                        else if (objCorrespondence.CorrespondenceXmlPath.Length > 0)
                                        {
                                            // Reads the XML file into reportContent, so the
                                            // transform below works on the file's text rather than
                                            // on the empty argument.
                                            result += this.TransformOutputToString(objCorrespondence.CorrespondenceXmlPath, out reportContent);
                                            if (result.IsSuccess)
                                                result += this.TransformCorrespondenceXmlToFile(reportContent, sTransformXsltFileAndPath, sCorrespondenceReportFilePathAndName, objCorrespondence.CorrespondenceXmlPath);
                                        }
                                        else
                                        {
                                            result += new Result(this, 3646015L, ResultSeverity.Error, "Output XML string is not supplied to transform report to in TransformCorrespondenceReport().");
                                        }

                                        if (result.IsSuccess)
                                        {
                                            // Splits the output path at its last backslash into a
                                            // folder, ending in a backslash, and a name. The name
                                            // comes back through the extension variable and
                                            // becomes FileName. For example,
                                            // "D:\Exp\Keyword_Report_Print12_<stamp>.txt" gives
                                            // "D:\Exp\" and "Keyword_Report_Print12_<stamp>.txt".
                                            result += this.SeparateFilePathAndName(sCorrespondenceReportFilePathAndName, out sCorrespondenceReportFilePath, out sFileExtensionForKeyWordReport);
                                            objCorrespondence.CorrespondenceFilePath = sCorrespondenceReportFilePath;
                                            objCorrespondence.FileName = sFileExtensionForKeyWordReport; 
                                        }

                                        // The correspondence is saved only when the transform and
                                        // the split both succeeded, so a failed print leaves the
                                        // stored record unchanged.
                                        if (result.IsSuccess)
                                            result += objCorrespondence.Update();
                                    }


                                }
                                break;
                            case "Attachment":
                                {
                                    // Attachment needs inline CorrespondenceXml, as do Body and
                                    // Subject below. Without it the branch does nothing. Each
                                    // detail's own XML is what gets transformed.
                                    if (objCorrespondence.CorrespondenceXml.Length > 0)
                                    {
                                        // Attachment files go to the process setup folder chosen
                                        // above. Print's ReportExportPath fallback does not apply
                                        // here.
                                        result += this.TransformCorrespondenceAttachment(objCorrespondence, sTransformXsltFileAndPath, sCorrespondenceReportFilePath);
                                    }
                                }
                                break;
                            case "Body":
                                {
                                    if (objCorrespondence.CorrespondenceXml.Length > 0)
                                    {
                                        result += this.TransformCorrespondenceBody(objCorrespondence, sTransformXsltFileAndPath);
                                    }
                                }
                                break;
                            case "Subject":
                                {
                                    if (objCorrespondence.CorrespondenceXml.Length > 0)
                                    {
                                        result += this.TransformCorrespondenceSubject(objCorrespondence, sTransformXsltFileAndPath);
                                    }
                                }
                                break;
                        }
                    }

                }
                else if (this.ReportType.ToUpper().Trim().Equals("CRYSTALEMBEDDED"))
                {
                    IComponentCollection objComponents = null;
                    // Builds the parameter component again from the schedule's parameter XML
                    // instead of using a component passed in.
                    result += this.GetComponentCollection(objCorrespondenceSchedule, out objComponents);

                    // GetComponentCollection can succeed without a collection, so it is checked
                    // before index 0 is read.
                    if (result.IsSuccess && objComponents != null && objComponents.Count > 0 && objComponents[0] != null)
                    {
                        if (objCorrespondenceSchedule.Correspondences.Count > 0)
                        {
                            ICorrespondence objCorrespondence = (ICorrespondence)objCorrespondenceSchedule.Correspondences[0];

                            switch (sReportSubType)
                            {
                                case "View":
                                    {

                                    }
                                    break;
                                case "Print":
                                    {
                                        // The Func chooses the rendering engine. The Print,
                                        // Attachment, Body and Subject helpers are the same for
                                        // Crystal and SSRS, and each one runs the engine through
                                        // TransformReport.
                                        result += this.TransformPrintReport(new Func<HybridDictionary, Result>(this.ProcessCrystalEmbeddedReport), objCorrespondence, objComponents[0]);
                                    }
                                    break;
                                case "Attachment":
                                    {
                                        result += this.TransformAttachmentReport(new Func<HybridDictionary, Result>(this.ProcessCrystalEmbeddedReport), objCorrespondence, objComponents[0]);
                                    }
                                    break;
                                case "Body":
                                    {
                                        result += this.TransformBodyReport(new Func<HybridDictionary, Result>(this.ProcessCrystalEmbeddedReport), objCorrespondence, objComponents[0]);
                                    }
                                    break;
                                case "Subject":
                                    {
                                        result += this.TransformSubjectReport(new Func<HybridDictionary, Result>(this.ProcessCrystalEmbeddedReport), objCorrespondence, objComponents[0]);
                                    }
                                    break;
                            }
                        }
                        else
                        {
                            result += new Result(this, 3646001L, ResultSeverity.Error, "There is no correspondence to save transformed reports to in TransformCorrespondenceReport().", result.Exception);
                        }
                    }
                    else
                    {
                        result += new Result(this, 3646000L, ResultSeverity.Error, "Was not able to load component for report parameters in TransformCorrespondenceReport().", result.Exception);
                    }
                }
                else if (this.ReportType.ToUpper().Trim().Equals("SSRS"))
                {
                    // SSRS uses the same subtype dispatch in its own method, with
                    // ProcessSSRSReport as the engine.
                    result += this.TransformCorrespondenceSSRSReport(objCorrespondenceSchedule, sReportSubType);
                }
            }
            else
            {
                result += new Result(this, 3646005L, ResultSeverity.Error, "Not all paramaters have been supplied in ExecuteCorrespondenceReport().", result.Exception);
            }
            ServerApplication.LogEntry("CorrespondenceReport:TransformCorrespondenceReport()", ResultSeverity.Debug, 0, string.Format("Finished transform correspondence report based on correspondence report type and parameters"));
            return result;
        }

        /// <summary>
        /// Mirrors the Crystal branch of TransformCorrespondenceReport. It rebuilds the parameter
        /// component from the schedule and sends each subtype to the shared Transform*Report helper
        /// with ProcessSSRSReport. "View" and unknown subtypes do nothing.
        /// </summary>
        private Result TransformCorrespondenceSSRSReport(ICorrespondenceSchedule schedule, string reportSubType)
        {
            Result result = Result.Success;
            IComponentCollection components;
            result += this.GetComponentCollection(schedule, out components);

            // A load failure, a null collection or an empty collection all give error 3646000
            // before any report runs.
            if (result.IsSuccess && components != null && components.Count > 0 && components[0] != null)
            {
                if (schedule.Correspondences.Count > 0)
                {
                    ICorrespondence objCorrespondence = schedule.Correspondences[0] as ICorrespondence;
                    IComponent component = components[0];

                    switch (reportSubType)
                    {
                        case "View":
                            {

                            }
                            break;
                        case "Print":
                            {
                                result += this.TransformPrintReport(new Func<HybridDictionary, Result>(this.ProcessSSRSReport), objCorrespondence, component);
                            }
                            break;
                        case "Attachment":
                            {
                                result += this.TransformAttachmentReport(new Func<HybridDictionary, Result>(this.ProcessSSRSReport), objCorrespondence, component);
                            }
                            break;
                        case "Body":
                            {
                                result += this.TransformBodyReport(new Func<HybridDictionary, Result>(this.ProcessSSRSReport), objCorrespondence, component);
                            }
                            break;
                        case "Subject":
                            {
                                result += this.TransformSubjectReport(new Func<HybridDictionary, Result>(this.ProcessSSRSReport), objCorrespondence, component);
                            }
                            break;
                    }
                }
                else
                {
                    result += new Result(this, 3646001L, ResultSeverity.Error, "There is no correspondence to save transformed reports to in TransformCorrespondenceReport().", result.Exception);
                }
            }
            else
            {
                result += new Result(this, 3646000L, ResultSeverity.Error, "Was not able to load component for report parameters in TransformCorrespondenceReport().", result.Exception);
            }

            return result;
        }

        /// <summary>
        /// Same dispatch as the id overload, but for the report already in oReportConfig. It
        /// neither loads a report nor checks IsCorrespondenceReportLoaded, so Load must have run
        /// before this call.
        /// </summary>
        public Result ExecuteCorrespondenceReport(string sReportSubType, ICorrespondenceSchedule objCorrespondenceSchedule, IComponentCollection objComponentCollection, out string sReportContent, out string sSavedReportPath)
        {
            Result result = Result.Success;
            sReportContent = NullDefault.StringDefault;
            sSavedReportPath = NullDefault.StringDefault;

            if (objCorrespondenceSchedule != null)
            {
                if (this.ReportType.ToUpper().Trim().Equals("KEYWORD"))
                {
                    result += this.ExecuteKeywordReport(objCorrespondenceSchedule.CorrespondenceProcessSetup, objComponentCollection);

                    if (result.IsSuccess && this.m_sReportXmlDataContent.Length > 0)
                        sReportContent = this.m_sReportXmlDataContent;

                    if (result.IsSuccess && this.m_sSavedReportPath.Length > 0)
                    {
                        sSavedReportPath = this.m_sSavedReportPath;
                    }
                }
                else if (this.ReportType.ToUpper().Trim().Equals("CRYSTALEMBEDDED"))
                {
                    // A null or empty collection skips the Crystal export. The method then only
                    // returns a path if m_sUniquePhysicalFilePath is non-empty.
                    if (objComponentCollection != null && objComponentCollection.Count > 0)
                    {
                        result += this.ExecuteCrystalReport(objComponentCollection[0]);
                    }

                    if (result.IsSuccess && this.m_sUniquePhysicalFilePath.Length > 0)
                    {
                        sSavedReportPath = this.m_sUniquePhysicalFilePath;
                    }
                }
                else
                {
                    result += new Result(this, 3646002L, ResultSeverity.Error, "Unsupported Report Type in ExecuteCorrespondenceReport().", result.Exception);
                }
            }
            else
            {
                result += new Result(this, 3646005L, ResultSeverity.Error, "Not all paramaters have been supplied in ExecuteCorrespondenceReport().", result.Exception);
            }

            return result;
        }

        /// <summary>
        /// Writes the components to a uniquely named XML file through the keyword template, then
        /// reads the file back into m_sReportXmlDataContent. Both the file path and the text are
        /// left in fields for the execute methods to return.
        /// </summary>
        private Result ExecuteKeywordReport(ICorrespondenceProcessSetup objCorrespondenceProcessSetup, IComponentCollection objComponentCollection)
        {
            Result result = Result.Success;
            bool bIsCollection = false;

            // More than one component selects collection output. Otherwise only the component at
            // index 0 is written.
            if (objComponentCollection.Count > 1)
                bIsCollection = true;      

            string sXMLTemplateFile = this.KeywordReportTemplateFile;
            
            string sXmlOutputPath = NullDefault.StringDefault;
            // The output root comes from the correspondence path named "XmlOutput". A lookup
            // failure joins the result and skips generation further down.
            result += CorrespondenceUtility.GetCorrespondencePathStringByPathName("XmlOutput", ref sXmlOutputPath);
            // Makes sure the Xml subfolder exists. The bool it returns is not checked.
            this.EnsureFilePathExists(sXmlOutputPath, @"Xml\");
            // The unique name sits in the Xml subfolder, starts with KW_Output_ plus the report
            // id, and ends in ".xml".
            string sXmlOutputFile = CorrespondenceUtility.GetUniqueTimeStampedFileNameAndPath(sXmlOutputPath, @"Xml\" + "KW_Output_" + Converter.CastToString(this.uniqueReportId), ".xml");

            // The path is recorded before the file is generated, so it is set even when generation
            // fails. The execute methods only return it when the result succeeded.
            this.m_sSavedReportPath = sXmlOutputFile;

            // A failed path lookup or a no-data result skips the KeywordSetup call. The fields
            // then keep whatever values they had before.
            if (result.IsSuccess && !result.IsNoDataFound)
            {
                IKeywordSetup objKeywordSetup = ServerApplication.NewComponent("Welririx.Core.DataOutput.KeywordSetup", UserInfo) as IKeywordSetup;

                if (objKeywordSetup != null)
                {
                    if (bIsCollection)
                        result += objKeywordSetup.DoCollectionsOutput(objComponentCollection, sXMLTemplateFile, sXmlOutputFile);
                    else
                        result += objKeywordSetup.DoComponentOutput(objComponentCollection[0], sXMLTemplateFile, sXmlOutputFile);

                    if (result.IsSuccess)
                        result += this.TransformXmlToString(sXmlOutputFile, out this.m_sReportXmlDataContent);

                    objKeywordSetup = null;
                }
                else
                {
                    result += new Result(this, 3646000L, ResultSeverity.Error, "KeywordSetup component is NULL in ExecuteKeywordReport().", result.Exception);
                }
            }

            return result;
        }

        #endregion        

        #region " TransformCorrespondenceReport overload Methods "

        private Result TransformOutputToString(string p_TransformedOutputFileAndPath, out string p_sTransformedOutputContent)
        {
            Result result = Result.Success;
            // Nothing is caught here. A missing or unreadable file throws to the caller instead of
            // producing an error result.
            p_sTransformedOutputContent = ReadToEnd(p_TransformedOutputFileAndPath);

            return result;
        }

        /// <summary>
        /// Transform Output Data to Another Data format using XSLT
        /// and save to file
        /// </summary>
        /// <param name="p_sXmlDataOutput">Xml data as string</param>
        /// <param name="p_sXsltFileAndPath">File to used for Transformation</param>
        /// <param name="p_sTransformedDataFileAndPath">File to save transformation to</param>

        /// <returns>Result object</returns>
        private Result TransformCorrespondenceXmlToFile(string p_sXmlDataOutput, string p_sXsltFileAndPath, string p_sTransformedDataFileAndPath, string xmlDataPath)
        {
            // With an XSLT path, input that starts with the not-configured marker writes nothing.
            // A missing XSLT file returns code 2 with Critical severity. Otherwise the XML is
            // transformed into the target file. With no XSLT path, the XML file at xmlDataPath is
            // copied to the target when both paths are given. Any exception becomes code 2 with
            // Error severity.
            Result result = Result.Success;
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            try
            {
                if (!string.IsNullOrEmpty(p_sXsltFileAndPath) )
                {
                    if (!p_sXmlDataOutput.StartsWith(m_XMLNodeNotConfigured) )
                    {
                        // This returns directly with the localized FileNotFound text and the XSLT
                        // path, so the catch block below never sees this case.
                        if (!File.Exists(p_sXsltFileAndPath))                        
                            return new Result(2L, ResultSeverity.Critical, string.Format(ServerApplication.Strings.LoadLocalString("FileNotFound", this), p_sXsltFileAndPath));

                        // The stylesheet is compiled before the output file is opened, so a broken
                        // XSLT leaves no output file behind.
                        XslCompiledTransform objXslTransform = new XslCompiledTransform();
                        objXslTransform.Load(p_sXsltFileAndPath);

                        // The output file is created before the XML is parsed. Malformed input
                        // therefore leaves an empty file at the target along with the error
                        // result.
                        using (FileStream fileStream = new FileStream(p_sTransformedDataFileAndPath, FileMode.Create))
                        {
                            // The inline XML is loaded with the resolver set to null above, so no
                            // external references it contains are fetched.
                            doc.LoadXml(p_sXmlDataOutput);
                            objXslTransform.Transform(doc, null, fileStream);
                        }
                    }
                }
                else if (!string.IsNullOrEmpty(xmlDataPath) && !string.IsNullOrEmpty(p_sTransformedDataFileAndPath))
                {
                    // File.Copy in this form does not overwrite. An existing target throws, and
                    // the catch turns that into an error result.
                    File.Copy(xmlDataPath, p_sTransformedDataFileAndPath);
                }
            }
            catch (Exception ex)
            {
                result += new Result(2L, ResultSeverity.Error, "Exception in TransformCorrespondenceXmlOutput()", ex);
            }
            return result;
        }

        /// <summary>
        /// Transfer CorrespondenceProcessType XmlData to Transformed string using XSLTFile.
        /// </summary>
        /// <param name="p_sXmlDataOutput">CorrespondenceProcessType XmlData</param>
        /// <param name="p_sXsltFileAndPath">XSLT File</param>
        /// <param name="p_sTransformedDataString">Xml Output of the Type</param>
        /// <returns></returns>
        private Result TransformCorrespondenceXmlToString(string p_sXmlDataOutput, string p_sXsltFileAndPath, out string p_sTransformedDataString)
        {
            // Skips the transform, leaving the output at its default, when the XML starts with the
            // not-configured marker or the XSLT path is empty. A null input throws at StartsWith,
            // and the catch turns that into error code 2.
            Result result = Result.Success;
            p_sTransformedDataString = NullDefault.StringDefault;
            try
            {
                // first check wheather the xml (ie., CorrespondenceProcessType.XMLOutput)
                // and xslt file (ie., CorrespondenceProcessType.XSLFileList) are provided or not
                if (!p_sXmlDataOutput.StartsWith(m_XMLNodeNotConfigured) && !string.IsNullOrEmpty(p_sXsltFileAndPath))
                {
                    // Types which should be loaded

                    XmlDataDocument doc = new XmlDataDocument();
                    // External references in the detail XML are not fetched, because the resolver
                    // is null.
                    doc.XmlResolver = null;
                    doc.LoadXml(p_sXmlDataOutput);

                    XslCompiledTransform objXslTransform = new XslCompiledTransform();
                    objXslTransform.Load(p_sXsltFileAndPath);

                    // executes the transformation
                    StringWriter sw = new StringWriter();
                    // The transform writes through an XmlTextWriter over a StringWriter. The
                    // output string is read from the StringWriter afterwards.
                    XmlTextWriter xw = new XmlTextWriter(sw);
                    objXslTransform.Transform(doc, null, xw);
                    p_sTransformedDataString = sw.ToString();
                }
            }
            catch (Exception ex)
            {
                result += new Result(2L, ResultSeverity.Error, "Exception in TransformCorrespondenceXmlOutput()", ex);
            }
            return result;
        }

        /// <summary>
        /// Transform CorrespondenceProcessType XmlData to Subject using XSLTFile.
        /// </summary>
        /// <param name="objCorrespondence">Correspondence Type</param>
        /// <returns>Result</returns>
        private Result TransformCorrespondenceSubject(ICorrespondence objCorrespondence, string sXsltFileAndPath)
        {
            // Transforms each detail's XML with the XSLT. The result becomes the detail's subject
            // only when the current subject is blank after trimming, so subjects that are already
            // set are kept. Transform errors build up across details, but the loop does not stop.
            // Update runs only when the correspondence reports IsLoaded.
            Result result = Result.Success;
            try
            {
                if (objCorrespondence.CorrespondenceDetails.Count > 0)
                {
                    objCorrespondence.ProcessCollectionsRecursively = true;
                    // Iterating throgh all CorrespondenceDetailType
                    foreach (ICorrespondenceDetail objCorrespondenceDetail in objCorrespondence.CorrespondenceDetails)
                    {
                        string sTransformedXml = NullDefault.StringDefault;
                        // The detail XML is trimmed before the transform, so leading whitespace
                        // cannot hide the not-configured marker from the StartsWith check.
                        result += this.TransformCorrespondenceXmlToString(objCorrespondenceDetail.CorrespondenceDetailXml.Trim(), sXsltFileAndPath, out sTransformedXml);

                        // When the transform failed or was skipped, the output is the default
                        // value. A blank subject may then be set to that trimmed default.
                        if (objCorrespondenceDetail.Subject.Trim() == NullDefault.StringDefault)
                        {
                            objCorrespondenceDetail.Subject = sTransformedXml.Trim();
                        }
                    }
                }
                // Update the Correspondence Type
                if (objCorrespondence.IsLoaded)
                    result += objCorrespondence.Update();
            }
            catch (Exception ex)
            {
                result += new Result(2L, ResultSeverity.Error, "Exception in TransformCorrespondenceXmlOutput()", ex);
            }
            return result;
        }

        /// <summary>
        /// Transform CorrespondenceProcessType XmlData to Body using XSLTFile.
        /// </summary>
        /// <param name="objCorrespondence">Correspondence Type</param>
        /// <returns>Result</returns>
        private Result TransformCorrespondenceBody(ICorrespondence objCorrespondence, string sXsltFileAndPath)
        {
            // Replaces every detail's Body with its trimmed transform output, whatever the body
            // held before. A skipped or failed transform therefore writes the default value.
            Result result = Result.Success;
            try
            {
                if (objCorrespondence.CorrespondenceDetails.Count > 0)
                {
                    objCorrespondence.ProcessCollectionsRecursively = true;
                    // Iterating throgh all CorrespondenceDetailType
                    foreach (ICorrespondenceDetail objCorrespondenceDetail in objCorrespondence.CorrespondenceDetails)
                    {
                        string sTransformedXml = NullDefault.StringDefault;
                        result += this.TransformCorrespondenceXmlToString(objCorrespondenceDetail.CorrespondenceDetailXml.Trim(), sXsltFileAndPath, out sTransformedXml);
                        objCorrespondenceDetail.Body = sTransformedXml.Trim();

                    }
                }
                // Update the Correspondence Type
                if (objCorrespondence.IsLoaded)
                    result += objCorrespondence.Update();
            }
            catch (Exception ex)
            {
                result += new Result(2L, ResultSeverity.Error, "Exception in TransformCorrespondenceXmlOutput()", ex);
            }
            return result;
        }

        /// <summary>
        /// Gets the CorrespondenceProcessType Details and Updates the Type to file which is specified.
        /// </summary>
        /// <param name="objCorrespondence">Update</param>
        /// <param name="sXsltFileAndPath">XSL File</param>
        /// <returns>Result</returns>
        private Result TransformCorrespondenceAttachment(ICorrespondence objCorrespondence, string sXsltFileAndPath, string sReportExportFilePath)
        {
            // Writes one uniquely named file per detail into sReportExportFilePath, using the
            // report's output extension, and records each file path on its detail. Update runs at
            // the end whether or not any transform failed.
            Result result = Result.Success;
            try
            {
                objCorrespondence.ProcessCollectionsRecursively = true;
                // Iterating throgh all CorrespondenceDetailType
                foreach (ICorrespondenceDetail objCorrespondenceDetail in objCorrespondence.CorrespondenceDetails)
                {
                    // Attachment File Name
                    string sAttachmentFile = CorrespondenceUtility.GetUniqueTimeStampedFileNameAndPath(sReportExportFilePath, "Keyword_Report_" + m_sReportSubtype + Converter.CastToString(this.uniqueReportId), ReportOutputFileExtention);
                    // Each file name is built from the stored subtype and report id, for example
                    // "Keyword_Report_Attachment12" plus a unique stamp. Two details never share a
                    // file.
                    result += TransformCorrespondenceXmlToFile(objCorrespondenceDetail.CorrespondenceDetailXml.Trim(), sXsltFileAndPath, sAttachmentFile, objCorrespondence.CorrespondenceXmlPath);
                    // The result builds up across details. After one failure, later details still
                    // get files written, but their paths are no longer recorded.
                    if (result.IsSuccess)
                    {
                        objCorrespondenceDetail.CorrespondenceDetailFilePath = sAttachmentFile.Trim();
                    }
                }
                result += objCorrespondence.Update();
            }
            catch (Exception ex)
            {
                result += new Result(2L, ResultSeverity.Error, "Exception in TransformCorrespondenceAttachment()", ex);
            }
            return result;
        }

        /// <summary>
        /// Transform XML to Stream
        /// </summary>
        /// <param name="p_sXmlDataOutput">XmlString</param>
        /// <param name="p_sXsltFileAndPath">Xsl File</param>
        /// <param name="sTransformedDataStream">Stream Returned</param>
        /// <returns></returns>
        private Result TransformCorrespondenceXmlToStream(string p_sXmlDataOutput, string p_sXsltFileAndPath, out MemoryStream sTransformedDataStream)
        {
            // Transforms into an in-memory UTF-8 stream. The out stream is null when the transform
            // is skipped or fails before the stream is created. The caller owns the stream and
            // must dispose it.
            Result result = Result.Success;
            sTransformedDataStream = null;
            try
            {
                // first check wheather the xml (ie., CorrespondenceProcessType.XMLOutput)
                // and xslt file (ie., Notice.XSLTFilePath) are provided or not
                if (!p_sXmlDataOutput.StartsWith(m_XMLNodeNotConfigured) && !string.IsNullOrEmpty(p_sXsltFileAndPath))
                {
                    // Types which should be loaded

                    XmlDataDocument doc = new XmlDataDocument();
                    doc.XmlResolver = null;
                    doc.LoadXml(p_sXmlDataOutput);

                    XslCompiledTransform objXslTransform = new XslCompiledTransform();
                    objXslTransform.Load(p_sXsltFileAndPath);

                    sTransformedDataStream = new MemoryStream();
                    XmlTextWriter xw = new XmlTextWriter(sTransformedDataStream, System.Text.Encoding.UTF8);
                    objXslTransform.Transform(doc, null, xw);
                    xw.Flush();
                    // The writer is flushed and the position reset to 0, so the caller reads from
                    // the first byte without seeking.
                    sTransformedDataStream.Position = 0;

                }
            }
            catch (Exception ex)
            {
                result += new Result(2L, ResultSeverity.Error, "Exception in TransformCorrespondenceAttachment()", ex);
            }
            return result;
        }

        #endregion               
        

        #region "Helper method"

        /// <summary>
        /// Seperates out FilePath and FileName from the FilePath and FileName.
        /// </summary>
        /// <param name="p_sFilePathAndName">File Path and File Name.</param>
        /// <param name="p_sFilePath">The File Path to be returned</param>
        /// <param name="p_sFileName">The File Name to be returned</param>
        private Result SeparateFilePathAndName(string p_sFilePathAndName, out string p_sFilePath, out string p_sFileName)
        {
            // Splits at the last backslash and keeps the backslash with the folder. For example,
            // "D:\Exp\a.pdf" gives "D:\Exp\" and "a.pdf". Without a backslash, LastIndexOf returns
            // -1, so the folder is empty and the name is the whole string. Forward slashes are not
            // split on. A null input leaves both outputs at their default.
            Result result = Result.Success;
            p_sFilePath = NullDefault.StringDefault;
            p_sFileName = NullDefault.StringDefault;

            try
            {
                if (p_sFilePathAndName != null)
                {
                    int iLastBackSlashIndex = p_sFilePathAndName.LastIndexOf('\\') + 1;
                    p_sFilePath = p_sFilePathAndName.Substring(0, iLastBackSlashIndex);
                    p_sFileName = p_sFilePathAndName.Substring(iLastBackSlashIndex);
                }
            }
            catch (Exception ex)
            {
                result += new Result(3646001L, ResultSeverity.Error, "UNHANDLED exception occurred in SeparateFilePathAndName(). " + ex.Message, ex);
            }

            return result;
        }

        /// <summary>
        /// Deserializes the schedule's parameter XML, creates the caller's business component by
        /// moniker, loads it by key and wraps it in a new "&lt;moniker&gt;Collection" component.
        /// When creation or loading fails, the out collection stays null. Callers must check it as
        /// well as the result.
        /// </summary>
        private Result GetComponentCollection(ICorrespondenceSchedule p_objCorrespondenceSchedule, out IComponentCollection p_objComponents)
        {
            Result result = Result.Success;
            p_objComponents = null;

            IComponent objComponent = null;

            try
            {
                int nEntityKey = 0;
                String sEntityMoniker = NullDefault.StringDefault;
                String sEmail = NullDefault.StringDefault;
                String sEmailSubject = NullDefault.StringDefault;

                object objParameters = new CorrespondenceReportParameters();

                // If deserialization fails, the key, moniker and email keep their defaults. The
                // checks below then decide whether anything is created.
                result += CorrespondenceUtility.DeSerializeParameterListXMLToObject(p_objCorrespondenceSchedule.XMLParameterList, ref objParameters);

                if (result.IsSuccess)
                {
                    nEntityKey = ((CorrespondenceReportParameters)objParameters).CallerPrimaryBusinessObjectPrimaryKey;
                    sEntityMoniker = ((CorrespondenceReportParameters)objParameters).CallerPrimaryBusinessObjectMoniker;
                    sEmail = ((CorrespondenceReportParameters)objParameters).EmailTo;
                    sEmailSubject = ((CorrespondenceReportParameters)objParameters).CustomEmailSubject;
                }

                // If Custom Email Subject is not provided then use Default Email Subject
                if (Converter.IsNullRecOrEmpty(sEmailSubject))
                    sEmailSubject = "Welririx Correspondence";

                // A component is built from either an entity key with a moniker, or an email with
                // a subject. The subject was just given a default, so a non-blank email alone is
                // enough for the second case.
                if ((!Converter.IsNullRecOrEmpty(nEntityKey) && !sEntityMoniker.IsNullOrWhitespace()) || (!sEmail.IsNullOrWhitespace() && !sEmailSubject.IsNullOrWhitespace()))
                {
                    // Create Component
                    objComponent = ServerApplication.NewComponent(sEntityMoniker, UserInfo);
                    if (result.IsSuccess && objComponent != null)
                    {
                        // Set primary key of component
                        objComponent.PrimaryKey = nEntityKey;

                        // Load Component
                        result += objComponent.LoadByKey();
                    }
                }

                // The collection type name is the entity moniker with "Collection" added. A
                // moniker that has no such component gives a null collection, and no error is
                // added.
                if (result.IsSuccess && objComponent != null)
                {
                    // Create Component Collection
                    p_objComponents = ServerApplication.NewComponent(sEntityMoniker + "Collection", UserInfo) as IComponentCollection;

                    // Add component to collection
                    if (result.IsSuccess && p_objComponents != null)
                        p_objComponents.Add(objComponent);
                }
            }

            catch (Exception ex)
            {
                // An exception, such as a bad cast of the deserialized object, becomes error
                // 3646001 with its message.
                result += new Result(this, 3646001L, ResultSeverity.Error, ex.Message, ex);
            }

            return result;
        }

        #endregion

        #region " Crystal helper method"

        // ************  EMBEDDED CRYSTAL REPORT SPECIFIC METHODS ****************
        private Result ExecuteCrystalReport(IComponent objComponent)
        {
            // Checks report access the same way ScheduleGeneralReport does. It then maps each
            // configured component parameter to a component property value and exports the Crystal
            // report with those values.
            Result result = Result.Success;

            if (this.oReportConfig.AccessId != 0)
            {
                if (UserInfo == null || !UserInfo.HasAccess(this.oReportConfig.AccessId))
                {
                    result += new Result(this, 3646006L, ResultSeverity.Error, string.Format("User does not have access to this report; Id required: {0}.", this.oReportConfig.AccessId) + " in ExecuteCrystalEmbeddedReport().", result.Exception);
                }
            }

            if (result.IsSuccess)
            {

                HybridDictionary oReportParameters = new HybridDictionary();



                // Each configured entry names a report parameter and a component property id. The
                // property's value becomes the parameter value.
                foreach (ComponentParameterConfigElement oComponentParameterConfig in this.oReportConfig.ComponentParameters)
                {
                    string componentListId = oComponentParameterConfig.ComponentListId;
                    string parameterName = oComponentParameterConfig.Name;
                    // The parameter map is filled through its indexer. If two entries share a
                    // parameter name, the later entry overwrites the earlier one.
                    oReportParameters[parameterName] = objComponent.GetProperty(componentListId);
                }

                result += this.ProcessCrystalEmbeddedReport(oReportParameters);
            }

            return result;
        }

        /// <summary>
        /// Shared first step of every Transform*Report helper. It checks access, builds the
        /// parameter map from the component's properties, and runs the engine chosen by the
        /// delegate, Crystal or SSRS. Either engine leaves its file path in
        /// m_sUniquePhysicalFilePath.
        /// </summary>
        private Result TransformReport(Func<HybridDictionary, Result> processReport, IComponent objComponent)
        {
            Result result = Result.Success;

            if (this.oReportConfig.AccessId != 0)
            {
                if (UserInfo == null || !UserInfo.HasAccess(this.oReportConfig.AccessId))
                {
                    result += new Result(this, 3646006L, ResultSeverity.Error, string.Format("User does not have access to this report; Id required: {0}.", this.oReportConfig.AccessId) + " in ExecuteCrystalEmbeddedReport().", result.Exception);
                }
            }

            if (result.IsSuccess)
            {
                var oReportParameters = new HybridDictionary();

                foreach (ComponentParameterConfigElement oComponentParameterConfig in this.oReportConfig.ComponentParameters)
                {
                    string componentListId = oComponentParameterConfig.ComponentListId;
                    string parameterName = oComponentParameterConfig.Name;
                    oReportParameters[parameterName] = objComponent.GetProperty(componentListId);
                }

                // Whatever the engine returns joins the result. An engine that writes no file can
                // still return success, which is why the callers also check the path.
                result += processReport.Invoke(oReportParameters);
            }

            return result;
        }

        private Result TransformSSRSReport(IComponent component)
        {
            // Does nothing and always returns success. The SSRS transforms go through
            // TransformReport with ProcessSSRSReport instead.
            Result result = Result.Success;

            return result;
        }

        #endregion

        #region " Crystal transform Report methods "

        /// <summary>
        /// Runs the report engine. It then stores the exported file's folder and name on the
        /// correspondence and the full path on every detail, and saves the correspondence. If the
        /// engine left no path, nothing is changed, but Update still runs as long as the result is
        /// successful.
        /// </summary>
        private Result TransformPrintReport(Func<HybridDictionary, Result> processReport, ICorrespondence p_objCorrespondence, IComponent p_objComponent)
        {
            Result result = Result.Success;

            // Create and load report
            // 4. Change parameter value according to the component info (or) execute the crystal report
            result += this.TransformReport(processReport, p_objComponent);

            // 5. Update correspononce and correspondenceDetail Type objects.            
            try
            {
                if (result.IsSuccess && this.m_sUniquePhysicalFilePath.Length > 0)
                {

                    // Update Correspondence Type with File Path and File Name
                    string sFilePath;
                    String sFileName;
                    result += SeparateFilePathAndName(this.m_sUniquePhysicalFilePath, out sFilePath, out sFileName);
                    p_objCorrespondence.CorrespondenceFilePath = sFilePath;
                    p_objCorrespondence.FileName = sFileName;

                    // Update Correspondence Detail Type with File Path
                    p_objCorrespondence.ProcessCollectionsRecursively = true;
                    // The detail loop runs between DisableAutoPage and EnableAutoPage on the
                    // details collection. Keep any new per-detail work inside this pair.
                    p_objCorrespondence.CorrespondenceDetails.DisableAutoPage();

                    foreach (ICorrespondenceDetail objCorrespondenceDetail in p_objCorrespondence.CorrespondenceDetails)
                    {
                        objCorrespondenceDetail.CorrespondenceDetailFilePath = this.m_sUniquePhysicalFilePath.Trim();
                    }

                    p_objCorrespondence.CorrespondenceDetails.EnableAutoPage();
                }
            }
            catch (Exception ex)
            {
                result += new Result(2L, ResultSeverity.Error, "Exception in TransformCrystalPrintReport()", ex);
            }

            if (result.IsSuccess)
            {
                // The whole correspondence is saved here. The Body and Subject helpers save only
                // the details collection.
                result += p_objCorrespondence.Update();
            }

            return result;
        }

        /// <summary>
        /// Runs the engine, then reads the exported file as text into each detail's Body. The file
        /// is read again for every detail, and the body is set only when the text is non-empty. The
        /// details collection is saved at the end.
        /// </summary>
        private Result TransformBodyReport(Func<HybridDictionary, Result> processReport, ICorrespondence p_objCorrespondence, IComponent p_objComponent)
        {
            Result result = Result.Success;

            // Create and load report
            // 4. Change parameter value according to the component info (or) execute the crystal report
            result += this.TransformReport(processReport, p_objComponent);

            // 5. Update Correspondence and CorrespondenceDetail objects.
            try
            {
                if (result.IsSuccess && this.m_sUniquePhysicalFilePath.Length > 0)
                {
                    p_objCorrespondence.CorrespondenceDetails.DisableAutoPage();

                    string sReportOutput;
                    foreach (ICorrespondenceDetail objCorrespondenceDetail in p_objCorrespondence.CorrespondenceDetails)
                    {
                        // A read error throws into the catch below, which stops the loop. Details
                        // already set keep their new body, and the save step is skipped.
                        result += this.TransformOutputToString(this.m_sUniquePhysicalFilePath, out sReportOutput);

                        if (result.IsSuccess && sReportOutput.Length > 0)
                        {
                            objCorrespondenceDetail.Body = sReportOutput;
                        }
                    }

                    p_objCorrespondence.CorrespondenceDetails.EnableAutoPage();
                }
            }
            catch (Exception ex)
            {
                result += new Result(2L, ResultSeverity.Error, "Exception in TransformCrystalBodyReport()", ex);
            }

            if (result.IsSuccess)
            {
                // Only the details collection is saved, not the correspondence record itself.
                result += p_objCorrespondence.CorrespondenceDetails.Update();
            }

            return result;
        }

        /// <summary>
        /// Same flow as the Body helper, but the exported text becomes the Subject only for details
        /// whose subject is blank after trimming.
        /// </summary>
        private Result TransformSubjectReport(Func<HybridDictionary, Result> processReport, ICorrespondence p_objCorrespondence, IComponent p_objComponent)
        {
            Result result = Result.Success;

            // Create and load report
            // 4. Change parameter value according to the component info (or) execute the crystal report
            result += this.TransformReport(processReport, p_objComponent);

            // 5. Update Correspondence and CorrespondenceDetail objects.
            try
            {
                if (result.IsSuccess && this.m_sUniquePhysicalFilePath.Length > 0)
                {
                    p_objCorrespondence.CorrespondenceDetails.DisableAutoPage();

                    string sReportOutput;
                    foreach (ICorrespondenceDetail objCorrespondenceDetail in p_objCorrespondence.CorrespondenceDetails)
                    {
                        result += this.TransformOutputToString(this.m_sUniquePhysicalFilePath, out sReportOutput);

                        if (result.IsSuccess && sReportOutput.Length > 0
                            && objCorrespondenceDetail.Subject.Trim() == NullDefault.StringDefault)
                        {
                            objCorrespondenceDetail.Subject = sReportOutput;
                        }
                    }
                    p_objCorrespondence.CorrespondenceDetails.EnableAutoPage();
                }
            }
            catch (Exception ex)
            {
                result += new Result(2L, ResultSeverity.Error, "Exception in TransformCrystalSubjectReport()", ex);
            }

            if (result.IsSuccess)
            {
                result += p_objCorrespondence.CorrespondenceDetails.Update();
            }

            return result;
        }

        /// <summary>
        /// Runs the engine. If the correspondence has no folder or file name yet, the exported
        /// file's folder and name are stored on it. Every detail then gets the exported file's full
        /// path, and the correspondence is saved.
        /// </summary>
        private Result TransformAttachmentReport(Func<HybridDictionary, Result> processReport, ICorrespondence p_objCorrespondence, IComponent p_objComponent)
        {
            Result result = Result.Success;

            // Create and load report
            // 4. Change parameter value according to the component info (or) execute the crystal report
            result += this.TransformReport(processReport, p_objComponent);

            // 5. Update Correspondence and CorrespondenceDetail objects.
            try
            {
                if (result.IsSuccess && this.m_sUniquePhysicalFilePath.Length > 0)
                {
                    

                    // An existing folder and name on the correspondence are kept. They are
                    // replaced only when either one still holds the default, so an attachment does
                    // not displace a print file stored earlier.
                    if (p_objCorrespondence.CorrespondenceFilePath == NullDefault.StringDefault ||
                        p_objCorrespondence.FileName == NullDefault.StringDefault)
                    {
                        // Update Correspondence Type with File Path and File Name
                        string sFilePath;
                        String sFileName;
                        result += SeparateFilePathAndName(this.m_sUniquePhysicalFilePath, out sFilePath, out sFileName);
                        p_objCorrespondence.CorrespondenceFilePath = sFilePath;
                        p_objCorrespondence.FileName = sFileName;
                    }

                    // Update Correspondence Detail Type with File Path
                    p_objCorrespondence.ProcessCollectionsRecursively = true;
                    p_objCorrespondence.CorrespondenceDetails.DisableAutoPage();

                    foreach (ICorrespondenceDetail objCorrespondenceDetail in p_objCorrespondence.CorrespondenceDetails)
                    {
                        objCorrespondenceDetail.CorrespondenceDetailFilePath = this.m_sUniquePhysicalFilePath.Trim();
                    }

                    p_objCorrespondence.CorrespondenceDetails.EnableAutoPage();
                }
                else
                {
                    // No exported file is reported with code SSRSReportFaildToGenerate and Warning
                    // severity. This happens whichever engine ran, Crystal included.
                    result += new Result(CorrespondenceReportResultCodes.SSRSReportFaildToGenerate, ResultSeverity.Warning, "SSRS report failed to generate in TransformAttachmentReport()");
                }
            }
            catch (Exception ex)
            {
                result += new Result(2L, ResultSeverity.Error, "Exception in TransformAttachmentReport()", ex);
            }

            if (result.IsSuccess)
            {
                result += p_objCorrespondence.Update();
            }

            return result;
        }

        #endregion

        #region " Process Report method "

        /// <summary>
        /// Converts the parameter map into report parameters and merges them into a file-system
        /// ConfigReportEngine built from oReportConfig. It exports only when every parameter is
        /// satisfied, and then stores the file path. When some parameter is unsatisfied, the path
        /// field is left unchanged and success is returned.
        /// </summary>
        private Result ProcessSSRSReport(HybridDictionary parameters)
        {
            Result result = Result.Success;

            var provider = UserInfo.GetProvider();

            var ssrsParameters = Management.Common.Convert.ConvertParametersToReportParameters(parameters);

            var ssrsReportEngine = new ConfigReportEngine(this.UserInfo, this.oReportConfig, Destinations.FileSystem);

            ssrsReportEngine.Parameters.MergeReportParameters(ssrsParameters);
            // Runs after the merge, so the satisfied flags reflect the merged values and not only
            // the engine's defaults.
            this.SatisfyReportParameterFlag(ssrsReportEngine.Parameters);

            if (ssrsReportEngine.IsReportParametersSatisfied)
            {
                ssrsReportEngine.ApplyReportSettings();
                this.m_sUniquePhysicalFilePath = ssrsReportEngine.ExportToFile();
            }

            return result;
        }

        private void SatisfyReportParameterFlag(ReportParameterCollection reportParameters)
        {
            foreach (ReportParameter reportParameter in reportParameters)
            {
                // A parameter counts as satisfied when it has at least one value. Its earlier flag
                // is overwritten either way.
                reportParameter.IsValueSatified = reportParameter.Values.Count > 0;
            }

        }

        /// <summary>
        /// Prepares a ReportInfo with the parameters, report file and database logon taken from the
        /// user's provider. It loads the report and fills its parameters, checks they are all
        /// satisfied, logs on, and exports to ReportFileExportPath in the configured ReportOutput
        /// format. If any stage fails, or ReportOutput is not recognised, no file is written and
        /// m_sUniquePhysicalFilePath keeps its previous value.
        /// </summary>
        private Result ProcessCrystalEmbeddedReport(HybridDictionary oReportParameters)
        {
            Result result = Result.Success;


            // ************  EMBEDDED CRYSTAL REPORT SPECIFIC CODE ****************    
            ReportInfo oParms = new ReportInfo();

            oParms.ReportParameters = oReportParameters;
            oParms.ReportTitle = this.oReportConfig.DisplayText;
            oParms.ReportDocumentSessionId = "1234567890" + m_Separator + "Report Data";

            var provider = UserInfo.GetProvider();

            oParms.DatabaseName = provider.Connection.Database;
            oParms.DatabaseServer = "";
            string cnn = provider.ConnectionString;
            // The connection string is split on ';' and each part on '='. Only a part with exactly
            // one '=' whose key is exactly "Data Source" sets the server. For example, "Data
            // Source=DBHOST;Initial Catalog=Main" gives "DBHOST". A key with a leading space, or a
            // value that contains '=', is skipped and the server stays empty.
            string[] param = cnn.Split(';');

            foreach (string parambind in param)
            {
                string[] paraml = parambind.Split('=');
                if (paraml.Length == 2 && paraml[0] == "Data Source")
                {
                    oParms.DatabaseServer = paraml[1];
                }
            }

            oParms.DatabaseLogin = provider.UserName;
            oParms.DatabasePassword = provider.Password;

            string oReportsPath;
            // Reports that use the default path are looked up under DefaultBaseFilePath. Other
            // reports use their own FileBasePath.
            if (this.oReportConfig.UsesDefaultPath)
            {
                oReportsPath = ServerApplication.ReportsConfig.Config.DefaultBaseFilePath;
            }
            else
            {
                oReportsPath = this.oReportConfig.FileBasePath;
            }

            oParms.ReportFileName = Path.Combine(oReportsPath, this.oReportConfig.Filename);
            oParms.DatabaseVendor = provider.PlatformVendor.ToString();

            CrystalReportDocument rptDoc;

            // Loading the report and filling its parameters happen together. A load failure skips
            // every later stage.
            Result reportResult = InitializeReportDocument(oParms, out rptDoc);

            if (reportResult.IsSuccess)
            {
                // Unsatisfied report parameters skip the logon and the export. The method still
                // returns success, so callers see only that no file path was set.
                bool bIsParamsSatisfied = IsAllReportParametersSatisfied(rptDoc);

                if (bIsParamsSatisfied)
                {
                    // The logon applies the provider's credentials to the main report and to each
                    // subreport after checking the report's provider type.
                    reportResult += this.SetReportLogon(oParms, ref rptDoc);

                    if (reportResult.IsSuccess)
                    {
                        // A backslash is added to the export folder without checking for one, so
                        // the folder setting is expected to have no trailing separator.
                        string sReportExportPath = ServerApplication.ReportsConfig.Config.ReportFileExportPath + @"\";

                        string sStringReportOutput = NullDefault.StringDefault;
                        string sReportFileAndFullPath = NullDefault.StringDefault;
                        string reportName = "";
                        // Spaces in the display name become underscores. For example, "Monthly
                        // Statement" becomes "Monthly_Statement".
                        reportName = this.oReportConfig.DisplayText.Replace(" ", "_");

                        string timeStr = "";

                        // The stamp follows the pattern yyyyMMMdd_HHmmssffff, with the month as an
                        // abbreviated name in the current culture. It keeps exports of the same
                        // report from sharing a name.
                        timeStr = ServerApplication.GetDateNow().ToString("yyyy") + ServerApplication.GetDateNow().ToString("MMM") +
                            ServerApplication.GetDateNow().ToString("dd") + "_" + ServerApplication.GetDateNow().ToString("HH") + ServerApplication.GetDateNow().ToString("mm") +
                            ServerApplication.GetDateNow().ToString("ss") + ServerApplication.GetDateNow().ToString("ffff");

                        sStringReportOutput = reportName + "_" + timeStr;

                        // PDF, WORDDOCUMENT, HTML, CRYSTALREPORT and TEXT are matched without
                        // regard to case. HTML and CRYSTALREPORT both give an ".htm" HTML 4.0
                        // export. Any other value writes nothing.
                        if (this.oReportConfig.ReportOutput.ToUpper().Equals("PDF"))
                        {
                            // The base name has no extension yet, so ChangeExtension appends one.
                            // For example, "Monthly_Statement_<stamp>" becomes
                            // "Monthly_Statement_<stamp>.pdf".
                            sStringReportOutput = Path.ChangeExtension(sStringReportOutput, ".pdf");
                            sReportFileAndFullPath = sReportExportPath + sStringReportOutput;
                            // The path field is set just before ExportToDisk. Errors from the
                            // export call are not caught in this method.
                            this.m_sUniquePhysicalFilePath = sReportFileAndFullPath;
                            rptDoc.ExportToDisk(CrystalDecisions.Shared.ExportFormatType.PortableDocFormat, sReportFileAndFullPath);

                        }
                        else if (this.oReportConfig.ReportOutput.ToUpper().Equals("WORDDOCUMENT"))
                        {
                            sStringReportOutput = Path.ChangeExtension(sStringReportOutput, ".doc");
                            sReportFileAndFullPath = sReportExportPath + sStringReportOutput;
                            this.m_sUniquePhysicalFilePath = sReportFileAndFullPath;
                            rptDoc.ExportToDisk(CrystalDecisions.Shared.ExportFormatType.WordForWindows, sReportFileAndFullPath);

                        }
                        else if (this.oReportConfig.ReportOutput.ToUpper().Equals("HTML"))
                        {
                            sStringReportOutput = Path.ChangeExtension(sStringReportOutput, ".htm");
                            sReportFileAndFullPath = sReportExportPath + sStringReportOutput;
                            this.m_sUniquePhysicalFilePath = sReportFileAndFullPath;
                            rptDoc.ExportToDisk(CrystalDecisions.Shared.ExportFormatType.HTML40, sReportFileAndFullPath);

                        }
                        else if (this.oReportConfig.ReportOutput.ToUpper().Equals("CRYSTALREPORT"))
                        {
                            sStringReportOutput = Path.ChangeExtension(sStringReportOutput, ".htm");
                            sReportFileAndFullPath = sReportExportPath + sStringReportOutput;
                            this.m_sUniquePhysicalFilePath = sReportFileAndFullPath;
                            rptDoc.ExportToDisk(CrystalDecisions.Shared.ExportFormatType.HTML40, sReportFileAndFullPath);

                        }
                        else if (this.oReportConfig.ReportOutput.ToUpper().Equals("TEXT"))
                        {
                            sStringReportOutput = Path.ChangeExtension(sStringReportOutput, ".txt");
                            sReportFileAndFullPath = sReportExportPath + sStringReportOutput;
                            this.m_sUniquePhysicalFilePath = sReportFileAndFullPath;
                            rptDoc.ExportToDisk(CrystalDecisions.Shared.ExportFormatType.Text, sReportFileAndFullPath);

                        }
                    }
                }
            }

            // The session id is stored whether or not the report ran, including when loading it
            // failed.
            m_sReportDocumentSessionId = oParms.ReportDocumentSessionId;
            // Only errors from the load and logon stages are added here. A report that was skipped
            // for unsatisfied parameters adds nothing.
            result += reportResult;
            
            return result;
        }

        /// <summary>
        /// Loads the report file, then fills each parameter that has no current value, using the
        /// caller's map. A load failure gives error 3646013 with the exception's type name. When a
        /// name is absent from the map, that parameter stays empty and no error is raised.
        /// </summary>
        private Result InitializeReportDocument(ReportInfo info, out CrystalReportDocument oReport)
        {
            Result result = Result.Success;

            // Create and load report
            oReport = new CrystalReportDocument();

            try
            {
                oReport.Load(info.ReportFileName);
            }
            catch (Exception ex)
            {
                result += new Result(this, 3646013L, ResultSeverity.Error, string.Format("Crystal Report could not load file '{0}'\n{1}\n\n", info.ReportFileName, ex.GetType().Name) + " in InitializeReportDocument().", result.Exception);
            }

            // Set parameters of report
            if (result.IsSuccess)
            {
                // Every parameter field of the main report definition is visited here. Only fields
                // that still have no current value are filled.
                foreach (ParameterFieldDefinition oField in oReport.DataDefinition.ParameterFields)
                {


                    Result paramResult = Result.Success;
                    string sParamName = oField.ParameterFieldName;

                    object oActualValue = null;
                    bool bIsParameterPassed = true;

                    // Ignore default record selection parameters
                    if (oField.CurrentValues.Count == 0)
                    {
                        if (paramResult.IsSuccess)
                        {
                            // Names are matched as keys in the map. With a default
                            // HybridDictionary the lookup is case-sensitive, so the configured
                            // parameter names must match the report's exactly.
                            if (!info.ReportParameters.Contains(sParamName))
                                bIsParameterPassed = false;
                        }
                        if (paramResult.IsSuccess)
                        {
                            if (bIsParameterPassed)
                            {
                                oActualValue = info.ReportParameters[sParamName];

                                paramResult += this.SetCrystalReportParameter(oReport, oField, oActualValue);
                            }
                        }

                        // A failure for one parameter joins the overall result, and the loop goes
                        // on to the next field.
                        if (paramResult.HasFailed)
                        {
                            result += paramResult;
                        }
                    }
                }

            }

            return result;
        }

        /// <summary>
        /// Returns false if any field of the ReportParameter type still has no current value. Other
        /// parameter types are not checked, and a report with no parameters counts as satisfied.
        /// </summary>
        private bool IsAllReportParametersSatisfied(CrystalReportDocument oReport)
        {
            bool bIsParamsSatisfied = true;

            foreach (ParameterFieldDefinition oField in oReport.DataDefinition.ParameterFields)
            {
                if (oField.ParameterType == ParameterType.ReportParameter)
                {
                    if (oField.CurrentValues.Count <= 0)
                        bIsParamsSatisfied = false;
                }
            }

            return bIsParamsSatisfied;
        }

        /// <summary>
        /// Passes the server, database, login, password and vendor gathered in ReportInfo on to
        /// Logon.
        /// </summary>
        private Result SetReportLogon(ReportInfo info, ref CrystalReportDocument oReport)
        {
            Result result = Result.Success;

            result += this.Logon(oReport, info.DatabaseServer, info.DatabaseName, info.DatabaseLogin, info.DatabasePassword, info.DatabaseVendor);

            return result;
        }

        /// <summary>
        /// Sets one parameter from a caller value. A null value sets nothing. An array becomes a
        /// list of discrete values or a single range, depending on the field. Any other value is
        /// converted to the field's type and set directly.
        /// </summary>
        private Result SetCrystalReportParameter(CrystalReportDocument oReport, ParameterFieldDefinition oField, object oActualValue)
        {
            Result result = Result.Success;

            string sParamName = oField.ParameterFieldName;

            if (oActualValue != null)
            {
                var oParamArray = oActualValue as Array;

                if (oParamArray != null)
                {
                    object[] oParamValues = new object[oParamArray.Length];

                    // coerce each parameter value
                    for (int i = 0; i < oParamValues.Length; i++)
                    {
                        // Each array element is converted to the field's value kind on its own.
                        // Conversion errors build up in the result, and the element keeps whatever
                        // value the converter left.
                        object o = oParamArray.GetValue(i);

                        result += this.CoerceCrystalType(ref o, oField.ParameterValueKind, sParamName);

                        oParamValues[i] = o;
                    }

                    switch (oField.DiscreteOrRangeKind)
                    {
                        // A discrete field receives every converted element as its own discrete
                        // value, even when some conversions failed.
                        case DiscreteOrRangeKind.DiscreteValue:
                            ParameterValues oCurrentValues = new ParameterValues();
                            for (int i = 0; i < oParamValues.Length; i++)
                            {
                                ParameterDiscreteValue oValue = new ParameterDiscreteValue();
                                oValue.Value = oParamValues.GetValue(i);
                                oCurrentValues.Add(oValue);
                            }
                            oReport.SetParameterValue(sParamName, oCurrentValues);
                            break;

                        default:    // Both = Range and RangeValue:
                            // A range field uses element 0 as the start and element 1 as the end.
                            // It is set only when conversion succeeded and at least one end is
                            // non-null. For example, [5, null] gives a range from 5 with no upper
                            // bound, and [null, null] sets nothing.
                            if (result.IsSuccess && (oParamValues[0] != null || oParamValues[1] != null))
                            {
                                ParameterRangeValue oRangeValue = new ParameterRangeValue();
                                if (oParamValues[0] != null)
                                    oRangeValue.StartValue = oParamValues[0];
                                else
                                    oRangeValue.LowerBoundType = RangeBoundType.NoBound;

                                if (oParamValues[1] != null)
                                    oRangeValue.EndValue = oParamValues[1];
                                else
                                    oRangeValue.UpperBoundType = RangeBoundType.NoBound;

                                ParameterValues oRangeValues = new ParameterValues();
                                oRangeValues.Add(oRangeValue);
                                oReport.SetParameterValue(sParamName, oRangeValues);
                            }
                            break;
                    }
                }
                else
                {
                    // coerce the report value
                    result = this.CoerceCrystalType(ref oActualValue, oField.ParameterValueKind, sParamName);

                    // An empty string for a non-string field converts to null. It then gets an
                    // empty discrete value instead of the raw value, which the Crystal engine
                    // treats as no records for that parameter.
                    if (result.IsSuccess)
                    {
                        if (oActualValue != null)
                        {
                            oReport.SetParameterValue(sParamName, oActualValue);
                        }
                        else
                        {	// pass no records for this parameter
                            ParameterDiscreteValue oValue = new ParameterDiscreteValue();
                            oReport.SetParameterValue(sParamName, oValue);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Turns a caller value into the kind of value the Crystal parameter expects. A business
        /// component becomes its PrimaryKey. An empty string becomes null for every kind except
        /// string. Strings are parsed into numbers, dates or booleans. A value that cannot be
        /// converted gives error 3646008 naming the parameter, the expected kind and the value's
        /// type.
        /// </summary>
        private Result CoerceCrystalType(ref object oActualValue, ParameterValueKind oParamKind, string sParamName)
        {
            Result result = Result.Success;

            // Check if the value is a business component
            if (oActualValue is Component)
            {
                // Any Component, the same base type this class extends, is replaced by its
                // PrimaryKey. Component properties can therefore feed key parameters directly.
                Component thisComponent = (Component)oActualValue;
                oActualValue = thisComponent.PrimaryKey;
            }

            // Treat empty strings (as opposed to null) as null
            else if (oParamKind != ParameterValueKind.StringParameter && (oActualValue as string) == String.Empty)
            {
                // Only empty strings are cleared. Whitespace strings still go on to conversion,
                // where a non-string kind fails to parse them.
                oActualValue = null;
            }

            // do the conversion
            if (oActualValue != null)
            {
                try
                {
                    switch (oParamKind)
                    {
                        case ParameterValueKind.StringParameter:
                            oActualValue = System.Convert.ToString(oActualValue);
                            break;
                        case ParameterValueKind.NumberParameter:
                        case ParameterValueKind.CurrencyParameter:
                            // common for all integer and floating-point/decimal types
                            if (oActualValue is string)
                            {
                                // Number and currency strings are parsed as double using the
                                // current culture, then converted to decimal. For example, "12.5"
                                // gives 12.5m under a culture whose decimal separator is a point.
                                oActualValue = double.Parse((string)oActualValue);
                            }
                            oActualValue = System.Convert.ToDecimal(oActualValue);
                            break;
                        case ParameterValueKind.DateParameter:
                        case ParameterValueKind.TimeParameter:
                        case ParameterValueKind.DateTimeParameter:
                            // common for datetime and date/time structs
                            if (oActualValue is string)
                            {
                                // Date, time and datetime strings all go through DateTime.Parse,
                                // so a time-only value gains today's date.
                                oActualValue = DateTime.Parse((string)oActualValue);
                            }
                            oActualValue = System.Convert.ToDateTime(oActualValue);
                            break;
                        case ParameterValueKind.BooleanParameter:
                            if (oActualValue is string)
                            {
                                // bool.Parse accepts only "true" or "false" in any letter case.
                                // Values such as "1" or "yes" end in error 3646008.
                                oActualValue = bool.Parse((string)oActualValue);
                            }
                            oActualValue = System.Convert.ToBoolean(oActualValue);
                            break;
                        default:
                            break;
                    }
                }
                catch (Exception)
                {
                    result += new Result(this, 3646008L, ResultSeverity.Error, string.Format("For the report parameter '{0}', the report expected {1}, but the parameter value was {2}, and could not be converted..", sParamName, oParamKind, oActualValue.GetType().FullName) + " in CoerceCrystalType().", result.Exception);
                }
            }

            return result;
        }

        #endregion

        #region "Crystal logon code"

        // logon to the report
        private Result Logon(CrystalReportDocument cr, string server, string db, string id, string pass, string DBVendor)
        {
            // Builds one ConnectionInfo from the server, database, login and password. It checks
            // that the report's provider type matches the database vendor, then applies the logon
            // to the main report and to each subreport. The first failure stops the loop.
            Result result = Result.Success;

            ConnectionInfo internalCi = new ConnectionInfo();

            // try and be a bit general purpose here? we might need to be flexible about what members we set.
            internalCi.ServerName = server;
            // The same ConnectionInfo object is given to the main report and to every subreport.
            internalCi.DatabaseName = db;
            internalCi.UserID = id;
            internalCi.Password = pass;

            result += this.CheckDatabaseProvider(cr, DBVendor);

            if (result.IsSuccess)
            {
                result += this.ApplyLogon(cr, internalCi);
            }

            // set logon for any subreports
            if (result.IsSuccess)
            {
                // Subreports are found among the main report's report objects. Each is opened by
                // name and gets the same logon.
                foreach (ReportObject ro in cr.ReportDefinition.ReportObjects)
                {
                    if (ro.Kind == ReportObjectKind.SubreportObject)
                    {
                        SubreportObject sro = (SubreportObject)ro;
                        result += this.ApplyLogon(cr.OpenSubreport(sro.SubreportName), internalCi);

                        if (!result.IsSuccess)
                        {
                            break;
                        }
                    }
                }
            }


            return result;
        }

        private Result ApplyLogon(ReportDocument cr, ConnectionInfo ci)
        {
            Result result = Result.Success;

            try
            {
                // The rpt file reference the table by file name so need to match the case exactly here when
                // generating the table location
                // loginonfo is a 'value' so need to do this
                foreach (Table t in cr.Database.Tables)
                {
                    // LogOnInfo is copied out, changed and applied back through ApplyLogOnInfo,
                    // because changing the copy alone does not update the table.
                    TableLogOnInfo oLoginInfo = t.LogOnInfo;
                    oLoginInfo.ConnectionInfo = ci;
                    t.ApplyLogOnInfo(oLoginInfo);

                    // remove database name as this is supplied by the logon process
                    if (t.Location.IndexOf(".") > 0)
                    {
                        // A qualified location keeps only the text after its last dot. For
                        // example, "Main.dbo.Orders" becomes "Orders", so the connection's
                        // database applies. A location without a dot is left as it is.
                        t.Location = t.Location.Substring(t.Location.LastIndexOf(".") + 1);
                    }
                    else
                    {
                        t.Location = t.Location;
                    }
                }
            }
            catch (Exception)
            {
                result += new Result(this, 3646009L, ResultSeverity.Error, "Apply Logon to report failed in ApplyLogon().", result.Exception);
            }

            return result;
        }

        /// <summary>
        /// Reads the first table's connection attributes. The report must use the "OLE DB (ADO)"
        /// database type, and its OLE DB provider must match the vendor. A report with no tables
        /// passes without any check. Each failure replaces the result instead of adding to it.
        /// </summary>
        private Result CheckDatabaseProvider(CrystalReportDocument cr, string DBVendor)
        {
            Result result = Result.Success;

            if (cr.Database.Tables.Count > 0)
            {
                NameValuePair2 oDatabaseType = cr.Database.Tables[0].LogOnInfo.ConnectionInfo.Attributes.Collection.LookupNameValuePair("QE_DatabaseType");
                if (oDatabaseType != null && oDatabaseType.Value.ToString().Equals("OLE DB (ADO)"))
                {
                    NameValuePair2 oProviderName = cr.Database.Tables[0].LogOnInfo.ConnectionInfo.Attributes.Collection.LookupNameValuePair("QE_LogonProperties");
                    if (oProviderName != null)
                    {
                        DbConnectionAttributes oDatabaseAttrs = (DbConnectionAttributes)oProviderName.Value;
                        // The provider name is read from the QE_LogonProperties attribute bag that
                        // belongs to the OLE DB connection.
                        NameValuePair2 oDataSourceName = oDatabaseAttrs.Collection.LookupNameValuePair("Provider");
                        if (oDataSourceName != null)
                        {
                            if (DBVendor.ToUpper().Equals("ORACLE"))
                            {
                                // For an Oracle vendor, the provider name must contain "ORA", in
                                // any letter case. For example, "OraOLEDB.Oracle" passes.
                                if (oDataSourceName.Value.ToString().ToUpper().IndexOf("ORA") <= -1)
                                    result = new Result(this, 3646010L, ResultSeverity.Error, "Welririx8 is using an Oracle provider and the report is not using an Oracle provider type in CheckDatabaseProvider().", result.Exception);
                            }
                            else
                            {
                                // For any other vendor, the provider name must contain "SQL" in
                                // upper case. For example, "SQLOLEDB.1" passes and "sqloledb"
                                // gives error 3646011.
                                if (oDataSourceName.Value.ToString().IndexOf("SQL") <= -1)
                                    result = new Result(this, 3646011L, ResultSeverity.Error, "Welririx8 is using a SQL provider and the report is not using a SQL provider type in CheckDatabaseProvider().", result.Exception);
                            }

                        }
                        else
                        {
                            // Error 3646012 covers three cases: a missing provider entry, missing
                            // logon properties, and a database type other than OLE DB.
                            result = new Result(this, 3646012L, ResultSeverity.Error, "This report does not use an OLE DB ConnectionType. The report must use an OLE DB connection type to work with Welririx8 Embedded Crystal Reports in CheckDatabaseProvider().", result.Exception);
                        }
                    }
                    else
                    {
                        result = new Result(this, 3646012L, ResultSeverity.Error, "This report does not use an OLE DB ConnectionType. The report must use an OLE DB connection type to work with Welririx8 Embedded Crystal Reports in CheckDatabaseProvider().", result.Exception);
                    }
                }
                else
                {
                    result = new Result(this, 3646012L, ResultSeverity.Error, "This report does not use an OLE DB ConnectionType. The report must use an OLE DB connection type to work with Welririx8 Embedded Crystal Reports in CheckDatabaseProvider().", result.Exception);
                }
            }
            return result;
        }

        #endregion

        #region " Boundry Helper methods"


        /// <summary>
        /// Database Level Save for All Types Except Subject and Body SubReports
        /// </summary>
        /// <param name="nCorrespondenceScheduleKey"></param>
        /// <param name="sCorrespondenceReportXMLContent"></param>
        /// <param name="sTransformedDataFileContent"></param>
        /// <param name="sTransformedDataFileAndPath"></param>
        /// <param name="bIsSavedInFileSystem"></param>
        /// <param name="bIsBulkProcessing"></param>
        /// <returns></returns>
        private Result SaveCorrespondenceReportInDatabase(int nCorrespondenceScheduleKey, string sCorrespondenceReportXMLContent, string sTransformedDataFileContent, string sTransformedDataFileAndPath, bool bIsSavedInFileSystem, bool bIsBulkProcessing)
        {
            // Creates a new correspondence inside a transaction and stores the schedule key, the
            // raw XML and the transformed text on it. It adds the record, then commits on success
            // or rolls back on failure. The file name and folder are stored only when the call is
            // not bulk processing and the output is saved in the file system.
            Result result = Result.Success;

            ServerApplication.LogEntry("CorrespondenceReport:SaveCorrespondenceReportInDatabase()", ResultSeverity.Debug, 0, string.Format("Started to save correspondence report in the database based on provided parameters"));

            ICorrespondence objCorrespondence = ServerApplication.NewComponent("Welririx.Core.Correspondence.Correspondence", UserInfo) as ICorrespondence;

            if (objCorrespondence != null)
            {

                // The same token opens and closes the transaction, so commit and rollback both use
                // this constant.
                const string sToken = "CorrespondenceReport";
                result += objCorrespondence.BeginTransaction(sToken);

                // If the transaction cannot be started, nothing is set or added, and that failure
                // is returned.
                if (result.IsSuccess)
                {
                    objCorrespondence.CorrespondenceSchedule.CorrespondenceScheduleKey = nCorrespondenceScheduleKey;
                    objCorrespondence.CorrespondenceXml = sCorrespondenceReportXMLContent;
                    objCorrespondence.CorrespondenceText = sTransformedDataFileContent;

                    if (!bIsBulkProcessing)
                    {
                        if (bIsSavedInFileSystem)
                        {
                            // For example, "D:\Out\a.txt" stores FileName "a.txt". The folder
                            // below is stored as "D:\Out\".
                            objCorrespondence.FileName = Path.GetFileName(sTransformedDataFileAndPath);
                            // CorrespondenceFilePath holds the folder with its closing separator, as
                            // the transforms store it; FileName holds the name.
                            objCorrespondence.CorrespondenceFilePath = Path.GetDirectoryName(Path.GetFullPath(sTransformedDataFileAndPath)) + Path.DirectorySeparatorChar;
                        }
                    }

                    result += objCorrespondence.Add();

                    // Rollback runs when Add has failed. The Add error stays in the result
                    // together with the rollback outcome.
                    if (result.IsSuccess)
                    {
                        result += objCorrespondence.CommitTransaction(sToken);
                    }
                    else
                    {
                        result += objCorrespondence.RollBackTransaction(sToken);
                    }
                }
            }
            else
            {
                result += new Result(this, 3646000L, ResultSeverity.Error, "Correspondenece component is NULL in SaveKeywordReportInDatabase().", result.Exception);
            }

            ServerApplication.LogEntry("CorrespondenceReport:SaveCorrespondenceReportInDatabase()", ResultSeverity.Debug, 0, string.Format("Finished to save correspondence report in the database based on provided parameters"));

            return result;
        }

        #endregion

        /// <summary>
        /// This hook and the other AfterCreate*Subreport hooks below do no work. Each returns
        /// success with the continue flag set to NullDefault.BoolDefault. AfterSaveCorrespondence,
        /// AfterSendCorrespondence and BeforeCreateCorrespondence also just return success.
        /// </summary>
        public Result AfterCreateAttachmentSubreport(ICorrespondenceSchedule p_objCorrespondenceSchedule, out bool p_bContinueProcess)
        {
            Result result = Result.Success;
            p_bContinueProcess = NullDefault.BoolDefault;
            return result;
        }

        public Result AfterCreateBodySubreport(ICorrespondenceSchedule p_objCorrespondenceSchedule, out bool p_bContinueProcess)
        {
            Result result = Result.Success;
            p_bContinueProcess = NullDefault.BoolDefault;
            return result;
        }

        public Result AfterCreatePrintSubreport(ICorrespondenceSchedule p_objCorrespondenceSchedule, out bool p_bContinueProcess)
        {
            Result result = Result.Success;
            p_bContinueProcess = NullDefault.BoolDefault;
            return result;
        }

        public Result AfterCreateSubjectSubreport(ICorrespondenceSchedule p_objCorrespondenceSchedule, out bool p_bContinueProcess)
        {
            Result result = Result.Success;
            p_bContinueProcess = NullDefault.BoolDefault;
            return result;
        }

        public Result AfterCreateViewSubreport(ICorrespondenceSchedule p_objCorrespondenceSchedule, out bool p_bContinueProcess)
        {
            Result result = Result.Success;
            p_bContinueProcess = NullDefault.BoolDefault;
            return result;
        }

        public Result AfterSaveCorrespondence(ICorrespondence p_objCorrespondence)
        {
            Result result = Result.Success;
            return result;
        }

        public Result AfterSendCorrespondence(ICorrespondence p_objCorrespondence)
        {
            Result result = Result.Success;
            return result;
        }

        public Result BeforeCreateCorrespondence(ICorrespondenceSchedule p_objCorrespondenceSchedule) 
        {
            Result result = Result.Success;

            return result;
        }

        /// <summary>
        /// Reads XMLParameterList and works out a delivery option. It loads the caller's business
        /// component into a one-item collection and builds a one-row contact table holding the
        /// keys, email, subject and delivery option. The outputs are set only when every step
        /// succeeded. A missing entity key together with a missing email gives a Critical error.
        /// </summary>
        public Result CreateCorrespondence(ICorrespondenceSchedule p_objCorrespondenceSchedule, out IComponentCollection p_objSortedComponents, out DataTable p_dtAccountContacts) 
        {
            Result result = Result.Success;

            ServerApplication.LogEntry("CorrespondenceReport:CreateCorrespondence()", ResultSeverity.Debug, 0, string.Format("Started create correspondence process based on correspondence report parameters"));

            p_objSortedComponents = null;
            p_dtAccountContacts = null;

            try
            {
                int nEntityKey = 0;
                String sEntityMoniker = NullDefault.StringDefault;
                String sEmail = NullDefault.StringDefault;
                // Account and contact keys start at 1 when the parameters do not supply them. The
                // contact lookup below only runs for a key above 1.
                int nAccountKey = 1;
                int nContactKey = 1;
                int nDeliveryOption = NullDefault.IntDefault;
                String sEmailSubject = NullDefault.StringDefault;

                object objParameters = new CorrespondenceReportParameters();

                result += CorrespondenceUtility.DeSerializeParameterListXMLToObject(XMLParameterList, ref objParameters);

                if (result.IsSuccess)
                {
                    nEntityKey = ((CorrespondenceReportParameters)objParameters).CallerPrimaryBusinessObjectPrimaryKey;
                    sEntityMoniker = ((CorrespondenceReportParameters)objParameters).CallerPrimaryBusinessObjectMoniker;
                    sEmail = ((CorrespondenceReportParameters)objParameters).EmailTo;
                    nAccountKey = ((CorrespondenceReportParameters)objParameters).AccountKey;
                    nContactKey = ((CorrespondenceReportParameters)objParameters).ContactKey;
                    sEmailSubject = ((CorrespondenceReportParameters)objParameters).CustomEmailSubject;
                }

                // If Custom Email Subject is not provided then use Default Email Subject
                if (Converter.IsNullRecOrEmpty(sEmailSubject))
                    sEmailSubject = "Welririx Correspondence";

                // Fetch Delivery Method
                if (nContactKey > 1)
                {
                    // 1. Fetch Delivery Method from Resources.JOINContact
                    IContact objContact = ServerApplication.NewComponent("Welririx.Resources.Contact", UserInfo) as IContact;
                    // A contact key above 1 takes the delivery option from that contact's record.
                    // Otherwise, an email and subject take it from the process setup. In any other
                    // case the option stays NullDefault.IntDefault.
                    objContact.ContactKey = nContactKey;
                    if (objContact != null)
                        result += objContact.LoadByKey();

                    if (result.IsSuccess)
                        nDeliveryOption = Convert.ToInt32(objContact.CorrespondenceDelivery);
                }
                else if (!Converter.IsNullRecOrEmpty(sEmail) && !Converter.IsNullRecOrEmpty(sEmailSubject))
                {
                    // 2. Fetch Delivery Method from ListCorrespondenceProcessSetup
                    nDeliveryOption = Convert.ToInt32(p_objCorrespondenceSchedule.CorrespondenceProcessSetup.CorrespondenceDelivery);
                }

                // This check differs from GetComponentCollection: an entity key alone is enough
                // here, without a moniker. An email with the defaulted subject is also enough.
                if ((!Converter.IsNullRecOrEmpty(nEntityKey)) || (!Converter.IsNullRecOrEmpty(sEmail) && !Converter.IsNullRecOrEmpty(sEmailSubject)))
                {
                    // Create Component
                    var objComponent = ServerApplication.NewComponent(sEntityMoniker, UserInfo);
                    // The component's load result joins the result. The table is built either way,
                    // but the outputs below are set only if the load succeeded.
                    if (result.IsSuccess && objComponent != null)
                    {
                        // Set primary key of component
                        objComponent.PrimaryKey = nEntityKey;

                        // Load Component
                        result += objComponent.LoadByKey();

                        // Create Account Contact Table 
                        DataTable objAccountContact = new DataTable();
                        // The table schema comes from CreateAccountContactTable. The column names
                        // set on the row must match the names defined there.
                        this.CreateAccountContactTable(ref objAccountContact);

                        DataRow dr = objAccountContact.NewRow();

                        // Run key and sort sequence get NullDefault.IntDefault, and the address
                        // fields are left at NullDefault.StringDefault. Only the keys, email,
                        // subject and delivery option carry data.
                        dr["EntityRunKey"] = NullDefault.IntDefault;
                        dr["EntityKey"] = nEntityKey;
                        dr["AccountKey"] = nAccountKey;
                        dr["ContactKey"] = nContactKey;
                        dr["SendToLine1"] = NullDefault.StringDefault;
                        dr["SendToLine2"] = NullDefault.StringDefault;
                        dr["AddressLine1"] = NullDefault.StringDefault;
                        dr["AddressLine2"] = NullDefault.StringDefault;
                        dr["City"] = NullDefault.StringDefault;
                        dr["State"] = NullDefault.StringDefault;
                        dr["PostalCode"] = NullDefault.StringDefault;
                        dr["EMail"] = sEmail;
                        dr["CustomEmailSubject"] = sEmailSubject;
                        dr["DeliveryOption"] = nDeliveryOption;
                        dr["SortSequence"] = NullDefault.IntDefault;
                        objAccountContact.Rows.Add(dr);

                        // When the collection component cannot be created, p_objSortedComponents
                        // is null while the contact table is still returned. Callers must check
                        // both.
                        if (result.IsSuccess)
                        {
                            // Create Component Collection
                            IComponentCollection objSortedComponents = ServerApplication.NewComponent(sEntityMoniker + "Collection", UserInfo) as IComponentCollection;

                            // Add component to collection
                            if (result.IsSuccess && objSortedComponents != null)
                                objSortedComponents.Add(objComponent);

                            if (result.IsSuccess)
                            {
                                p_objSortedComponents = objSortedComponents;
                                p_dtAccountContacts = objAccountContact;

                                // If the delivery option matches no CorrespondenceDelivery value,
                                // Enum.GetName returns null and that part of the log text is
                                // blank.
                                if (objSortedComponents != null)
                                    ServerApplication.LogEntry("CorrespondenceReport:CreateCorrespondence()", ResultSeverity.Debug, 0, "Created correspondence process based on following correspondence report parameters:  Moniker - " + sEntityMoniker + ", EntityKey  - " + nEntityKey.ToString() + " AccountKey - " + nAccountKey.ToString() + ", ContactKey  - " + nContactKey.ToString() + " EmailAddress - " + sEmail + ", DeliveryOption  - " + Enum.GetName(typeof(CorrespondenceDelivery), nDeliveryOption) + " CustomEmailSubject - " + sEmailSubject
                                        + ". With " + objSortedComponents.Count.ToString() + " number of components in component collection, and " + objAccountContact.Rows.Count.ToString() + " number contacts in contacts table.");
                            }
                        }
                    }
                }
                else
                {
                    // Raised when there is neither an entity key nor an email with a subject. No
                    // outputs are set.
                    result += new Result(3646001L, ResultSeverity.Critical, "Correspondence report was not provided enough or correct information to generate report. (EntityKey, E-Mail Address, E-Mail Subject)");
                }


            }
            catch (Exception ex)
            {
                // Any exception, such as a failed cast of the deserialized parameters, becomes
                // error 3646001. The outputs stay null.
                result += new Result(this, 3646001L, ResultSeverity.Error, ex);
            }

            ServerApplication.LogEntry("CorrespondenceReport:CreateCorrespondence()", ResultSeverity.Debug, 0, string.Format("Finished create correspondence process based on correspondence report parameters"));

            return result;
        }

        /// <summary>
        /// Adds the fifteen columns the contact table needs, in a fixed order. EntityRunKey,
        /// EntityKey, AccountKey and ContactKey are Int32. SendToLine1 through CustomEmailSubject
        /// are String. DeliveryOption and SortSequence are Int32. Calling it on a table that
        /// already has one of these names throws, and the catch turns that into error 3646001.
        /// </summary>
        private Result CreateAccountContactTable(ref System.Data.DataTable p_dtAccountContacts)
        {
            Result result = Result.Success;

            try
            {
                // ***** Create Column 1 ****************
                DataColumn column = new DataColumn();

                // Set DataType and ColumnName for the column. 
                column.DataType = System.Type.GetType("System.Int32");
                column.ColumnName = "EntityRunKey";

                // Add the Column to the DataColumnCollection.
                p_dtAccountContacts.Columns.Add(column);


                // ***** Create Column 2 ****************

                // Create new Column and add it to the Table.
                column = new DataColumn();

                // Set DataType and ColumnName for the column. 
                column.DataType = System.Type.GetType("System.Int32");
                column.ColumnName = "EntityKey";

                // Add the Column to the DataColumnCollection.
                p_dtAccountContacts.Columns.Add(column);



                // ***** Create Column 3 ****************

                // Create new Column and add it to the Table.
                column = new DataColumn();

                // Set DataType and ColumnName for the column. 
                column.DataType = System.Type.GetType("System.Int32");
                column.ColumnName = "AccountKey";

                // Add the Column to the DataColumnCollection.
                p_dtAccountContacts.Columns.Add(column);



                // ***** Create Column 4 ****************

                // Create new Column and add it to the Table.
                column = new DataColumn();

                // Set DataType and ColumnName for the column. 
                column.DataType = System.Type.GetType("System.Int32");
                column.ColumnName = "ContactKey";

                // Add the Column to the DataColumnCollection.
                p_dtAccountContacts.Columns.Add(column);



                // ***** Create Column 5 ****************

                // Create new Column and add it to the Table.
                column = new DataColumn();

                // Set DataType and ColumnName for the column. 
                column.DataType = System.Type.GetType("System.String");
                column.ColumnName = "SendToLine1";

                // Add the Column to the DataColumnCollection.
                p_dtAccountContacts.Columns.Add(column);



                // ***** Create Column 6 ****************

                // Create new Column and add it to the Table.
                column = new DataColumn();

                // Set DataType and ColumnName for the column. 
                column.DataType = System.Type.GetType("System.String");
                column.ColumnName = "SendToLine2";

                // Add the Column to the DataColumnCollection.
                p_dtAccountContacts.Columns.Add(column);



                // ***** Create Column 7 ****************

                // Create new Column and add it to the Table.
                column = new DataColumn();

                // Set DataType and ColumnName for the column. 
                column.DataType = System.Type.GetType("System.String");
                column.ColumnName = "AddressLine1";

                // Add the Column to the DataColumnCollection.
                p_dtAccountContacts.Columns.Add(column);



                // ***** Create Column 8 ****************

                // Create new Column and add it to the Table.
                column = new DataColumn();

                // Set DataType and ColumnName for the column. 
                column.DataType = System.Type.GetType("System.String");
                column.ColumnName = "AddressLine2";

                // Add the Column to the DataColumnCollection.
                p_dtAccountContacts.Columns.Add(column);



                // ***** Create Column 9 ****************

                // Create new Column and add it to the Table.
                column = new DataColumn();

                // Set DataType and ColumnName for the column. 
                column.DataType = System.Type.GetType("System.String");
                column.ColumnName = "City";

                // Add the Column to the DataColumnCollection.
                p_dtAccountContacts.Columns.Add(column);



                // ***** Create Column 10 ****************

                // Create new Column and add it to the Table.
                column = new DataColumn();

                // Set DataType and ColumnName for the column. 
                column.DataType = System.Type.GetType("System.String");
                column.ColumnName = "State";

                // Add the Column to the DataColumnCollection.
                p_dtAccountContacts.Columns.Add(column);



                // ***** Create Column 11 ****************

                // Create new Column and add it to the Table.
                column = new DataColumn();

                // Set DataType and ColumnName for the column. 
                column.DataType = System.Type.GetType("System.String");
                column.ColumnName = "PostalCode";

                // Add the Column to the DataColumnCollection.
                p_dtAccountContacts.Columns.Add(column);



                // ***** Create Column 12 ****************

                // Create new Column and add it to the Table.
                column = new DataColumn();

                // Set DataType and ColumnName for the column. 
                column.DataType = System.Type.GetType("System.String");
                column.ColumnName = "EMail";

                // Add the Column to the DataColumnCollection.
                p_dtAccountContacts.Columns.Add(column);



                // ***** Create Column 13 ****************

                // Create new Column and add it to the Table.
                column = new DataColumn();

                // Set DataType and ColumnName for the column. 
                column.DataType = System.Type.GetType("System.String");
                column.ColumnName = "CustomEmailSubject";

                // Add the Column to the DataColumnCollection.
                p_dtAccountContacts.Columns.Add(column);



                // ***** Create Column 14 ****************

                // Create new Column and add it to the Table.
                column = new DataColumn();

                // Set DataType and ColumnName for the column. 
                column.DataType = System.Type.GetType("System.Int32");
                column.ColumnName = "DeliveryOption";

                // Add the Column to the DataColumnCollection.
                p_dtAccountContacts.Columns.Add(column);


                // ***** Create Column 15 ****************

                // Create new Column and add it to the Table.
                column = new DataColumn();

                // Set DataType and ColumnName for the column. 
                column.DataType = System.Type.GetType("System.Int32");
                column.ColumnName = "SortSequence";

                // Add the Column to the DataColumnCollection.
                p_dtAccountContacts.Columns.Add(column);
            }
            catch (Exception ex)
            {
                // A failure adding a column, such as a duplicate name, returns error 3646001.
                // Columns already added stay on the table.
                result += new Result(this, 3646001L, ResultSeverity.Error, ex.Message, ex);
            }
            return result;
        }
    }
}
