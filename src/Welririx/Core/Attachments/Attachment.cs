namespace Welririx.Core.Attachments
{
    /// <summary>
    /// The size of attachment thumbnails.
    /// </summary>
    public class AttachmentInfo
    {
        public int ThumbnailWidth { get; set; }
        public int ThumbnailHeight { get; set; }
    }

    /// <summary>
    /// A stored attachment: the file of its thumbnail.
    /// </summary>
    public interface IAttachment
    {
        string ThumbFile { get; set; }
    }
}
