/*
 * File attached to an email: its raw bytes, its file name and an optional media type.
 */
namespace Scout.Infrastructure.Email
{
    public class EmailAttachment
    {
        /// <summary> Attachment content </summary>
        public byte[] Content { get; set; } 

        /// <summary> Attachment filename </summary>
        public string FileName { get; set; }

        /// <summary> Media type </summary>
        public string MediaType { get; set; }

        /// <summary>
        /// Leaves MediaType null; EmailWriter still writes it as the second field.
        /// </summary>
        public EmailAttachment(byte[] content, string fileName)
        {
            Content = content;
            FileName = fileName;
        }

        public EmailAttachment(byte[] content, string fileName, string mediaType)
        {
            Content = content;
            FileName = fileName;
            MediaType = mediaType;
        }
    }
}
