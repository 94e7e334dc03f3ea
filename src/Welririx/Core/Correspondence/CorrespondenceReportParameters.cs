using System;

namespace Welririx.Core.Correspondence
{
    /// <summary>
    /// The parameters a scheduled correspondence report passes to the server, kept as XML in the
    /// schedule. Account and contact keys default to 1, the store's "none" record.
    /// </summary>
    [Serializable]
    public class CorrespondenceReportParameters
    {
        public string CallerPrimaryBusinessObjectMoniker { get; set; } = NullDefault.StringDefault;
        public int CallerPrimaryBusinessObjectPrimaryKey { get; set; }
        public string EmailTo { get; set; } = NullDefault.StringDefault;
        public int ReportID { get; set; }
        public string SendEmailAs { get; set; } = NullDefault.StringDefault;
        public string AttachmentCatalogId { get; set; } = NullDefault.StringDefault;
        public string CustomEmailSubject { get; set; } = NullDefault.StringDefault;
        public int AccountKey { get; set; } = 1;
        public int ContactKey { get; set; } = 1;
    }
}
